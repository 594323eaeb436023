using System;
using System.Collections.Generic;
using System.Linq;

using CalleFen.BackOffice.Helpers;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectManager.Metadata;


namespace CalleFen.BackOffice.ObjectModel.Controls
{
	/// <summary>
	/// Содержимое элемента управления комментариев.
	/// </summary>
	[Serializable]
	public class CommentsControlContent
	{
		/// <summary>
		/// Возвращает или задает максимальную длину комментария.
		/// </summary>
		public int CommentMaxLength { get; set; }

		/// <summary>
		/// Возвращает список комментариев.
		/// </summary>
		public List<CommentsControlItem> Comments { get; } = new List<CommentsControlItem>();
	}

	/// <summary>
	/// Комментарий в элементе управления комментариев.
	/// </summary>
	[Serializable]
	public class CommentsControlItem
	{
		/// <summary>
		/// Возвращает или задает идентификатор комментария.
		/// </summary>
		public Guid Id { get; set; }

		/// <summary>
		/// Возвращает или задает идентификатор автора комментария.
		/// </summary>
		public Guid AuthorId { get; set; }

		/// <summary>
		/// Возвращает или задает имя автора комментария.
		/// </summary>
		public string AuthorName { get; set; }

		/// <summary>
		/// Возвращает или задает дату комментария.
		/// </summary>
		public DateTime Date { get; set; }

		/// <summary>
		/// Возвращает или задает текст комментария.
		/// </summary>
		public string Comment { get; set; }
	}

	/// <summary>
	/// Представление элемента управления комментариев.
	/// </summary>
	public class CommentsControlView : BaseControlView
	{
		/// <summary>
		/// String fields use their declared maximum when it is positive, otherwise 256; text fields
		/// get a fixed 7900 and other types 256.
		/// </summary>
		private const int CommentMaxLengthWithUnistringOrStringFieldType = 256;
		private const int CommentMaxLengthWithUnitextOrTextFieldType = 7900;
		private const int CommentMaxLengthByDefault = 256;

		/// <summary>
		/// Возвращает или задает настройки представления элемента управления комментариев.
		/// </summary>
		public CommentsControlViewSettings ViewSettings { get; private set; } = new CommentsControlViewSettings();

		/// <summary>
		/// Загрузить и применить настройки контрола.
		/// </summary>
		/// <param name="settings">Настройки контрола в формате строки.</param>
		public override void LoadSettings(string settings)
		{
			if (string.IsNullOrEmpty(settings))
			{
				return;
			}

			this.ViewSettings = XmlHelper<CommentsControlViewSettings>.Deserialize(settings);
		}

		/// <summary>
		/// Сохранить настройки контрола.
		/// </summary>
		/// <returns>Представление контрола в формате строки.</returns>
		public override string SaveSettings()
		{
			return XmlHelper<CommentsControlViewSettings>.Serialize(this.ViewSettings);
		}

		/// <summary>
		/// Возвращает данные для отображения в контроле.
		/// </summary>
		/// <param name="controlValue">Текущее значение контрола.</param>
		/// <returns>Данные контрола комментариев.</returns>
		public override string GetViewData(string controlValue)
		{
			var sourceCardData = this.GetSourceCardData();
			if (sourceCardData == null)
			{
				return null;
			}

			// With no comments section on the card the control shows nothing.
			if (!sourceCardData.Sections.Contains(this.ViewSettings.CommentsSectionId))
			{
				return null;
			}

			var content = new CommentsControlContent();

			// Caches author names so each employee is looked up once per call.
			var authors = new Dictionary<Guid, string>();

			var commentsSection = sourceCardData.Sections[this.ViewSettings.CommentsSectionId];

			// Определение максимальной длины комментария
			var commentField = commentsSection.Fields[this.ViewSettings.CommentFieldAlias];
			switch (commentField.DataType)
			{
				case FieldType.UniString:
				case FieldType.String:
					content.CommentMaxLength = commentField.Type.Max > 0 ? commentField.Type.Max : CommentMaxLengthWithUnistringOrStringFieldType;
					break;
				case FieldType.UniText:
				case FieldType.Text:
					content.CommentMaxLength = CommentMaxLengthWithUnitextOrTextFieldType;
					break;
				default:
					content.CommentMaxLength = CommentMaxLengthByDefault;
					break;
			}

			// Rows are iterated in reverse so the newest-appended comments come first.
			foreach (var commentRow in commentsSection.Rows.Reverse())
			{
				var commentDate = commentRow.GetDateTime(this.ViewSettings.DateFieldAlias);
				// Rows without a date are skipped, as are rows with empty text below.
				if (!commentDate.HasValue)
				{
					continue;
				}

				var commentText = commentRow.GetString(this.ViewSettings.CommentFieldAlias);

				if (!string.IsNullOrEmpty(commentText))
				{
					var authorId = commentRow.GetGuid(this.ViewSettings.AuthorFieldAlias).GetValueOrDefault();

					string authorName = null;

					// An empty author ID keeps the comment with a null author name.
					if (authorId != Guid.Empty)
					{
						if (authors.ContainsKey(authorId))
						{
							authorName = authors[authorId];
						}
						else
						{
							var staffEmployee = this.ObjectContext.GetObject<StaffEmployee>(authorId);
							if (staffEmployee == null)
							{
								// An author ID that does not resolve to an employee drops the
								// whole comment, and is not cached, so it is looked up again for
								// each such row.
								continue;
							}
							authorName = staffEmployee.DisplayName;
							authors[authorId] = authorName;
						}
					}

					content.Comments.Add(new CommentsControlItem
					{
						Id = commentRow.Id,
						AuthorId = authorId,
						AuthorName = authorName,
						Date = commentDate.Value,
						Comment = commentText,
					});
				}
			}

			return XmlHelper<CommentsControlContent>.Serialize(content);
		}

		/// <summary>
		/// Сериализует значение контрола.
		/// </summary>
		/// <param name="data">Значение контрола.</param>
		/// <returns>Представление значения контрола в формате строки.</returns>
		public override string SerializeData(object data)
		{
			if (data == null)
			{
				return null;
			}

			if (!(data is Guid))
			{
				// Non-Guid values are parsed from their string form; an unparsable string throws
				// FormatException.
				data = new Guid(data.ToString());
			}

			return ((Guid)data).GuidToString();
		}

		/// <summary>
		/// Десериализует значение контрола.
		/// </summary>
		/// <param name="data">Значение контрола в формате строки.</param>
		/// <returns>Значение контрола.</returns>
		public override object DeserializeData(string data)
		{
			return data.StringToGuid();
		}

		/// <summary>
		/// Возвращает десериализованные данные представления контрола.
		/// </summary>
		/// <param name="viewData">Данные представления контрола.</param>
		/// <returns>Десериализованные данные.</returns>
		public static CommentsControlContent DeserializeViewData(string viewData)
		{
			if (string.IsNullOrEmpty(viewData))
			{
				return null;
			}
			return XmlHelper<CommentsControlContent>.Deserialize(viewData);
		}

		/// <summary>
		/// Возвращает <see cref="CardData"/> карточки для просмотра.
		/// </summary>
		private CardData GetSourceCardData()
		{
			if (this.ViewSettings.CardId == Guid.Empty)
			{
				return null;
			}
			var cardData = this.GetCardData(this.ViewSettings.CardId);

			// When no linked-card section is configured, the configured card itself holds the
			// comments.
			if (cardData == null || this.ViewSettings.SectionIdWithLinkedCard == Guid.Empty)
			{
				return cardData;
			}

			// читаем связанную карточку
			var linkedCardId = (cardData.Sections[this.ViewSettings.SectionIdWithLinkedCard].FirstRow?.GetGuid(this.ViewSettings.LinkedCardFieldAlias)).GetValueOrDefault();

			// An empty link means there is no card to show, not a fallback to the configured card.
			if (linkedCardId == Guid.Empty)
			{
				return null;
			}

			return this.GetCardData(linkedCardId);
		}
	}
}
