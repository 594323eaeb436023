using System;

namespace CalleFen.BackOffice.CardLib.CardDefs
{
	/// <summary>
	/// Holds the alias and identifiers for the reference list card and its References section. This
	/// file imports the System namespace and declares no nested class named System, so Guid is
	/// written without any prefix. Card and CardHardLink are separate fields, and CardDescription
	/// and Description are separate fields as well. Their summaries overlap, so the field must be
	/// picked by its constant name, not by what the summary says.
	/// </summary>
	public static class CardReferenceList
	{
		/// <summary>
		/// Псевдоним карточки "Список ссылок"
		/// </summary>
		public const string Alias = "CardReferenceList";

		/// <summary>
		/// Уникальный идентификатор описания карточки "Список ссылок"
		/// </summary>
		public static readonly Guid ID = new Guid("C9B39BEF-1047-407B-9324-8EC00D64FBEE");

		/// <summary>
		/// Ссылки
		/// </summary>
		public static class References
		{
			/// <summary>
			/// Псевдоним секции карточки
			/// </summary>
			public const string Alias = "References";

			/// <summary>
			/// Тип ссылки
			/// </summary>
			public const string Type = "Type";

			/// <summary>
			/// Документ
			/// </summary>
			public const string Card = "Card";

			/// <summary>
			/// Описание
			/// </summary>
			public const string CardDescription = "CardDescription";

			/// <summary>
			/// Дата создания
			/// </summary>
			public const string CreationDate = "CreationDate";

			/// <summary>
			/// Автор
			/// </summary>
			public const string Author = "Author";

			/// <summary>
			/// Путь на интернет-ресурс
			/// </summary>
			public const string URL = "URL";

			/// <summary>
			/// Описание
			/// </summary>
			public const string Description = "Description";

			/// <summary>
			/// Папка на локальном диске
			/// </summary>
			public const string Folder = "Folder";

			/// <summary>
			/// Ссылка на карточку
			/// </summary>
			public const string CardHardLink = "CardHardLink";

			/// <summary>
			/// Вид карточки связанного документа
			/// </summary>
			public const string CardType = "CardType";

			/// <summary>
			/// Уникальный идентификатор описания секции карточки
			/// </summary>
			public static readonly Guid ID = new Guid("568CE0A6-7096-43CC-9800-E0B268B14CC4");
		}
	}
}
