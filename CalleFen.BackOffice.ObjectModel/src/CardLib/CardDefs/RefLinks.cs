using System;

namespace CalleFen.BackOffice.CardLib.CardDefs
{
	/// <summary>
	/// Holds the alias and identifiers for the link types card, which has a single LinkTypes
	/// section. LinkName, DisplayName, OppositeLinkName, IncomingName, OutgoingName and
	/// InternalName are all separate fields, and none of them can stand in for another. SyncTag and
	/// NotAvailable repeat field names found in the Categories section of the categories card.
	/// </summary>
	public static class RefLinks
	{
		/// <summary>
		/// Псевдоним карточки Типы связей
		/// </summary>
		public const string Alias = "RefLinks";

		/// <summary>
		/// Уникальный идентификатор описания карточки Типы связей
		/// </summary>
		public static readonly Guid ID = new Guid("38165FA6-FA69-4261-9EC3-675FEBB89C8B");

		/// <summary>
		/// Типы связей
		/// </summary>
		public static class LinkTypes
		{
			/// <summary>
			/// Псевдоним секции карточки
			/// </summary>
			public const string Alias = "LinkTypes";

			/// <summary>
			/// Имя
			/// </summary>
			public const string LinkName = "LinkName";

			/// <summary>
			/// Внешнее имя
			/// </summary>
			public const string DisplayName = "DisplayName";

			/// <summary>
			/// Обратное значение
			/// </summary>
			public const string OppositeLinkName = "OppositeLinkName";

			/// <summary>
			/// Синхронизация
			/// </summary>
			public const string SyncTag = "SyncTag";

			/// <summary>
			/// Входящие
			/// </summary>
			public const string IncomingName = "IncomingName";

			/// <summary>
			/// Исходящие
			/// </summary>
			public const string OutgoingName = "OutgoingName";

			/// <summary>
			/// Системное имя
			/// </summary>
			public const string InternalName = "InternalName";

			/// <summary>
			/// Закрыт для выбора
			/// </summary>
			public const string NotAvailable = "NotAvailable";

			/// <summary>
			/// Уникальный идентификатор описания секции карточки
			/// </summary>
			public static readonly Guid ID = new Guid("5C103E40-BA13-44EF-A628-E6286DC687D6");
		}
	}
}
