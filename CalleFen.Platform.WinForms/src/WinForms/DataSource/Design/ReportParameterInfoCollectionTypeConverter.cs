/*
 * Shows a report parameter collection in the property grid as a label and a count. For example,
 * three parameters give "(label: 3)", with the label taken from resources.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace CalleFen.Platform.WinForms.DataSource.Design
{
	/// <summary>
	/// Показывает коллекцию параметров отчёта в окне свойств: "(Параметры: n)".
	/// </summary>
	internal sealed class ReportParameterInfoCollectionTypeConverter : TypeConverter
	{
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			ReportParameterInfoCollection parameters = value as ReportParameterInfoCollection;
			if (destinationType == typeof(string) && parameters != null)
				return String.Format(culture, "({0}: {1})", Resources.ReportDataSource_Parameters, parameters.Count);
			// Other destination types, and values that are not such a collection, fall to the base
			// conversion.
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
