using System;

namespace CalleFen.BackOffice.CardLib.CardDefs
{
	/// <summary>
	/// Holds the alias and identifiers for the task list card. The Tasks section lists the tasks
	/// themselves together with their control flag and the controller, while the TaskGroups section
	/// lists the task types. The alias Tasks matches the name of the document's MainInfo.Tasks
	/// field, but the two are different things: one is a section of this card, the other is a field
	/// on the document card.
	/// </summary>
	public static class CardTaskList
	{
		/// <summary>
		/// Псевдоним карточки "Список заданий"
		/// </summary>
		public const string Alias = "CardTaskList";

		/// <summary>
		/// Уникальный идентификатор описания карточки "Список заданий"
		/// </summary>
		public static readonly Guid ID = new Guid("4F34CC37-85AC-4D15-B694-2950E7F61055");

		/// <summary>
		/// Основные
		/// </summary>
		public static class Tasks
		{
			/// <summary>
			/// Псевдоним секции карточки
			/// </summary>
			public const string Alias = "Tasks";

			/// <summary>
			/// Задание
			/// </summary>
			public const string Task = "Task";

			/// <summary>
			/// На контроле
			/// </summary>
			public const string OnControl = "OnControl";

			/// <summary>
			/// Контролирующий
			/// </summary>
			public const string Controller = "Controller";

			/// <summary>
			/// Уникальный идентификатор описания секции карточки
			/// </summary>
			public static readonly Guid ID = new Guid("9BC6B0E9-A809-43F1-A27F-323A28D1B010");
		}

		/// <summary>
		/// Типы заданий
		/// </summary>
		public static class TaskGroups
		{
			/// <summary>
			/// Псевдоним секции карточки
			/// </summary>
			public const string Alias = "TaskGroups";

			/// <summary>
			/// Тип задания
			/// </summary>
			public const string TaskGroup = "TaskGroup";

			/// <summary>
			/// Уникальный идентификатор описания секции карточки
			/// </summary>
			public static readonly Guid ID = new Guid("4AED5AEC-0ED8-4743-9C78-63D47128455E");
		}
	}
}
