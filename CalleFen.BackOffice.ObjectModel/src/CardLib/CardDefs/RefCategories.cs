using System;

namespace CalleFen.BackOffice.CardLib.CardDefs
{
	/// <summary>
	/// Holds the alias and identifiers for the categories card. Its Main section holds the root
	/// folder reference, Categories holds the individual entries, and LinkedCategories holds
	/// associations to other category cards. Categories and LinkedCategories both have a Name
	/// field, so the section alias is needed to tell those columns apart. Main is also a section
	/// alias on the partner department card; the card ID or section ID separates the two.
	/// </summary>
	public static class RefCategories
	{
		/// <summary>
		/// Псевдоним карточки rubricator
		/// </summary>
		public const string Alias = "RefCategories";

		/// <summary>
		/// Уникальный идентификатор описания карточки rubricator
		/// </summary>
		public static readonly Guid ID = new Guid("233CA964-5025-4187-80C1-F56BCC9DBD1E");

		/// <summary>
		/// Общие
		/// </summary>
		public static class Main
		{
			/// <summary>
			/// Псевдоним секции карточки
			/// </summary>
			public const string Alias = "Main";

			/// <summary>
			/// Rubricator root folder ID
			/// </summary>
			public const string RootFolderID = "RootFolderID";

			/// <summary>
			/// Уникальный идентификатор описания секции карточки
			/// </summary>
			public static readonly Guid ID = new Guid("1D0CAE14-66C7-49A7-A981-CC1D651AF15A");
		}

		/// <summary>
		/// Категории
		/// </summary>
		public static class Categories
		{
			/// <summary>
			/// Псевдоним секции карточки
			/// </summary>
			public const string Alias = "Categories";

			/// <summary>
			/// Название
			/// </summary>
			public const string Name = "Name";

			/// <summary>
			/// Папка в рубрикаторе
			/// </summary>
			public const string FolderID = "FolderID";

			/// <summary>
			/// Искать в подпапках
			/// </summary>
			public const string SearchChildren = "SearchChildren";

			/// <summary>
			/// Описание
			/// </summary>
			public const string Comment = "Comment";

			/// <summary>
			/// Заполнять при наличии на документе
			/// </summary>
			public const string ViewID = "ViewID";

			/// <summary>
			/// Признак синхронизации с внешним приложением
			/// </summary>
			public const string SyncTag = "SyncTag";

			/// <summary>
			/// Закрыта для выбора
			/// </summary>
			public const string NotAvailable = "NotAvailable";

			/// <summary>
			/// Значение поиска
			/// </summary>
			public const string SearchID = "SearchID";

			/// <summary>
			/// Уникальный идентификатор описания секции карточки
			/// </summary>
			public static readonly Guid ID = new Guid("899C1470-9ADF-4D33-8E69-9944EB44DBE7");
		}

		/// <summary>
		/// Ассоциированные категории
		/// </summary>
		public static class LinkedCategories
		{
			/// <summary>
			/// Псевдоним секции карточки
			/// </summary>
			public const string Alias = "LinkedCategories";

			/// <summary>
			/// Связанный рубрикатор
			/// </summary>
			public const string CategoryID = "CategoryID";

			/// <summary>
			/// Внешнее имя
			/// </summary>
			public const string Name = "Name";

			/// <summary>
			/// Уникальный идентификатор описания секции карточки
			/// </summary>
			public static readonly Guid ID = new Guid("06B9F041-D2BD-4F9D-B163-21DB03AA1765");
		}
	}
}
