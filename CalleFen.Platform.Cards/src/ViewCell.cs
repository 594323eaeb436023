/*
 * Supports a WPF data grid of card rows with column comparers and cell template selectors.
 * ViewColumnComparer orders values for sorting, and ViewColumnFilterComparer decides equality for
 * filtering, both by the column's display format. The template selectors build each cell's visual
 * tree in code. Card-type and card-library cells draw a cached 16-pixel icon with shortcut,
 * template and archive overlays, read from the row's pseudo-field cells. Ordinary cells get
 * formatted text indented by topic level. Filter drop-down cells get short dates. Each selector
 * falls back to the base template when its input doesn't fit or building the template throws.
 */
namespace CalleFen.Platform.Cards
{
	#region CalleFen using statements

	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Media;
	using System.Windows.Media.Imaging;

	using Xceed.Wpf.DataGrid;

	using Constants;
	using ObjectManager;
	using ObjectManager.SystemCards;

	using Icon = System.Drawing.Icon;

	#endregion
	
	/// <summary>
	/// Сравнивает значения колонки с учетом формата отображения.
	/// </summary>
	internal sealed class ViewColumnComparer : IComparer
	{
		#region Private fields
		
		/// <summary>
		/// May be null. In that case, every comparison uses the invariant default comparer.
		/// </summary>
		private ViewColumnSettings columnSettings;
		
		#endregion

		#region .Ctor
		
		public ViewColumnComparer(ViewColumnSettings columnSettings)
		{
			this.columnSettings = columnSettings;
		}
		
		#endregion

		#region IComparer implementation
		
		/// <summary>
		/// Special handling applies only when the column has the UseDisplayFormat flag and a
		/// non-empty format. The type of x alone picks the branch, and y is converted to the same
		/// type.
		/// </summary>
		public int Compare(object x, object y)
		{
			if (this.columnSettings != null && (this.columnSettings.Flags & ViewColumnSettingsFlags.UseDisplayFormat) == ViewColumnSettingsFlags.UseDisplayFormat)
			{
				// The DateFormat setting serves as the display format for numeric columns as well
				// as dates.
				string displayFormat = this.columnSettings.DateFormat;

				if (!string.IsNullOrEmpty(displayFormat))
				{
					if (x is int)
					{
						// Numbers are compared by value: a format changes how they look, and its
						// rounding never reverses their order.
						return (ConvertHelper.ToInt32(x) ?? 0).CompareTo(ConvertHelper.ToInt32(y) ?? 0);
					}
					else if (x is double)
					{
						return (ConvertHelper.ToDouble(x) ?? 0).CompareTo(ConvertHelper.ToDouble(y) ?? 0);
					}
					else if (x is decimal)
					{
						return (ConvertHelper.ToDecimal(x) ?? 0).CompareTo(ConvertHelper.ToDecimal(y) ?? 0);
					}
					else if (x is DateTime)
					{
						// Maps the settings' named formats to standard .NET date format strings.
						// "medium date" and "short date" both map to "d", and any unknown name
						// falls to "g".
						switch (displayFormat.ToLowerInvariant())
						{
							case "long date":
								displayFormat = "D";
								break;
								
							case "medium date":
							case "short date":
								displayFormat = "d";
								break;
								
							case "long time":
								displayFormat = "T";
								break;
								
							case "short time":
								displayFormat = "t";
								break;
								
							case "general date":
							default:
								displayFormat = "g";
								break;
						}
						
						// Each date is formatted to its display text and parsed back, so only
						// displayed precision counts. Under "short date", for example, two times
						// on the same day compare equal. A null converts to DateTime.MinValue.
						return DateTime.Compare(DateTime.Parse((ConvertHelper.ToDateTime(x) ?? DateTime.MinValue).ToString(displayFormat)), 
							DateTime.Parse((ConvertHelper.ToDateTime(y) ?? DateTime.MinValue).ToString(displayFormat)));
					}
				}
			}
			
			// Used when there is no settings object, the flag is off, the format is empty, or x
			// isn't an int, double, decimal or DateTime.
			return Comparer.DefaultInvariant.Compare(x, y);
		}
		
		#endregion
	}

	/// <summary>
	/// Сравнивает значения колонки при фильтрации. Значения даты - времени сравниваются только по дате.
	/// </summary>
	internal sealed class ViewColumnFilterComparer : IComparer, IEqualityComparer
	{
		#region Private fields
		
		private ViewColumnSettings columnSettings;
		
		#endregion

		#region .Ctor
		
		public ViewColumnFilterComparer(ViewColumnSettings columnSettings)
		{
			this.columnSettings = columnSettings;
		}
		
		#endregion

		#region Private methods
		
		/// <summary>
		/// Produces the text that GetHashCode hashes. Numbers are formatted with the column's
		/// display format, "currency" becomes "c" for doubles, and dates outside that path become
		/// short-date text.
		/// </summary>
		private string ToString(object obj)
		{
			if (this.columnSettings != null && (this.columnSettings.Flags & ViewColumnSettingsFlags.UseDisplayFormat) == ViewColumnSettingsFlags.UseDisplayFormat)
			{
				string displayFormat = this.columnSettings.DateFormat;
				
				if (!string.IsNullOrEmpty(displayFormat))
				{
					if (obj is int)
					{
						return (ConvertHelper.ToInt32(obj) ?? 0).ToString(displayFormat);
					} 
					else if (obj is double)
					{
						if (displayFormat.ToLowerInvariant() == "currency")
						{
							displayFormat = "c";
						}
						
						return (ConvertHelper.ToDouble(obj) ?? 0).ToString(displayFormat);
					}
					else if (obj is decimal)
					{
						return (ConvertHelper.ToDecimal(obj) ?? 0).ToString(displayFormat);
					}
				}
			}
			
			// Dates use their short-date text here, which matches the date-only comparison in
			// Compare.
			return obj is DateTime ? (ConvertHelper.ToDateTime(obj) ?? DateTime.MinValue).ToShortDateString() : obj.ToString();
		}
		
		#endregion

		#region IComparer implementation
		
		/// <summary>
		/// Unlike ViewColumnComparer, numbers compare by their formatted text. Values that render
		/// the same are therefore equal for filtering: with format "0", both 1.2 and 0.8 render
		/// "1".
		/// </summary>
		public int Compare(object x, object y)
		{
			if (this.columnSettings != null && (this.columnSettings.Flags & ViewColumnSettingsFlags.UseDisplayFormat) == ViewColumnSettingsFlags.UseDisplayFormat)
			{
				string displayFormat = this.columnSettings.DateFormat;

				if (!string.IsNullOrEmpty(displayFormat))
				{
					if (x is int)
					{
						return string.Compare((ConvertHelper.ToInt32(x) ?? 0).ToString(displayFormat), (ConvertHelper.ToInt32(y) ?? 0).ToString(displayFormat));
					}
					else if (x is double)
					{
						if (displayFormat.ToLowerInvariant() == "currency")
						{
							displayFormat = "c";
						}
						
						return string.Compare((ConvertHelper.ToDouble(x) ?? 0).ToString(displayFormat), (ConvertHelper.ToDouble(y) ?? 0).ToString(displayFormat));
					}
					else if (x is decimal)
					{
						return string.Compare((ConvertHelper.ToDecimal(x) ?? 0).ToString(displayFormat), (ConvertHelper.ToDecimal(y) ?? 0).ToString(displayFormat));
					}
				}
			}

			// Reached for dates whether or not a display format is set. Time of day is dropped by
			// formatting to a short date and parsing back, so any two times on one day match.
			if (x is DateTime)
			{
				return DateTime.Compare(DateTime.Parse((ConvertHelper.ToDateTime(x) ?? DateTime.MinValue).ToShortDateString()), 
					DateTime.Parse((ConvertHelper.ToDateTime(y) ?? DateTime.MinValue).ToShortDateString()));
			}

			return Comparer.DefaultInvariant.Compare(x, y);
		}
		
		#endregion
		
		#region IEqualityComparer implementation
		
		/// <summary>
		/// Equality is defined as Compare returning zero, so the filter treats values as equal when
		/// they match in formatted or date-only form.
		/// </summary>
		bool IEqualityComparer.Equals(object x, object y)
		{
			return this.Compare(x, y) == 0;
		}

		int IEqualityComparer.GetHashCode(object obj)
		{
			// Hashes the same formatted text that the number and date comparisons rely on. This
			// lets values that Equals treats as equal share a bucket.
			return this.ToString(obj).GetHashCode();
		}
		
		#endregion
	}

	
	/// <summary>
	/// Выбирает шаблон для отображения значения ячейки в зависимости от типа карточки.
	/// </summary>
	internal abstract class CardTypeCellContentTemplateSelectorBase : DataTemplateSelector
	{
		#region Private fields

		/// <summary>
		/// Overlay images are built once per process and shared by every selector instance.
		/// </summary>
		private static ImageDrawing shortcutOverlay = GetIconImageDrawing(Resources.shortcut_overlay16, new Size(16, 16));
		private static ImageDrawing templateOverlay = GetIconImageDrawing(Resources.template_overlay16, new Size(16, 16));
		private static ImageDrawing archiveOverlay = GetIconImageDrawing(Resources.archive_overlay16, new Size(16, 16));
		
		protected CardManager cardManager;
		private bool showCardTypeName;
		private bool forceHardLink;
		/// <summary>
		/// Per-instance cache of each card type's or library's base icon drawing, keyed by id. It
		/// is filled lazily by GetCardTypeIconImageDrawing.
		/// </summary>
		private Dictionary<Guid, ImageDrawing> cardTypeImages = new Dictionary<Guid, ImageDrawing>();

		#endregion

		#region .Ctor

		public CardTypeCellContentTemplateSelectorBase(CardManager cardManager, bool showCardTypeName, bool forceHardLink)
		{
			this.cardManager = cardManager;
			this.showCardTypeName = showCardTypeName;
			this.forceHardLink = forceHardLink;
		}

		#endregion

		#region Public methods
		
		#region Abstract methods

		/// <summary>
		/// Subclasses supply a name and icon for an id, from card types or card libraries.
		/// </summary>
		public abstract string GetCardTypeName(Guid cardTypeId);
		public abstract System.Drawing.Icon GetCardTypeIcon(Guid cardTypeId);

		#endregion
		
		/// <summary>
		/// Вовзращает шаблон для отображения
		/// </summary>
		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			// Only Guid cell values get the icon template; any other value uses the base template.
			if (!(item is Guid))
				return base.SelectTemplate(item, container);

			var dataTemplate = new DataTemplate();

			try
			{
				// When the container is a grid DataCell, the overlay flags come from the
				// pseudo-field cells of the same row. Otherwise, no overlays are drawn.
				var dataCell = container as DataCell;
				var isShortcut = false;
				var isTemplate = false;
				var isArchived = false;

				if (dataCell != null)
				{
					var dataRow = dataCell.ParentRow as DataRow;

					var shortcutId = ConvertHelper.ToGuid((dataRow.Cells[Constants.ViewCard.InfoRowShortcutId]).Content) ?? Guid.Empty;
					// With forceHardLink set, no shortcut overlay is drawn. Otherwise, a row
					// counts as a shortcut when it is not a hard link or has an empty shortcut id.
					// A hard link with a non-empty shortcut id gets no overlay.
					isShortcut = !forceHardLink ? !(ConvertHelper.ToBoolean((dataRow.Cells[Constants.ViewCard.InfoRowHardLink]).Content) ?? false) || shortcutId == Guid.Empty : false;
					isTemplate = ConvertHelper.ToBoolean((dataRow.Cells[Constants.ViewCard.InfoRowTemplateCard]).Content) ?? false;
					// Any non-zero archive state marks the row as archived.
					isArchived = (ConvertHelper.ToInt32(dataRow.Cells[Constants.ViewCard.InfoRowArchiveState].Content) ?? 0) != 0;
				}

				var imageFactoryElement = new FrameworkElementFactory(typeof(Image));
				imageFactoryElement.SetValue(FrameworkElement.MaxHeightProperty, 16.0);
				// Calls the private four-argument overload, which stacks the overlays on the
				// cached base icon.
				imageFactoryElement.SetValue(Image.SourceProperty, GetCardTypeIcon(new Guid(item.ToString()), isShortcut, isTemplate, isArchived));

				var stackPanelElement = new FrameworkElementFactory(typeof(StackPanel));
				stackPanelElement.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
				stackPanelElement.AppendChild(imageFactoryElement);

				// When enabled, the name is shown to the right of the icon, 3 pixels away, in the
				// horizontal panel.
				if (this.showCardTypeName)
				{
					var textBlockElement = new FrameworkElementFactory(typeof(TextBlock));
					textBlockElement.SetValue(TextBlock.TextProperty, GetCardTypeName(new Guid(item.ToString())));
					textBlockElement.SetValue(FrameworkElement.MarginProperty, new Thickness(3, 0, 0, 0));
					stackPanelElement.AppendChild(textBlockElement);
				}

				dataTemplate.VisualTree = stackPanelElement;
			}
			catch (Exception)
			{
				// Any failure while building the template falls back to the base template for the
				// item.
				dataTemplate = base.SelectTemplate(item, container);
			}

			return dataTemplate;
		}
		
		#endregion

		#region Private methods

		/// <summary>
		/// Drawings in a DrawingGroup render in order, so overlays added later paint over the base
		/// icon. An exception stops further additions, and whatever was added so far is still
		/// returned.
		/// </summary>
		private ImageSource GetCardTypeIcon(Guid cardTypeId, bool isShortcut, bool isTemplate, bool isArchived)
		{
			var drawingGroup = new DrawingGroup();
			
			try
			{
				drawingGroup.Children.Add(GetCardTypeIconImageDrawing(cardTypeId));
				if (isShortcut) drawingGroup.Children.Add(shortcutOverlay);
				if (isTemplate) drawingGroup.Children.Add(templateOverlay);
				if (isArchived) drawingGroup.Children.Add(archiveOverlay);
			}
			catch (Exception)
			{
			}

			return new DrawingImage(drawingGroup);
		}

		private ImageDrawing GetCardTypeIconImageDrawing(Guid cardTypeId)
		{
			ImageDrawing imageDrawing;

			// Only the first request for an id calls the subclass's GetCardTypeIcon and decodes
			// the icon. Later requests reuse the drawing.
			if (!cardTypeImages.TryGetValue(cardTypeId, out imageDrawing))
			{
				imageDrawing = GetIconImageDrawing(GetCardTypeIcon(cardTypeId), new Size(16, 16));
				cardTypeImages[cardTypeId] = imageDrawing;
			}

			return imageDrawing;
		}

		/// <summary>
		/// Converts a GDI icon into a WPF image drawing sized to the given rectangle. It throws on
		/// a null icon.
		/// </summary>
		private static ImageDrawing GetIconImageDrawing(Icon icon, Size size)
		{
			if (icon == null) throw new ArgumentNullException("icon");

			var bitmapImage = new BitmapImage();
			bitmapImage.BeginInit();
			// OnLoad decodes the whole image during EndInit, so the bitmap does not depend on the
			// stream afterwards.
			bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
			bitmapImage.StreamSource = new System.IO.MemoryStream();
			icon.Save(bitmapImage.StreamSource);
			// Saving leaves the stream at its end, so it must be rewound before decoding or the
			// bitmap reads no data.
			bitmapImage.StreamSource.Position = 0;
			bitmapImage.EndInit();

			return new ImageDrawing(bitmapImage, new Rect(size));
		}
		
		#endregion
	}

	/// <summary>
	/// Выбирает шаблон для отображения значения ячейки карточки.
	/// </summary>
	internal sealed class CardTypeCellContentTemplateSelector : CardTypeCellContentTemplateSelectorBase
	{
		#region .Ctor

        public CardTypeCellContentTemplateSelector(CardManager cardManager, bool showCardTypeName, bool forceHardLink)
            : base(cardManager, showCardTypeName, forceHardLink)
		{
		}
		
		#endregion
		
		#region Public methods
		
		public override string GetCardTypeName(Guid cardTypeId)
		{
			// Unknown type ids show a resource text instead of throwing.
			return this.cardManager.CardTypes.Contains(cardTypeId) ? cardManager.CardTypes[cardTypeId].Name : Resources.UnknownCardType;
		}
		
		public override Icon GetCardTypeIcon(Guid cardTypeId)
		{
			Icon result = null;
			
			if (this.cardManager.CardTypes.Contains(cardTypeId))
				result = this.cardManager.CardTypes[cardTypeId].Icon;
			
			// A known type without an icon also gets the generic card-type icon. This keeps
			// GetIconImageDrawing from receiving null.
			if (result == null)
				result = Resources.card_type;
			
			return result;
		}
		
		#endregion
	}

	/// <summary>
	/// Выбирает шаблон для отображения значения ячейки библиотеки.
	/// </summary>
	internal sealed class CardLibCellContentTemplateSelector : CardTypeCellContentTemplateSelectorBase
	{
		#region .Ctor
		
		/// <summary>
		/// The library name is always shown next to the icon.
		/// </summary>
		public CardLibCellContentTemplateSelector(CardManager cardManager, bool forceHardLink) : base(cardManager, true, forceHardLink)
		{
		}
		
		#endregion

		#region Public methods
		
		public override string GetCardTypeName(Guid cardTypeId)
		{
			// The id here is a card library id, looked up in CardLibraries instead of CardTypes.
			return this.cardManager.CardLibraries.Contains(cardTypeId) ? cardManager.CardLibraries[cardTypeId].Name : Resources.UnknownCardType;
		}
		
		public override Icon GetCardTypeIcon(Guid cardTypeId)
		{
			Icon result = null;
			
			if (this.cardManager.CardLibraries.Contains(cardTypeId))
				result = this.cardManager.CardLibraries[cardTypeId].Icon;
			
			if (result == null)
				result = Resources.card_library;
			
			return result;
		}
		
		#endregion
	}

	/// <summary>
	/// Выбирает шаблон для отображения значения ячейки.
	/// </summary>
	internal sealed class ViewCellContentTemplateSelector : DataTemplateSelector
	{
		#region Private fields
		
		/// <summary>
		/// Used only when showCardTypeIcon is set, to decide which column receives the topic
		/// indent.
		/// </summary>
		private ReadOnlyObservableCollection<ColumnBase> visibleColumns;
		private ViewColumnSettings columnSettings;
		private bool showCardTypeIcon;

		#endregion

		#region .Ctor
		
		public ViewCellContentTemplateSelector(ReadOnlyObservableCollection<ColumnBase> visibleColumns, ViewColumnSettings columnSettings, bool showCardTypeIcon)
		{
			this.visibleColumns = visibleColumns;
			this.columnSettings = columnSettings;
			this.showCardTypeIcon = showCardTypeIcon;
		}
		
		#endregion
		
		#region Public methods
		
		/// <summary>
		/// Выбирает шаблон для отображения значения ячейки с учетом формата и отступа темы.
		/// </summary>
		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			// Without column settings, the base template is used and no formatting or indent is
			// applied.
			if (item == null || this.columnSettings == null)
				return base.SelectTemplate(item, container);

			var dataTemplate = new DataTemplate();
			
			try
			{
				var indent = 0;
				var dataCell = container as DataCell;

				if (dataCell != null)
				{
					var isFirstColumn = dataCell.ParentColumn.IsFirstVisible;

					// When an icon column is shown, the column at position 1 of visibleColumns
					// gets the indent instead of the first visible one. With one or no visible
					// columns, no column qualifies.
					if (this.showCardTypeIcon)
						isFirstColumn = this.visibleColumns != null && this.visibleColumns.Count > 1 && this.visibleColumns[1].FieldName == dataCell.FieldName;

					if (isFirstColumn)
					{
						var dataRow = dataCell.ParentRow as DataRow;
						
						// Topic indent is read from the row's pseudo-field cell and applies only
						// to the first text column. A missing cell leaves the indent at zero.
						var topicIndentCell = dataRow.Cells[Constants.ViewCard.InfoRowTopicIndent];

						if (topicIndentCell != null)
						{
							indent = ConvertHelper.ToInt32(topicIndentCell.Content) ?? 0;
						}
					}
				}

				var displayText = item.ToString();
				// The same DateFormat setting drives the format for numbers, currency doubles and
				// dates.
				var displayFormat = this.columnSettings.DateFormat;
				
				if (!string.IsNullOrEmpty(displayFormat))
				{
					if (item is int)
					{
						displayText = (ConvertHelper.ToInt32(item) ?? 0).ToString(displayFormat);
					}
					else if (item is double)
					{
						if (displayFormat.ToLowerInvariant() == "currency")
						{
							displayFormat = "c";
						}
						
						displayText = (ConvertHelper.ToDouble(item) ?? 0).ToString(displayFormat);
					}
					else if (item is decimal)
					{
						displayText = (ConvertHelper.ToDecimal(item) ?? 0).ToString(displayFormat);
					}
					else if (item is DateTime)
					{
						// DateTime.MinValue, whether stored or produced by a null conversion, is
						// treated as no date and shown as empty text.
						var dateTime = ConvertHelper.ToDateTime(item) ?? DateTime.MinValue;
						
						if (dateTime != DateTime.MinValue)
						{
							// Outside a DataCell, a date is always shown as a short date and the
							// named format is ignored.
							if (dataCell == null)
							{
								displayText = dateTime.ToShortDateString();
							}
							else
							{
								// Uses the same name-to-format mapping as ViewColumnComparer, so
								// the display and the sort agree on precision.
								switch (displayFormat.ToLowerInvariant())
								{
									case "long date":
										displayFormat = "D";
										break;
										
									case "medium date":
									case "short date":
										displayFormat = "d";
										break;
										
									case "long time":
										displayFormat = "T";
										break;
										
									case "short time":
										displayFormat = "t";
										break;
										
									case "general date":
									default:
										displayFormat = "g";
										break;
								}
								
								displayText = dateTime.ToString(displayFormat);
							}
						}	
						else
						{	
							displayText = string.Empty;
						}
					}
				}
				else
				{
					if (item is DateTime)
					{
						var dateTime = ConvertHelper.ToDateTime(item) ?? DateTime.MinValue;

						// With no format set, the only change for a MinValue date is that it
						// renders empty. Any other date keeps its default text.
						if (dateTime == DateTime.MinValue)
						{
							displayText = string.Empty;
						}
					}

					// Booleans show the resource texts for true and false instead of "True" and
					// "False".
					if (item is bool)
					{
						displayText = (ConvertHelper.ToBoolean(item) ?? false) ? Resources.BooleanTrueText : Resources.BooleanFalseText;
					}
				}
				
				// Empty text skips the custom template and falls through to the base template at
				// the end.
				if (!string.IsNullOrEmpty(displayText))
				{
					string spaces = string.Empty;
					
					// Each indent level prefixes three spaces. An indent of 2, for example, gives
					// six spaces before the text.
					for (;indent > 0; indent--)
					{
						spaces = "   " + spaces;
					}

					var textBlockElement = new FrameworkElementFactory(typeof(TextBlock));
					textBlockElement.SetValue(TextBlock.TextProperty, spaces + displayText);
					
					dataTemplate.VisualTree = textBlockElement;
					
					return dataTemplate;
				}
			}
			catch (Exception)
			{
				dataTemplate = base.SelectTemplate(item, container);
			}
			
			// Reached when the text is empty or building the template threw. In both cases, the
			// base template is returned.
			return base.SelectTemplate(item, container);
		}
		
		#endregion
	}

	/// <summary>
	/// Выбирает шаблон для отображения значения ячейки выпадающего списка при фильтрации.
	/// </summary>
	internal sealed class DigestCellContentTemplateSelector : DataTemplateSelector
	{
		#region .Ctor
		
		public DigestCellContentTemplateSelector()
		{
		}

		#endregion
		
		#region Public methods
		
		/// <summary>
		/// Выбирает шаблон для отображения значения ячейки выпадающего списка при фильтрации.
		/// </summary>
		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			// Null values use the base template.
			if (item == null) return base.SelectTemplate(item, container);

			var dataTemplate = new DataTemplate();
			
			try
			{
				var dataCell = container as DataCell;
				
				// Only dates outside a DataCell, such as the items of a filter drop-down list, are
				// reformatted to a short date. Cells inside the grid and all other types use the
				// base template.
				if (item is DateTime && dataCell == null)
				{
					var displayText = (ConvertHelper.ToDateTime(item) ?? DateTime.MinValue).ToShortDateString();

					var textBlockElement = new FrameworkElementFactory(typeof(TextBlock));
					textBlockElement.SetValue(TextBlock.TextProperty, displayText);
					
					dataTemplate.VisualTree = textBlockElement;
					
					return dataTemplate;
				}
			}
			catch (Exception)
			{
			}
			
			// Also reached when conversion throws, because the exception above is swallowed.
			return base.SelectTemplate(item, container);
		}
		
		#endregion
	}
}
