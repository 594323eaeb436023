/*
 * Exposes the display settings of one grouping level, taken from a ViewGrouping, as WPF-ready
 * values: brushes, font weight, style, size and family, row height, initial expansion and an
 * aggregation caption. When no ViewGrouping is given, every property falls back to a neutral
 * default, so the same class serves both custom and plain groups. The aggregation caption is read
 * from the group's statistics object, using a property name built from the configured column and
 * aggregation type.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Drawing;
using System.Reflection;
using Xceed.Wpf.DataGrid;
using System.Text;

namespace CalleFen.Platform.Cards
{
	internal class ViewGroupConfiguration : GroupConfiguration
	{
		private CalleFen.Platform.ObjectManager.SystemCards.ViewColumnSettings columnSettings;
		private CalleFen.Platform.ObjectManager.SystemCards.ViewGrouping viewGrouping;

		public ViewGroupConfiguration(CalleFen.Platform.ObjectManager.SystemCards.ViewColumnSettings columnSettings, CalleFen.Platform.ObjectManager.SystemCards.ViewGrouping viewGrouping)
		{
			this.columnSettings = columnSettings;
			this.viewGrouping = viewGrouping;
			// Only a custom grouping overrides InitiallyExpanded; otherwise the GroupConfiguration
			// default is kept.
			if (HasCustomGrouping)
				this.InitiallyExpanded = this.viewGrouping.ShowExpanded;
		}

		public bool HasCustomGrouping
		{
			get { return this.viewGrouping != null; }
		}

		public bool HasAggregation
		{
			get { return HasCustomGrouping && this.viewGrouping.Aggregation != CalleFen.Platform.ObjectManager.SystemCards.AggregationType.Not; }
		}

		public bool HasCustomBackColor
		{
			// Each color and row-height option is a bit in Flags, and its setting applies only
			// when that bit is set, even if a color value is stored.
			get { return HasCustomGrouping && ((this.viewGrouping.Flags & CalleFen.Platform.ObjectManager.SystemCards.ViewGroupFlags.CustomBackColor) == CalleFen.Platform.ObjectManager.SystemCards.ViewGroupFlags.CustomBackColor); }
		}

		public bool HasCustomForeColor
		{
			get { return HasCustomGrouping && ((this.viewGrouping.Flags & CalleFen.Platform.ObjectManager.SystemCards.ViewGroupFlags.CustomForeColor) == CalleFen.Platform.ObjectManager.SystemCards.ViewGroupFlags.CustomForeColor); }
		}

		public bool HasCustomRowHeight
		{
			get { return HasCustomGrouping && ((this.viewGrouping.Flags & CalleFen.Platform.ObjectManager.SystemCards.ViewGroupFlags.CustomRowHeight) == CalleFen.Platform.ObjectManager.SystemCards.ViewGroupFlags.CustomRowHeight); }
		}

		/// <summary>
		/// Формирует строку с групповой функцией.
		/// </summary>
		internal string GetAggregationText(object statContext)
		{
			var result = new StringBuilder(30);
			if (HasAggregation)
			{
				// An empty column name falls back to "_InstanceID". The statistic is looked up,
				// ignoring case, by the column name followed by the aggregation's enum name; for
				// example, column "Amount" with an aggregation named Sum looks for "AmountSum".
				string subjectInstanceId = string.IsNullOrEmpty(viewGrouping.AggregationColumn) ? "_InstanceID" : viewGrouping.AggregationColumn;
				string statName = subjectInstanceId + viewGrouping.Aggregation.ToString();
				// statContext must implement ICustomTypeDescriptor, otherwise this cast throws
				// InvalidCastException.
				var properties = ((ICustomTypeDescriptor)statContext).GetProperties(null);
				var statProp = properties.Find(statName, true);
				// If no such statistic exists, the result stays empty and the header then shows
				// only the item count.
				if (statProp != null)
				{
					result.AppendFormat("{0}: {1}", this.viewGrouping.AggregationText, statProp.GetValue(statContext));
				}
			}
			return result.ToString();
		}

		/// <summary>
		/// Конвертит цвет из типа(где 32бита - четыре байта ARGB) стандартный в формат XCeed
		/// </summary>
		private System.Windows.Media.Brush GetColorBrush(System.Drawing.Color color)
		{
			unchecked
			{
				// All four ARGB components are copied, so a stored alpha of 0 yields a fully
				// transparent brush.
				return new SolidColorBrush(
					System.Windows.Media.Color.FromArgb(color.A,
						color.R,
						color.G,
						color.B));
			}
		}

        /// <summary>
        /// Цвет фона группы.
        /// </summary>
        public System.Windows.Media.Brush Background
        {
            get
            {
                if (!HasCustomBackColor)
                    return null;
                return GetColorBrush(this.viewGrouping.BackColor);
            }
        }

        /// <summary>
        /// Цвет шрифта группы.
        /// </summary>
        public System.Windows.Media.Brush Foreground
        {
            get
            {
                if (!HasCustomForeColor)
                    return null;
                return GetColorBrush(this.viewGrouping.ForeColor);
            }
        }

        /// <summary>
        /// Толщина шрифта группы.
        /// </summary>
        public System.Windows.FontWeight FontWeight
        {
            get
            {
                // Only the Bold bit of the System.Drawing style is read here. Italic is handled by
                // FontStyle, and the underline and strikeout bits have no effect.
                if (!HasCustomGrouping || (this.viewGrouping.FontStyle & System.Drawing.FontStyle.Bold) != System.Drawing.FontStyle.Bold)
                    return System.Windows.FontWeights.Normal;
                else
                    return System.Windows.FontWeights.Bold;
            }
        }

        /// <summary>
        /// Стиль шрифта группы.
        /// </summary>
        public System.Windows.FontStyle FontStyle
        {
            get
            {
                if (!HasCustomGrouping || (this.viewGrouping.FontStyle & System.Drawing.FontStyle.Italic) != System.Drawing.FontStyle.Italic)
                    return System.Windows.FontStyles.Normal;
                else
                    return System.Windows.FontStyles.Italic;
            }
        }

        /// <summary>
        /// Размер шрифта строк группы. По умолчанию - 11.
        /// </summary>
        public double FontSize
        {
            get
            {
                if (!HasCustomGrouping || this.viewGrouping.FontSize == 0)
                    return 11;
                // Converts points to WPF device-independent units at 96 per inch; for example, 9
                // pt gives 9 × 96 / 72 = 12. A stored size of 0 counts as unset and gives the
                // default of 11.
                return this.viewGrouping.FontSize * 96.0 / 72.0;
            }
        }

        /// <summary>
        /// Тип шрифта.
        /// </summary>
        public System.Windows.Media.FontFamily FontFamily
        {
            get
            {
				if (!HasCustomGrouping || String.IsNullOrEmpty(this.viewGrouping.FontName))
					return new System.Windows.Media.FontFamily();
				return new System.Windows.Media.FontFamily(this.viewGrouping.FontName);
            }
        }

        /// <summary>
        /// Высота строки. В документации просят вычислять как Xceed GridView/DefaultRowHeight = Портебованное значение щирины строки в символах*15
        /// </summary>
        public double RowHeight
        {
            get
            {
                if (!HasCustomRowHeight)
                    return 0;
                // The stored height is divided by 15, so 300 gives 20. Without the CustomRowHeight
                // flag the result is 0.
                return this.viewGrouping.RowHeight / 15;
            }
        }
	}
}
