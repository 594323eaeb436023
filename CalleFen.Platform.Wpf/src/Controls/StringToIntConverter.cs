/*
 * Converts bound text to an int, trimming spaces and yielding 0 when parsing fails. Converting
 * back gives the number's string form.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace CalleFen.Platform.Wpf.Controls
{
	class StringToIntConverter : IValueConverter
	{
		public object Convert( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture )
		{
			String strval = ((String)value).Trim();

			int newval = 0;

			Int32.TryParse( strval, out newval );
			return newval;
		}

		public object ConvertBack( object value, Type targetType, object parameter,
			System.Globalization.CultureInfo culture )
		{
			return ( ( int )value ).ToString();
		}
	}
}
