using System;

namespace CalleFen.BackOffice.CardLib.CardDefs
{
	/// <summary>
	/// Holds the alias and identifiers for the universal reference catalogue card. Both ItemTypes
	/// and Items have Name, Description and NotAvailable fields, and Items and ViewFields both have
	/// Order, so the section alias always has to accompany these field names. ItemTypes also
	/// carries ItemKind and UseOrder, which mark the kind of catalogue and whether sorting is used.
	/// </summary>
	public static class RefBaseUniversal
	{
		/// <summary>
		/// Псевдоним карточки универсального справочника
		/// </summary>
		public const string Alias = "RefBaseUniversal";

		/// <summary>
		/// Уникальный идентификатор описания карточки универсального справочника
		/// </summary>
		public static readonly Guid ID = new Guid("4538149D-1FC7-4D41-A104-890342C6B4F8");

		/// <summary>
		/// Виды элементов
		/// </summary>
		public static class ItemTypes
		{
			/// <summary>
			/// Псевдоним секции карточки
			/// </summary>
			public const string Alias = "ItemTypes";

			/// <summary>
			/// Имя
			/// </summary>
			public const string Name = "Name";

			/// <summary>
			/// Описание
			/// </summary>
			public const string Description = "Description";

			/// <summary>
			/// Закрыта для выбора
			/// </summary>
			public const string NotAvailable = "NotAvailable";

			/// <summary>
			/// Заблокировать
			/// </summary>
			public const string Locked = "Locked";

			/// <summary>
			/// Вид справочника
			/// </summary>
			public const string ItemKind = "ItemKind";

			/// <summary>
			/// Использовать сортировку
			/// </summary>
			public const string UseOrder = "UseOrder";

			/// <summary>
			/// This field constant has no summary. The string is used exactly as written and is
			/// matched against the ItemTypes section as it stands.
			/// </summary>
			public const string UserSettings = "UserSettings";

			/// <summary>
			/// This field constant also has no summary. It is a separate field from ItemKind, even
			/// though the two names are close, and the two should not be swapped.
			/// </summary>
			public const string ItemKindSpecified = "ItemKindSpecified";

			/// <summary>
			/// Уникальный идентификатор описания секции карточки
			/// </summary>
			public static readonly Guid ID = new Guid("A1DCE6C1-DB96-4666-B418-5A075CDB02C9");
		}

		/// <summary>
		/// Элементы справочника
		/// </summary>
		public static class Items
		{
			/// <summary>
			/// Псевдоним секции карточки
			/// </summary>
			public const string Alias = "Items";

			/// <summary>
			/// Имя
			/// </summary>
			public const string Name = "Name";

			/// <summary>
			/// Описание
			/// </summary>
			public const string Description = "Description";

			/// <summary>
			/// Закрыта для выбора
			/// </summary>
			public const string NotAvailable = "NotAvailable";

			/// <summary>
			/// Порядок следования
			/// </summary>
			public const string Order = "Order";

			/// <summary>
			/// Ссылка на карточку
			/// </summary>
			public const string ItemCard = "ItemCard";

			/// <summary>
			/// Уникальный идентификатор описания секции карточки
			/// </summary>
			public static readonly Guid ID = new Guid("1B1A44FB-1FB1-4876-83AA-95AD38907E24");
		}

		/// <summary>
		/// Выводимые поля
		/// </summary>
		public static class ViewFields
		{
			/// <summary>
			/// Псевдоним секции карточки
			/// </summary>
			public const string Alias = "ViewFields";

			/// <summary>
			/// Имя поля
			/// </summary>
			public const string FieldName = "FieldName";

			/// <summary>
			/// Секция и поле
			/// </summary>
			public const string SectionField = "SectionField";

			/// <summary>
			/// Порядок следования
			/// </summary>
			public const string Order = "Order";

			/// <summary>
			/// Уникальный идентификатор описания секции карточки
			/// </summary>
			public static readonly Guid ID = new Guid("0D6CBC9D-F3F5-439E-AD79-CF911E1D2183");
		}
	}
}
