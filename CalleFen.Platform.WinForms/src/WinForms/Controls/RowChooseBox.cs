using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectManager.Metadata;
using CalleFen.Platform.ObjectManager.SearchModel;
using CalleFen.Platform.WinForms.DataSource;

namespace CalleFen.Platform.WinForms.Controls
{
	/// <summary>
	/// Представляет средство выбора значений из секции произвольной карточки, справочника или папки.
	/// </summary>
	[System.ComponentModel.ToolboxItem(true)]
	[System.Drawing.ToolboxBitmap(typeof(RowChooseBox), "RowChooseBox.png")]
	[ResDescription("RowChooseBox")]
	public class RowChooseBox : ChooseBox<Guid>
	{
		private static readonly Guid RefBaseUniversalID = new Guid("4538149D-1FC7-4D41-A104-890342C6B4F8");
		private static readonly Guid ItemTypesSectionId = new Guid("A1DCE6C1-DB96-4666-B418-5A075CDB02C9");

		private Guid cardInstanceId;
		private Guid cardTypeId;
		private Guid sectionTypeId;
		private Guid parentRowId;
		private string sectionFilter;

		private SectionData refSection;
		private CardControl cardControl;

		/// <summary>
		/// Создает экземпляр типизированного средства выбора записи. 
		/// </summary>
		public RowChooseBox()
		{ }

		/// <summary>
		/// Получает или задает идентификатор карточки, из которой будет производиться выбор записи.
		/// </summary>
		[ResDescription("RowChooseBox_CardInstanceId")]
		[ResCategory("Behavior")]
		public Guid CardInstanceId
		{
			get
			{
				return this.cardInstanceId;
			}
			set
			{
				// Each id setter clears the cached section only on an actual change, so RefSection
				// is resolved again from the new values.
				if (this.cardInstanceId != value)
				{
					this.cardInstanceId = value;
					OnCardInfoChanged();
				}
			}
		}

		/// <summary>
		/// Получает или задает идентификатор типа карточки, из которой будет производиться выбор записи.
		/// </summary>
		[ResDescription("RowChooseBox_CardTypeId")]
		[ResCategory("Behavior")]
		public Guid CardTypeId
		{
			get
			{
				return this.cardTypeId;
			}
			set
			{
				if (this.cardTypeId != value)
				{
					this.cardTypeId = value;
					OnCardInfoChanged();
				}
			}
		}

		/// <summary>
		/// Получает или задает идентификатор секции (справочника или папки), из которой будет производиться выбор записи.
		/// </summary>
		[ResDescription("RowChooseBox_SectionTypeId")]
		[ResCategory("Behavior")]
		public Guid SectionTypeId
		{
			get
			{
				return this.sectionTypeId;
			}
			set
			{
				if (this.sectionTypeId != value)
				{
					this.sectionTypeId = value;
					OnCardInfoChanged();
				}
			}
		}

		/// <summary>
		/// Получает или задает идентификатор родительской записи для справочника UniversalDictionary, из которого будет производиться выбор записи.
		/// </summary>
		[ResDescription("RowChooseBox_ParentRowId")]
		[ResCategory("Behavior")]
		public Guid ParentRowId
		{
			get
			{
				return this.parentRowId;
			}
			set
			{
				if (this.parentRowId != value)
				{
					this.parentRowId = value;
					OnCardInfoChanged();
				}
			}
		}

		/// <summary>
		/// Получает или задает строку фильтра для выбора записей, имеющих определенный тип (например, загружающих определенную карточку) из справочника UniversalDictionary.
		/// </summary>
		[ResDescription("RowChooseBox_Filter")]
		[ResCategory("Behavior")]
		public string Filter
		{
			get
			{
				return this.sectionFilter;
			}
			set
			{
				if (this.sectionFilter != value)
				{
					this.sectionFilter = value;
					OnCardInfoChanged();
				}
			}
		}

		/// <summary>
		/// Resolution needs non-empty section and card type ids and a session. Dictionary types
		/// load dictionary data; other types need CardInstanceId. Load failures are swallowed and
		/// yield null. A null result is not cached, so every access retries.
		/// </summary>
		private SectionData RefSection
		{
			get
			{
				if (this.refSection == null && this.SectionTypeId != Guid.Empty && this.CardTypeId != Guid.Empty && this.GetSession() != null)
				{
					CardData cardData = null;

					if (this.GetSession().CardManager.CardTypes.Contains(this.CardTypeId))
					{
						if ((this.GetSession().CardManager.CardTypes[this.CardTypeId].Flags & CardTypeFlags.Dictionary) ==
							CardTypeFlags.Dictionary)
						{
							try
							{
								cardData = this.GetSession().CardManager.GetDictionaryData(this.CardTypeId);
							}
							catch
							{
							}
						}
						else if (this.CardInstanceId != Guid.Empty)
						{
							try
							{
								cardData = this.GetSession().CardManager.GetCardData(this.CardInstanceId);
							}
							catch
							{
							}
						}

						if (cardData != null)
							this.refSection = cardData.Sections[this.SectionTypeId];
					}
				}

				return this.refSection;
			}
		}

		private CardControl CardControl
		{
			get
			{
				// Once an active card is found, it is kept and hooked a single time. Its closing
				// drops the cached section.
				if (this.cardControl == null)
				{
					this.cardControl = CardControl.GetActiveCard();
					if (this.cardControl != null)
						this.cardControl.CardClosed += OnCardClosed;
				}

				return this.cardControl;
			}
		}

		/// <summary>
		/// Отображает диалоговое окно, предназначенное для выбора записи.
		/// </summary>
		public override void ChooseValue()
		{
			try
			{
				if (this.RefSection != null)
				{
					object parameters = GetActivateParams();
					if (parameters == null)
						parameters = Missing.Value;

					// The folder card uses the folder selector, which returns the id directly.
					// Other cards use their select dialog, which returns a string id.
					if (this.RefSection.Card.Id == Constants.FolderCardId)
					{
						this.Value = GetCardHost().SelectFolder(this.Caption, parameters);
					}
					else
					{
						string selectedValue = GetCardHost().SelectFromCard(this.RefSection.Card.Id, this.Caption, parameters) as string;
						// A null, empty or non-string result leaves Value unchanged.
						if (!string.IsNullOrEmpty(selectedValue))
							this.Value = ConvertHelper.StringToGuid(selectedValue);
					}
				}
			}
			catch (Exception exception)
			{
				UIServiceHelper.ShowError(this.Site, exception);
			}
		}

		/// <summary>
		/// Возвращает набор параметров активации произвольной карточки для нахождения значения с помощью диалогового окна поиска.
		/// </summary>
		/// <returns>Набор параметров активации произвольной карточки.</returns>
		protected virtual object GetActivateParams()
		{
			// The arguments are positional and must not be reordered: 0 section id, 1 current
			// value, 2 parent row, 4 filter, 13 HideNotAvailable, 14 HideNotSearchable.
			// Missing.Value fills the unused slots.
			return new object[] {
				ConvertHelper.GuidToString(SectionTypeId), 
				GuidToNullableString(this.Value),
				GuidToNullableString(this.ParentRowId),
				Missing.Value,
				this.Filter,
				Missing.Value,
				Missing.Value,
				Missing.Value,
				Missing.Value,
				Missing.Value,
				Missing.Value,
				Missing.Value,
				Missing.Value,
				this.HideNotAvailable,
				this.HideNotSearchable
			};
		}

		/// <summary>
		/// Выполняет быстрый поиск строк секции по пользовательскому условию и их отображение в выпадающем списке.
		/// </summary>
		/// <returns>Результат поиска.</returns>
		protected override ChooseBoxSearchResultCollection Search()
		{
			string text = this.Text.Trim();

			ChooseBoxSearchResultCollection searchResults = new ChooseBoxSearchResultCollection(text);

			// Without a resolvable section, an empty result for the text is returned.
			if (this.RefSection == null)
				return searchResults;

			ConditionOperation condition = ChooseBoxQuickSearchHelper.GetConditionOperation(this.GetSession());

			// Для карточек иерархических справочников не вычисляется свойство DisplayFields, и для них не работает быстрый поиск (ЕК6-9339).
			// Фильтр формируется как в OpenCard.
			string query = null;
			if (this.CardTypeId == RefBaseUniversalID)
			{
				// Быстрый поиск работает только с карточкой иерархического справочника, у которой указано свойство "Родительская строка"
				if (this.ParentRowId != Guid.Empty &&
					this.RefSection.Card.Sections[ItemTypesSectionId].GetRow(this.ParentRowId) != null)
				{
					SectionQuery searchQuery =
						ChooseBoxQuickSearchHelper.CreateSectionQuery(text, this.RefSection.Type, condition, HideNotAvailable, HideNotSearchable, false);

					// Отбор дочерних записей
					ConditionGroup childGroup = searchQuery.ConditionGroup.ConditionGroups.AddNew();
					// Keeps direct children and rows anywhere below ParentRowId. This group is
					// ANDed with the text and flag groups.
					childGroup.Operation = ConditionGroupOperation.Or;
					childGroup.Conditions.AddNew("ParentRowID", FieldType.Reference, ConditionOperation.Equals, this.ParentRowId);
					childGroup.Conditions.AddNew("ParentRowID", FieldType.Reference, ConditionOperation.InHierarchy, this.ParentRowId);

					query = searchQuery.GetXml(null, true);
				}
			}
			else
			{
				query = ChooseBoxQuickSearchHelper.GetSectionQuery(text, this.RefSection.Type, condition, HideNotAvailable, HideNotSearchable);
			}

			// For RefBaseUniversalID, query stays null when ParentRowId is empty or not among the
			// item types, so nothing is found.
			if (!string.IsNullOrEmpty(query))
			{
				RowDataCollection rows = this.RefSection.FindRows(query);

				if (rows.Count > 0)
				{
					// Filter is applied to found rows only for other card types. For
					// RefBaseUniversalID, it reaches only the dialog through the activation
					// parameters.
					if (this.CardTypeId != RefBaseUniversalID)
					{
						if (!string.IsNullOrEmpty(Filter))
						{
							rows = rows.Filter(Filter);
						}
					}

					foreach (RowData row in rows)
						searchResults.Add(new ChooseBoxSearchResult(row.DisplayString, row.GetDisplayValue(), row.Id));
				}
			}

			return searchResults;
		}

		/// <summary>
		/// Возвращает текстовое представление выбранного значения.
		/// </summary>
		/// <param name="selectedId">Выбранное значение.</param>
		/// <returns>Строка, представляющая выбранное значение.</returns>
		protected override string GetTextValue(Guid selectedId)
		{
			if (selectedId != Guid.Empty)
			{
				RowData rowData = null;
				// A failed lookup, including an unresolved section, or a missing row shows the
				// "row not found" text instead of throwing.
				try
				{
					rowData = this.RefSection.GetRow(selectedId);
				}
				catch
				{
					
				}

				if (rowData == null)
					return Resources.RowChooseBox_RowNotFound;

				return rowData.GetDisplayValue();
			}

			return string.Empty;
		}

		/// <summary>
		/// Освобождает неуправляемые ресурсы, используемые объектом <see cref="RowChooseBox"/> и опционально освобождает управляемые ресурсы.
		/// </summary>
		/// <param name="disposing">Значение true для освобождения управляемых и неуправляемых ресурсов; значение false для освобождения только неуправляемых ресурсов.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.cardControl != null)
			{
				this.cardControl.CardClosed -= OnCardClosed;
				this.cardControl = null;
			}

			base.Dispose(disposing);
		}

		private string GetDisplayString(RowData rowData)
		{
			DataItem dataItem = DataItem.FromRowData(rowData);
			DataItemFormattingEventArgs formattingEventArgs = new DataItemFormattingEventArgs(dataItem);

			OnValueFormatting(this, formattingEventArgs);

			if (!string.IsNullOrEmpty(formattingEventArgs.Text))
				return formattingEventArgs.Text;

			if (!string.IsNullOrEmpty(this.FormatString))
				return DispayStringFormatter.GetValue(dataItem, this.FormatString);

			if (!string.IsNullOrEmpty(rowData.DisplayString))
				return rowData.DisplayString;

			return ConvertHelper.GuidToString(rowData.Id);
		}

		private void OnCardInfoChanged()
		{
			this.refSection = null;
		}

		private string GuidToNullableString(Guid id)
		{
			// Unset ids reach the dialog as null rather than as a formatted Guid.
			return id == Guid.Empty ? null : ConvertHelper.GuidToString(id);
		}

		void OnCardClosed(object sender, EventArgs e)
		{
			this.refSection = null;
		}
	}
}
