using System;

namespace CalleFen.BackOffice.ObjectModel
{
	/// <summary>
	/// Приоритет операции
	/// </summary>
	[Obsolete("TODO: remove or use")]
	internal enum RoutePriority : int
	{
		/// <summary>
		/// Низкий
		/// </summary>
		Low = 0,

		/// <summary>
		/// Обычный
		/// </summary>
		Normal = 1,

		/// <summary>
		/// Высокий
		/// </summary>
		High = 2
	}

	/// <summary>
	/// Действия ветвления
	/// </summary>
	[Obsolete("TODO: remove or use")]
	internal enum RouteStageBranchAction : int
	{
		/// <summary>
		/// Выполнение
		/// </summary>
		Execute = 0,

		/// <summary>
		/// Запуск
		/// </summary>
		Start = 1,

		/// <summary>
		/// Выход
		/// </summary>
		End = 2
	}

	/// <summary>
	/// Условия ветвления
	/// </summary>
	[Obsolete("TODO: remove or use")]
	internal enum RouteStageBranchCondition : int
	{
		/// <summary>
		/// Нет
		/// </summary>
		None = 0,

		/// <summary>
		/// Все задачи (EnableAllTask)
		/// </summary>
		AllTasks = 1,

		/// <summary>
		/// Хотя бы одна задача (EnableOneTask)
		/// </summary>
		AlthoughOneTask = 2
	}

	/// <summary>
	/// Условия учета выполнения задачи
	/// </summary>
	[Obsolete("TODO: remove or use")]
	internal enum RouteStageBranchTaskCondition : int
	{
		/// <summary>
		/// В случае выполнения
		/// </summary>
		Completed = 0,

		/// <summary>
		/// В случае отклонения
		/// </summary>
		Rejected = 1
	}
}
