/*
 * Builds the summary in parentheses shown in a group header: the item count, preceded by the
 * aggregation text when the group's ViewGroupConfiguration supplies one.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Text;
using Xceed.Wpf.DataGrid;

namespace CalleFen.Platform.Cards
{
	/// <summary>
	/// Отвечает за рендеринг строки заголовка группы.
	/// </summary>
	[ValueConversion(typeof(object), typeof(string))]
	public class GroupHeaderTextConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var result = new StringBuilder();
			// Any value that is not an Xceed Group produces an empty string.
			if (value is Group)
			{
				var group = value as Group;
				string aggregationText = null;

				var configuration = group.GroupConfiguration as ViewGroupConfiguration;
				if (configuration != null)
					aggregationText = configuration.GetAggregationText(group.StatContext);

				// Example: with aggregation text "Sum: 42" and 5 items the result is "(Sum: 42, "
				// + TotalItemsText + ": 5)". Without aggregation text it is "(" + TotalItemsText +
				// ": 5)".
				if (string.IsNullOrEmpty(aggregationText))
					result.AppendFormat("({0}: {1})", Resources.TotalItemsText, group.ItemCount);
				else
					result.AppendFormat("({0}, {1}: {2})", aggregationText, Resources.TotalItemsText, group.ItemCount);
			}

			return result.ToString();
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
