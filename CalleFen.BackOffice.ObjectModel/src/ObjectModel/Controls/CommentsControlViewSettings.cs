using System;


namespace CalleFen.BackOffice.ObjectModel.Controls
{
	/// <summary>
	/// Настройки отображения элемента управления комментариев.
	/// </summary>
	[Serializable]
	public class CommentsControlViewSettings
	{
		/// <summary>
		/// Возвращает или задает идентификатор карточки.
		/// </summary>
		public Guid CardId { get; set; }

		/// <summary>
		/// Возвращает или задает идентификатор секции, из которой загружается карточка.
		/// </summary>
		public Guid SectionIdWithLinkedCard { get; set; }

		/// <summary>
		/// Возвращает или задает алиас поля, содержащего идентификатор связанной карточки.
		/// </summary>
		public string LinkedCardFieldAlias { get; set; }

		/// <summary>
		/// Возвращает или задает идентификатор секции комментариев.
		/// </summary>
		public Guid CommentsSectionId { get; set; }

		/// <summary>
		/// Возвращает или задает алиас поля автора комментариев сотрудника.
		/// </summary>
		public string AuthorFieldAlias { get; set; }

		/// <summary>
		/// Возвращает или задает алиас поля даты комментария.
		/// </summary>
		public string DateFieldAlias { get; set; }

		/// <summary>
		/// Возвращает или задает алиас поля комментариев.
		/// </summary>
		public string CommentFieldAlias { get; set; }
	}
}
