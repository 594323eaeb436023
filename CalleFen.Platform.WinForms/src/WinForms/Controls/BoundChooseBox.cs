using System;
using System.Reflection;
using System.Windows.Forms;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectManager.SearchModel;
using CalleFen.Platform.WinForms.DataSource;

namespace CalleFen.Platform.WinForms.Controls
{
	/// <summary>
	/// Представляет средство выбора значений из карточек, источник данных которых является встроенным типом данных "Уникальный идентификатор".
	/// </summary>
	[System.ComponentModel.ToolboxItem(true)]
	[System.Drawing.ToolboxBitmap(typeof(BoundChooseBox), "BoundChooseBox.png")]
	[ResDescription("BoundChooseBox")]
	public class BoundChooseBox : ChooseBox<Guid>
	{
		private static class NavigatorCardInfo
		{
			public static readonly Guid CardTypeId = new Guid("A7F9784B-96A4-4B3E-B820-2E714A2A1463");
		}

		private BindingSource bindingSource;
		private SectionData refSection;
		private CardControl cardControl;

		/// <summary>
		/// Создает экземпляр типизированного средства выбора связанной записи.
		/// </summary>
		public BoundChooseBox()
		{ }

		/// <summary>
		/// Получает или задает источник данных, связанный с этим средством выбора.
		/// </summary>
		[System.ComponentModel.AttributeProvider(typeof(BindingSource))]
		[System.ComponentModel.DefaultValue(null)]
		[ResDescription("BoundChooseBox_BindingSource")]
		[ResCategory("Data")]
		public BindingSource BindingSource
		{
			get
			{
				return this.bindingSource;
			}
			set
			{
				if (value != null && value == null)
					throw new ArgumentException(Resources.Error_DataSource_InvalidValue);
				this.bindingSource = value;
				this.refSection = null;
			}
		}

		/// <summary>
		/// Получает или задает имя поля карточки, источник данных которого является встроенный тип данных "Уникальный идентификатор".
		/// </summary>
		[System.ComponentModel.DefaultValue(null)]
		[System.ComponentModel.Editor(typeof(Design.BoundChooseBoxDataMemberEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[ResDescription("BoundChooseBox_DataMember")]
		[ResCategory("Data")]
		public string DataMember { get; set; }

		/// <summary>
		/// Resolves the section whose rows this box chooses from, and caches it until BindingSource
		/// is set again or the active card closes. It throws when there is no binding source or the
		/// source is not a RowDataSource. It returns null when the source has no card instance, is
		/// not a runtime card and is not from a dictionary.
		/// </summary>
		private SectionData RefSection
		{
			get
			{
				if (this.refSection == null)
				{
					if (BindingSource == null)
						throw new InvalidOperationException("BindingSource");

					RowDataSource dataSource = BindingSource.DataSource as RowDataSource;
					if (dataSource == null)
						throw new InvalidOperationException("dataSource");

					// The active card is hooked only once it is found. Its CardClosed event drops
					// the cached section, so the next access resolves it again.
					if (this.cardControl == null)
					{
						this.cardControl = CardControl.GetActiveCard();
						if (this.cardControl != null)
							this.cardControl.CardClosed += OnCardClosed;
					}

					var currentCard = dataSource.CardData;

					// For a card-backed source, the field named by DataMember is a link. Its
					// linked card type and section give the dictionary section that holds the
					// choices.
					if (dataSource.UseRuntimeCard || dataSource.CardInstanceId != Guid.Empty)
					{
						RowField field = currentCard.Sections[dataSource.SectionTypeId].Fields[this.DataMember];
						Guid linkedCardTypeId = field.Type.LinkedCardType.Id;
						Guid linkedSectionId = field.Type.LinkedSection.Id;
						CardData linkedCard = dataSource.SessionSource.Session.CardManager.GetDictionaryData(linkedCardTypeId);
						this.refSection = linkedCard.Sections[linkedSectionId];
					}
					else if (dataSource.FromDictionary)
					{
						// A dictionary source chooses directly from its own section.
						this.refSection = currentCard.Sections[dataSource.SectionTypeId];
					}
				}

				return this.refSection;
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
					SectionData section = this.RefSection;
					var cardHost = ((RowDataSource)BindingSource.DataSource).SessionSource.CardHost;

					object parameters = GetActivateParams();
					// An absent parameter set is passed to the dialog as Missing.Value rather than
					// null.
					if (parameters == null)
						parameters = Missing.Value;

					// The dialog reports the chosen id as a string. A null, empty or non-string
					// result leaves Value unchanged.
					string selectedValue = cardHost.SelectFromCard(section.Card.Id, this.Caption, parameters) as string;
					if (!string.IsNullOrEmpty(selectedValue))
						this.Value = ConvertHelper.StringToGuid(selectedValue);
				}
			}
			catch (Exception exception)
			{
				// Errors from resolving the section or from the dialog are shown to the user and
				// do not propagate out of the UI action.
				UIServiceHelper.ShowError(this.Site, exception);
			}
		}

		/// <summary>
		/// Возвращает текстовое представление выбранного значения.
		/// </summary>
		/// <param name="selectedId">Выбранное значение.</param>
		/// <returns>Строка, представляющая выбранное значение.</returns>
		protected override string GetTextValue(Guid selectedId)
		{
			// Guid.Empty means no selection and shows as an empty string. Any other id is looked
			// up in the resolved section.
			if (selectedId != Guid.Empty)
				return RefSection.GetRow(selectedId).GetDisplayValue();

			return string.Empty;
		}

		/// <summary>
		/// Освобождает неуправляемые ресурсы, используемые объектом BoundChooseBox и опционально освобождает управляемые ресурсы.
		/// </summary>
		/// <param name="disposing">Значение <b>true</b> для освобождения управляемых и неуправляемых ресурсов; значение <b>false</b> для освобождения только неуправляемых ресурсов.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.cardControl != null)
			{
				// Unsubscribing stops the card's event from keeping a reference to this control
				// after disposal.
				this.cardControl.CardClosed -= OnCardClosed;
				this.cardControl = null;
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Возвращает набор параметров активации произвольной карточки для нахождения значения с помощью диалогового окна поиска.
		/// </summary>
		/// <returns>Набор параметров активации произвольной карточки.</returns>
		protected virtual object GetActivateParams()
		{
			SectionData section = this.RefSection;
			// The selection dialog receives the section id as its only activation parameter.
			return new string[] { ConvertHelper.GuidToString(section.Id) };
		}

		/// <summary>
		/// Выполняет быстрый поиск строк секции по пользовательскому условию и их отображение в выпадающем списке.
		/// </summary>
		/// <returns>Результат поиска.</returns>
		protected override ChooseBoxSearchResultCollection Search()
		{
			string text = this.Text.Trim();

			// The match mode comes from user settings (Contains or StartsWith). Unavailable rows
			// are excluded when HideNotAvailable is set.
			ConditionOperation condition = ChooseBoxQuickSearchHelper.GetConditionOperation(this.GetSession());
			string query = ChooseBoxQuickSearchHelper.GetSectionQuery(this.Text.Trim(), this.RefSection.Type, condition, HideNotAvailable);

			RowDataCollection rows = this.RefSection.FindRows(query);

			// The result collection records the trimmed text that produced it.
			ChooseBoxSearchResultCollection searchResults = new ChooseBoxSearchResultCollection(text);

			foreach (RowData row in rows)
				searchResults.Add(new ChooseBoxSearchResult(row.DisplayString, row.GetDisplayValue(), row.Id));

			return searchResults;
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

		void OnCardClosed(object sender, EventArgs e)
		{
			this.refSection = null;
		}
	}
}
