using System;
using System.Collections.Generic;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities
{
	/// <summary>
	/// Информация о невозможности остановить выполнение (переподчинить или отменить) указанных задач.
	/// </summary>
	[Serializable]
	public class TaskStopExecutionInfo
	{
		/// <summary>
		/// Конструктор без параметров (необходим для сериализации).
		/// </summary>
		public TaskStopExecutionInfo()
		{
		}

		/// <summary>
		/// Конструктор с параметрами.
		/// </summary>
		/// <param name="errorInfo">
		/// Информация об ошибке при переподчинении/отмене задачи в целом или null,
		/// если не является препятствием для дальнейшего выполнения операции.
		/// </param>
		/// <param name="lockedTasks">Множество заблокированных задач или null.</param>
		public TaskStopExecutionInfo(ErrorInfo errorInfo, IEnumerable<LockedTaskInfo> lockedTasks)
		{
			this.ErrorInfo = errorInfo;
			// The input is copied so later changes to the caller's sequence do not affect this
			// object. A null input stays null rather than becoming empty.
			this.LockedTasks = lockedTasks == null ? null : new List<LockedTaskInfo>(lockedTasks);
		}

		/// <summary>
		/// Информация об ошибке при переподчинении/отмене задачи в целом или null,
		/// если не является препятствием для дальнейшего выполнения операции.
		/// </summary>
		public ErrorInfo ErrorInfo { get; set; }

		/// <summary>
		/// Информация о заблокированных задачах.
		/// </summary>
		public List<LockedTaskInfo> LockedTasks { get; set; }
		/// <summary>
		/// Информация о выполненных действиях до возникновения блокировки.
		/// </summary>
		public List<CompletedTaskInfo> CompletedTasks { get; set; }
	}
}
