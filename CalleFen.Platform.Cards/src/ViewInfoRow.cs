namespace CalleFen.Platform.Cards
{
	#region CalleFen using statements

	using System;
	using System.Linq;
	using System.Windows;
	using System.Windows.Media;

	using Constants;
	using ObjectManager;
	using ObjectManager.SystemCards;

	#endregion

	/// <summary>
	/// Представляет строку информационной карточки представления.
	/// </summary>
	public class ViewInfoRow
	{
		#region Private fields
		
		private InfoRow row;
		private ViewInfoRowCollection collection;
		
		#endregion
		
		#region .Ctor

		internal ViewInfoRow(InfoRow row, ViewInfoRowCollection collection)
		{
			this.row = row;
			this.collection = collection;
		}
		
		#endregion
		
		#region Internal properties

		/// <summary>
		/// Вовзращает встроенный экземпляр <see cref="InfoRow"/>.
		/// </summary>
		internal InfoRow Native
		{
			get { return this.row; }
		}
		
		#endregion

		#region Indexators

		/// <summary>
		/// Возвращает значение поля строки по указанному индексу.
		/// </summary>
		public object this[int index]
		{
			get { return this.row[index]; }
		}
		
		/// <summary>
		/// Возвращает свойство строки по псеводониму.
		/// </summary>
		public object this[string alias]
		{
			get
			{
				// The topic chain is not a stored column; it is computed by the collection, so
				// this alias must be handled before the lookup in the native row.
				if (alias == Constants.ViewCard.InfoRowTopicChain)
				{
					return TopicChain;
				}
				else
				{
					return this.row[alias];
				}
			}
		}
		
		#endregion

		#region Public properties

		/// <summary>
		/// Возвращает признак того, что используется нестандартный шрифт строки представления.
		/// </summary>
		public bool HasCustomFont
		{
			get { return this.collection.HasCustomRowFont; }
		}

		/// <summary>
		/// Возвращает признак того, что данные о цвете фона строки являются доступными.
		/// </summary>
		public bool HasBackColor
		{
			// The field must exist in the source collection before the colour is read, so a view
			// without this pseudo-field reports no colour instead of reading a missing column.
			get { return this.collection.SourceCollection.Fields.Contains(Constants.ViewCard.InfoRowBackColor) && this.BackColor != null; }
		}

		/// <summary>
		/// Возвращает признак того, что данные о цвете текста в строке являются доступными.
		/// </summary>
		public bool HasForeColor
		{
			get { return this.collection.SourceCollection.Fields.Contains(Constants.ViewCard.InfoRowForeColor) && this.ForeColor != null; }
		}
		
		/// <summary>
		/// Возвращает фоновый цвет строки.
		/// </summary>
		public object BackColor
		{
			get { return this["_BackColor"]; }
		}

		/// <summary>
		/// Возвращает цвет текста строки.
		/// </summary>
		public object ForeColor
		{
			get { return this["_ForeColor"]; }
		}

		/// <summary>
		/// Возвращает признак был ли карточка просмотрена пользователем.
		/// </summary>
		public bool WasRead
		{
			// When the collection reports no unread cards, every row counts as read without
			// touching the field; otherwise a missing or non-numeric value counts as 0, that is
			// unread.
			get { return !this.collection.NoUnreadCard ? (ConvertHelper.ToInt32(this[Constants.ViewCard.InfoRowWasRead]) ?? 0) != 0 : true; }
		}
		
		/// <summary>
		/// Возвращает признак того, что физическая карточка была удалена.
		/// </summary>
		public bool IsCardDeleted
		{
			get { return ConvertHelper.ToBoolean(this[Constants.ViewCard.InfoRowDeletedCard]).GetValueOrDefault(); }
		}

		/// <summary>
		/// Возвращает признак того, что ярлык карточки удален.
		/// </summary>
		public bool IsShortcutDeleted
		{
			get { return ConvertHelper.ToBoolean(this[Constants.ViewCard.InfoRowDeletedShortcut]).GetValueOrDefault(); }
		}
		
		/// <summary>
		/// Возвращает признак того, что для строки используются темы.
		/// </summary>
		public bool HasTopics
		{
			get { return this.collection.HasTopics; }
		}
		
		/// <summary>
		/// Возвращает идентификатор экземпляра карточки.
		/// </summary>
		public Guid InstanceId
		{
			// A missing or unconvertible id yields Guid.Empty rather than null.
			get { return ConvertHelper.ToGuid(this[Constants.ViewCard.InfoRowInstanceId]) ?? Guid.Empty; }
		}

		/// <summary>
		/// Возвращает ярлык карточки. В случае физической карточки, экземпляр равен ярлыку.
		/// </summary>
		public Guid ShortcutId
		{
			// Only the card type column is translated, to the type name or a fallback text when
			// the session does not know the id; every other alias is exported as its raw row
			// value.
			get { return ConvertHelper.ToGuid(this[Constants.ViewCard.InfoRowShortcutId]) ?? Guid.Empty; }
		}
		
		/// <summary>
		/// Возвращает признак того, что для строки используется превью.
		/// </summary>
		public bool HasPreview
		{
			get { return this.collection.HasPreview; }
		}
		
		/// <summary>
		/// Возвращает предпросмотр строки.
		/// </summary>
		public string Preview
		{
			get { return this.HasPreview ? Convert.ToString(this[this.collection.PreviewField]) : string.Empty; }
			// The setter does nothing; the preview is always derived from the collection's preview
			// field.
			set { }
		}
		
		/// <summary>
		/// Возвращает максимально возможную высоту предпросмотра строки.
		/// </summary>
		public double PreviewMaxHeight
		{
			// Three lines of the row font size plus 2 points of leading, converted from points to
			// device-independent pixels at 96/72. Example: size 10 gives (10 + 2) * 3 * 96 / 72 =
			// 48.
			get { return (this.FontSize + 2) * 3 * 96 / 72; }
		}

		/// <summary>
		/// Возвращает тему строки (если таковая имеется).
		/// </summary>
		public string Topic
		{
			get { return this.HasTopics ? Convert.ToString(this[Constants.ViewCard.InfoRowTopic]) : string.Empty; }
		}

		/// <summary>
		/// Возвращает идентификатор темы.
		/// </summary>
		public Guid TopicId
		{
			get 
			{
				if (!this.HasTopics)
				{
					return Guid.Empty;
				}
				
				return ConvertHelper.ToGuid(this[Constants.ViewCard.InfoRowTopicId]) ?? Guid.Empty;
			}
		}
		
		/// <summary>
		/// Возвращает позицию темы.
		/// </summary>
		public int TopicOrder
		{
			get
			{
				if (!this.HasTopics)
				{
					return 0;
				}
				
				return ConvertHelper.ToInt32(this[Constants.ViewCard.InfoRowTopicOrder]) ?? 0;
			}
		}

		/// <summary>
		/// Возвращает индекс темы.
		/// </summary>
		public int TopicIndex
		{
			get 
			{
				if (!this.HasTopics)
				{
					return 0;
				}
				
				return ConvertHelper.ToInt32(this[Constants.ViewCard.InfoRowTopicIndex]) ?? 0;
			}
		}

		/// <summary>
		/// Возвращает идентификатор родительской темы.
		/// </summary>
		public Guid TopicParentId
		{
			get
			{
				if (!this.HasTopics)
				{
					return Guid.Empty;
				}
				
				return ConvertHelper.ToGuid(this[Constants.ViewCard.InfoRowTopicParentId]) ?? Guid.Empty;
			}
		}

		/// <summary>
		/// Возвращает цепочку тем.
		/// </summary>
		public string TopicChain
		{
			get 
			{
				if (!this.HasTopics)
				{
					return string.Empty;
				}
				
				// The chain is built by the collection from this row's instance and topic values,
				// so it depends on all four topic fields.
				return this.collection.GetTopicChain(this.InstanceId, this.Topic, this.TopicId, this.TopicOrder);
			}
		}

		/// <summary>
		/// Возвращает уровень отступа для темы.
		/// </summary>
		public int TopicIndent
		{
			get
			{
				if (!this.HasTopics)
				{
					return 0;
				}
				
				// The indent level is the topic index itself, and it is 0 whenever topics are off.
				return this.TopicIndex;
			}
		}

		/// <summary>
		/// Возвращает позицию строки.
		/// </summary>
		public int Order
		{
			get { return ConvertHelper.ToInt32(this[Constants.ViewCard.InfoRowOrder]) ?? 0; }
		}
		
		/// <summary>
		/// Возвращает признак того, что строка выбрана.
		/// </summary>
		public bool Selected
		{
			get { return ConvertHelper.ToBoolean(this[Constants.ViewCard.InfoRowSelected]) ?? false; }
		}

		#endregion
		
		#region Font properties
		
		/// <summary>
		/// Возвращает толщину шрифта.
		/// </summary>
		public FontWeight FontWeight
		{
			get { return this.collection.RowFontWeight;	}
		}

		/// <summary>
		/// Возвращает тип начертания шрифта.
		/// </summary>
		public FontStyle FontStyle
		{
			get { return this.collection.RowFontStyle; }
		}

		/// <summary>
		/// Возвращает размер шрифта.
		/// </summary>
		public double FontSize
		{
			get { return this.collection.RowFontSize; }
		}

		/// <summary>
		/// Возвращает тип шрифта.
		/// </summary>
		public FontFamily FontFamily
		{
			get { return this.collection.RowFontFamily; }
		}
		
		#endregion

		#region Public methods
		
		/// <summary>
		/// Поле строки для экспорта.
		/// </summary>
		/// <param name="alias">Псевдоним псевдополя. Псевдополе должно быть доступно в строке выборки и присутствовать
		/// в массиве имен колонок.</param>
		public object ExportField(string alias)
		{
			switch (alias)
			{	
				case Constants.ViewCard.InfoRowCardTypeId:
					Guid cardTypeID = ConvertHelper.ToGuid(this[alias]) ?? Guid.Empty;

					return this.collection.Session.CardManager.CardTypes.Contains(cardTypeID) ? this.collection.Session.CardManager.CardTypes[cardTypeID].Name : Resources.UnknownCardType;

				default:
					return this[alias];
			}
		}

		#endregion
	}
}
