using System;
using System.Globalization;
using System.Windows.Data;

namespace CalleFen.Platform.Cards
{
	/// <summary>
	/// Converts an info-row value, as the server returns it (boxed, text or DBNull), to the typed
	/// value that a grid item property of that type sorts, groups and filters on; a missing value
	/// stays null. The grid never writes values back.
	/// </summary>
	public abstract class ViewValueConverter : IValueConverter
	{
		public abstract object Convert(object value, Type targetType, object parameter, CultureInfo culture);

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}

	public class GuidConverter : ViewValueConverter
	{
		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return ConvertHelper.ToGuid(value);
		}
	}

	public class DateTimeConverter : ViewValueConverter
	{
		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return ConvertHelper.ToDateTime(value);
		}
	}

	public class IntegerConverter : ViewValueConverter
	{
		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return ConvertHelper.ToInt32(value);
		}
	}

	public class BooleanConverter : ViewValueConverter
	{
		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return ConvertHelper.ToBoolean(value);
		}
	}

	public class DecimalConverter : ViewValueConverter
	{
		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return ConvertHelper.ToDecimal(value);
		}
	}

	public class DoubleConverter : ViewValueConverter
	{
		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return ConvertHelper.ToDouble(value);
		}
	}

	public class StringConverter : ViewValueConverter
	{
		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return value == null || value is DBNull ? null : System.Convert.ToString(value, culture);
		}
	}
}
