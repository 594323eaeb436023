using System;

namespace CalleFen.BackOffice.CardLib.CardDefs
{
	public static class CardSurveyList
	{
		/// <summary>
		/// Псевдоним карточки "Список опросов"
		/// </summary>
		public const string Alias = "CardSurveyList";

		/// <summary>
		/// Уникальный идентификатор описания карточки "Список опросов"
		/// </summary>
		public static readonly Guid ID = new Guid("A1D1A50B-8E1E-4116-A93A-684D95F50607");

		/// <summary>
		/// Опросы
		/// </summary>
		public static class Surveys
		{
			/// <summary>
			/// Псевдоним секции карточки
			/// </summary>
			public const string Alias = "Surveys";

			/// <summary>
			/// Описание
			/// </summary>
			public const string Name = "Name";

			/// <summary>
			/// Один проголосовавший опрашиваемый
			/// </summary>
			public const string OneTime = "OneTime";

			/// <summary>
			/// Подписать ответы
			/// </summary>
			public const string Sign = "Sign";

			/// <summary>
			/// Подписи
			/// </summary>
			public const string SignatureList = "SignatureList";

			/// <summary>
			/// Уникальный идентификатор описания секции карточки
			/// </summary>
			public static readonly Guid ID = new Guid("CA6214DE-AAED-482F-9B16-97185357A9BA");
		}

		/// <summary>
		/// Ответившие
		/// </summary>
		public static class Answers
		{
			/// <summary>
			/// Псевдоним секции карточки
			/// </summary>
			public const string Alias = "Answers";

			/// <summary>
			/// Опрашиваемый
			/// </summary>
			public const string Respondent = "Respondent";

			/// <summary>
			/// Состояние карточки
			/// </summary>
			public const string BaseCardState = "BaseCardState";

			/// <summary>
			/// Дата
			/// </summary>
			public const string Date = "Date";

			/// <summary>
			/// Подпись
			/// </summary>
			public const string Signature = "Signature";

			/// <summary>
			/// Подпись на карточке
			/// </summary>
			public const string BaseCardSignature = "BaseCardSignature";

			/// <summary>
			/// Уникальный идентификатор описания секции карточки
			/// </summary>
			public static readonly Guid ID = new Guid("7D6C7552-804D-4D22-9059-23BC4C84A454");
		}

		/// <summary>
		/// Вопросы
		/// </summary>
		public static class Issues
		{
			/// <summary>
			/// Псевдоним секции карточки
			/// </summary>
			public const string Alias = "Issues";

			/// <summary>
			/// Вопрос
			/// </summary>
			public const string Question = "Question";

			/// <summary>
			/// Уникальный идентификатор описания секции карточки
			/// </summary>
			public static readonly Guid ID = new Guid("23CB500D-93E2-4B2E-8384-1B076EE5FF7D");
		}

		/// <summary>
		/// Ответы
		/// </summary>
		public static class Values
		{
			/// <summary>
			/// Псевдоним секции карточки
			/// </summary>
			public const string Alias = "Values";

			/// <summary>
			/// Ссылка
			/// </summary>
			public const string Id = "Id";

			/// <summary>
			/// Строка
			/// </summary>
			public const string String = "String";

			/// <summary>
			/// Целое число
			/// </summary>
			public const string Integer = "Integer";

			/// <summary>
			/// Число
			/// </summary>
			public const string Double = "Double";

			/// <summary>
			/// Дата/время
			/// </summary>
			public const string DateTime = "DateTime";

			/// <summary>
			/// Логическое
			/// </summary>
			public const string Boolean = "Boolean";

			/// <summary>
			/// Сотрудник
			/// </summary>
			public const string Employee = "Employee";

			/// <summary>
			/// Подразделение
			/// </summary>
			public const string Department = "Department";

			/// <summary>
			/// Группа
			/// </summary>
			public const string Group = "Group";

			/// <summary>
			/// Роль
			/// </summary>
			public const string RoleModelRole = "RoleModelRole";

			/// <summary>
			/// Состояние карточки
			/// </summary>
			public const string State = "State";

			/// <summary>
			/// Действие на карточке
			/// </summary>
			public const string Operation = "Operation";

			/// <summary>
			/// Сотрудник контрагента
			/// </summary>
			public const string PartnerEmployee = "PartnerEmployee";

			/// <summary>
			/// Подразделение контрагента
			/// </summary>
			public const string PartnerDepartment = "PartnerDepartment";

			/// <summary>
			/// Документ
			/// </summary>
			public const string CardRef = "CardRef";

			/// <summary>
			/// Номерная часть, который рассматривается при поиске
			/// </summary>
			public const string NumericPart = "NumericPart";

			/// <summary>
			/// Номер
			/// </summary>
			public const string Number = "Number";

			/// <summary>
			/// Изображение
			/// </summary>
			public const string Image = "Image";

			/// <summary>
			/// Папка
			/// </summary>
			public const string Folder = "Folder";

			/// <summary>
			/// Вариант ответа из справочника вариантов
			/// </summary>
			public const string Variant = "Variant";

			/// <summary>
			/// Перечислимый тип
			/// </summary>
			public const string Enum = "Enum";

			/// <summary>
			/// Элемент рубрикатора
			/// </summary>
			public const string Category = "Category";

			/// <summary>
			/// Элемент справочника
			/// </summary>
			public const string BaseUniversalItem = "BaseUniversalItem";

			/// <summary>
			/// Уникальный идентификатор описания секции карточки
			/// </summary>
			public static readonly Guid ID = new Guid("39155C95-6678-4F97-BBA9-C0A113BD3559");
		}

		/// <summary>
		/// Questions
		/// </summary>
		public static class Questions
		{
			/// <summary>
			/// Псевдоним секции карточки
			/// </summary>
			public const string Alias = "Questions";

			/// <summary>
			/// Тип данных
			/// </summary>
			public const string DataType = "DataType";

			/// <summary>
			/// Имя
			/// </summary>
			public const string Name = "Name";

			/// <summary>
			/// Текст
			/// </summary>
			public const string Text = "Text";

			/// <summary>
			/// Уникальный идентификатор описания секции карточки
			/// </summary>
			public static readonly Guid ID = new Guid("BBADCF10-2358-4DB9-A5EE-08D19F2DFDEC");
		}

		/// <summary>
		/// EnumValues
		/// </summary>
		public static class EnumValues
		{
			/// <summary>
			/// Псевдоним секции карточки
			/// </summary>
			public const string Alias = "EnumValues";

			/// <summary>
			/// Значение
			/// </summary>
			public const string Value = "Value";

			/// <summary>
			/// Представление
			/// </summary>
			public const string DisplayValue = "DisplayValue";

			/// <summary>
			/// Уникальный идентификатор описания секции карточки
			/// </summary>
			public static readonly Guid ID = new Guid("5C258D7A-1E50-448E-B577-8CE62D0368E1");
		}
	}
}
