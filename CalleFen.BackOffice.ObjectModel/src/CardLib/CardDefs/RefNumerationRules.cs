using System;

namespace CalleFen.BackOffice.CardLib.CardDefs
{
	/// <summary>
	/// Нумераторы документов
	/// </summary>
	public static class RefNumerationRules
	{
		/// <summary>
		/// Псевдоним карточки "Нумераторы документов"
		/// </summary>
		public const string Alias = "RefNumerationRules";

		/// <summary>
		/// Уникальный идентификатор описания карточки "Нумераторы документов"
		/// </summary>
		public static readonly Guid ID = new Guid("57D065BE-A4AD-4889-835B-CA1D412899EA");

		/// <summary>
		/// Правила
		/// </summary>
		public static class Rules
		{
			/// <summary>
			/// Псевдоним секции карточки
			/// </summary>
			public const string Alias = "Rules";

			/// <summary>
			/// Название правила
			/// </summary>
			public const string RuleName = "RuleName";

			/// <summary>
			/// Вид карточек
			/// </summary>
			public const string CardTypeID = "CardTypeID";

			/// <summary>
			/// Ведущие нули
			/// </summary>
			public const string LeadingZeros = "LeadingZeros";

			/// <summary>
			/// Уникальный идентификатор описания секции карточки
			/// </summary>
			public static readonly Guid ID = new Guid("91ED8272-A006-4A62-BC3F-E1A124DBB8AB");
		}

		/// <summary>
		/// Элементы нумератора
		/// </summary>
		public static class Items
		{
			/// <summary>
			/// Псевдоним секции карточки
			/// </summary>
			public const string Alias = "Items";

			/// <summary>
			/// Тип содержимого префикса
			/// </summary>
			public const string PrefixType = "PrefixType";

			/// <summary>
			/// Префикс
			/// </summary>
			public const string Prefix = "Prefix";

			/// <summary>
			/// Тип содержимого суффикса
			/// </summary>
			public const string SuffixType = "SuffixType";

			/// <summary>
			/// Суффикс
			/// </summary>
			public const string Suffix = "Suffix";

			/// <summary>
			/// Нумератор
			/// </summary>
			public const string NumeratorRowID = "NumeratorRowID";

			/// <summary>
			/// Порядок
			/// </summary>
			public const string Order = "Order";

			/// <summary>
			/// Уникальный идентификатор описания секции карточки
			/// </summary>
			public static readonly Guid ID = new Guid("BB77FABC-5AFC-4B7E-AA04-EAB8F1625F98");
		}

		/// <summary>
		/// Условия действия
		/// </summary>
		public static class Conditions
		{
			/// <summary>
			/// Псевдоним секции карточки
			/// </summary>
			public const string Alias = "Conditions";

			/// <summary>
			/// Секция
			/// </summary>
			public const string SectionID = "SectionID";

			/// <summary>
			/// Поле
			/// </summary>
			public const string FieldName = "FieldName";

			/// <summary>
			/// Значение
			/// </summary>
			public const string Value = "Value";

			/// <summary>
			/// Операция
			/// </summary>
			public const string Operation = "Operation";

			/// <summary>
			/// Уникальный идентификатор описания секции карточки
			/// </summary>
			public static readonly Guid ID = new Guid("B8DB0587-AF3E-4957-AAD3-2E5A711CFA64");
		}

		/// <summary>
		/// Нумераторы
		/// </summary>
		public static class Numerators
		{
			/// <summary>
			/// Псевдоним секции карточки
			/// </summary>
			public const string Alias = "Numerators";

			/// <summary>
			/// Ссылка на нумератор
			/// </summary>
			public const string NumeratorID = "NumeratorID";

			/// <summary>
			/// Имя нумератора
			/// </summary>
			public const string Name = "Name";

			/// <summary>
			/// Тип зоны
			/// </summary>
			public const string ZoneType = "ZoneType";

			/// <summary>
			/// Период
			/// </summary>
			public const string ZoneInterval = "ZoneInterval";

			/// <summary>
			/// День
			/// </summary>
			public const string ZoneDay = "ZoneDay";

			/// <summary>
			/// Дата
			/// </summary>
			public const string ZoneDate = "ZoneDate";

			/// <summary>
			/// Уникальный идентификатор описания секции карточки
			/// </summary>
			public static readonly Guid ID = new Guid("35833A62-CFC4-4BE6-9A7E-5D604DA33AB1");
		}
	}
}
