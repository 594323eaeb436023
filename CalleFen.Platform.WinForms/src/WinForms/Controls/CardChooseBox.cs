using System;
using System.Linq;
using System.ComponentModel;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectManager.Metadata;
using CalleFen.Platform.ObjectManager.SearchModel;
using CalleFen.Platform.WinForms.DataSource;

namespace CalleFen.Platform.WinForms.Controls
{
	/// <summary>
	/// Представляет элемент управления, предоставляющий возможность выбора одной карточки из заданной коллекции.
	/// </summary>
	[ResDescription("CardChooseBox")]
	[ToolboxItem(true)]
	[System.Drawing.ToolboxBitmap(typeof(CardChooseBox), "CardChooseBox.png")]
	public class CardChooseBox : ChooseBox<Guid>
	{
		/// <summary>
		/// Имя поля, которое содержит описание карточки.
		/// </summary>
		private const string DigestField = "Description";

		/// <summary>
		/// Имя поля, которое содержит имя шаблона создания карточки.
		/// </summary>
		private const string TemplateField = "Template";

		/// <summary>
		/// Все типы карточек.
		/// </summary>
		private static readonly Guid _allCardsTypeId = new Guid("00000000-0000-0000-0000-000000000001");

		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="CardChooseBox"/>.
		/// </summary>
		public CardChooseBox()
		{
			// Search keeps only cards whose type Id equals CardsTypeId unless it is this value,
			// so by default cards of every type are listed.
			CardsTypeId = _allCardsTypeId;
		}

		/// <summary>
		/// Возвращает или задает фильтр для отбора карточек в коллекции.
		/// </summary>
		public string CardsFilter { get; set; }

		/// <summary>
		/// Возвращает или задает тип отбираемых карточек.
		/// </summary>
		public Guid CardsTypeId { get; set; }

		/// <summary>
		/// Вызывает диалоговое окно выбора карточек из заданной коллекции.
		/// </summary>
		public override void ChooseValue()
		{
			try
			{
				// Without a card host or a session, no dialog is shown. Any error here is shown to
				// the user and not rethrown.
				if (GetCardHost() == null || GetSession() == null)
				{
					return;
				}
				Guid cardId = GetCardHost().SelectCard(Caption, CardsFilter);
				// An empty id from the dialog leaves Value unchanged.
				if (cardId != Guid.Empty)
				{
					Value = cardId;
				}
			}
			catch (Exception ex)
			{
				UIServiceHelper.ShowError(Site, ex);
			}
		}

		/// <summary>
		/// Возвращает текстовое представление указанной карточки.
		/// </summary>
		protected override string GetTextValue(Guid selectedId)
		{
			// An empty id means no selection and is answered without calling the session.
			if (selectedId == Guid.Empty)
			{
				return string.Empty;
			}

			CardData card = GetSession().CardManager.GetCardData(selectedId);
			return GetDisplayString(card);
		}

		/// <summary>
		/// Выполняет поиск карточек для отображения списка краткого доступа.
		/// </summary>
		protected override ChooseBoxSearchResultCollection Search()
		{
			string text = Text.Trim();
			string cardQuery = GetCardQuery(text);
			// The query covers every card type. Narrowing to CardsTypeId happens after the results
			// return, and CardsFilter is not applied here.
			var mainFoundCards = GetSession().CardManager.FindCards(cardQuery).Where(card => CardsTypeId == _allCardsTypeId || card.Type.Id == CardsTypeId);
			var mainResult = new ChooseBoxSearchResultCollection(text);
			foreach (var card in mainFoundCards)
			{
				mainResult.Add(new ChooseBoxSearchResult(GetDisplayString(card), card.Id));
			}
			return mainResult;
		}

		private string GetCardQuery(string searchValue)
		{
			SearchQuery query = GetSession().CreateSearchQuery();
			SectionQuery sectionQuery = query.AttributiveSearch.CardTypeQueries.AddNew(_allCardsTypeId).SectionQueries.AddNew(Guid.Empty);
			// A prefix match on Description against the trimmed text typed into the box.
			sectionQuery.ConditionGroup.Conditions.AddNew(DigestField, FieldType.String,
				ConditionOperation.FullTextPrefixEq, searchValue);
			return query.GetXml(null, true);

		}

		private string GetDisplayString(CardData cardData)
		{
			// Display text comes from ValueFormatting first, then FormatString, then Description,
			// and falls back to the card id when the description is empty.
			DataItem item = DataItem.FromCardData(cardData);
			DataItemFormattingEventArgs e = new DataItemFormattingEventArgs(item);
			OnValueFormatting(this, e);
			if (!string.IsNullOrEmpty(e.Text))
			{
				return e.Text;
			}

			if (!String.IsNullOrEmpty(FormatString))
			{
				return DispayStringFormatter.GetValue(item, FormatString);
			}

			if (String.IsNullOrEmpty(cardData.Description))
			{
				return ConvertHelper.GuidToString(cardData.Id);
			}

			return cardData.Description;
		}
	}
}
