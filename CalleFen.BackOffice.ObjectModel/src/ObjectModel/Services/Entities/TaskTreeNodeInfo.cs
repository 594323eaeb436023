using System;
using System.Text;
using CalleFen.Platform;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities
{
	/// <summary>
	/// Узел дерева задач с всплывающей подсказкой.
	/// Порядок сортировки задач в дереве Task list по умолчанию: главная задача, дата создания, задачи, даты делегирования.
	/// </summary>
	public sealed class TaskTreeNodeInfo : IEquatable<TaskTreeNodeInfo>
	{
		#region Ctors

		/// <summary>
		/// Конструктор типа TaskTreeNodeInfo для узлов дерева типа "Задача".
		/// </summary>
		/// <param name="context">Контекст объекта.</param>
		/// <param name="taskTreeInfo">Информация для дерева задач.</param>
		public TaskTreeNodeInfo(ObjectContext context, TaskTreeInfo taskTreeInfo)
		{
			if (context == null)
				throw ServiceError.ArgumentNull("context");

			if (taskTreeInfo == null)
				throw ServiceError.ArgumentNull("taskTreeInfo");

			this.context = context;
			this.taskTreeInfo = taskTreeInfo;

			this.InitializeTaskFields();
		}

		/// <summary>
		/// Конструктор типа TaskTreeNodeInfo для узлов дерева типа "Делегирование".
		/// </summary>
		/// <param name="context">Контекст объекта.</param>
		/// <param name="taskTreeInfo">Информация для дерева задач.</param>
		/// <param name="taskTreeInfoDelegate">Информация о делегировании.</param>
		public TaskTreeNodeInfo(ObjectContext context, TaskTreeInfo taskTreeInfo, TaskTreeInfoDelegate taskTreeInfoDelegate)
		{
			if (context == null)
				throw ServiceError.ArgumentNull("context");

			// Unlike the task constructor, taskTreeInfo is not checked here, but
			// InitializeDelegateFields reads its Id and throws if it is null.
			if (taskTreeInfoDelegate == null)
				throw ServiceError.ArgumentNull("taskTreeInfoDelegate");

			this.context = context;
			this.taskTreeInfo = taskTreeInfo;
			this.taskTreeInfoDelegate = taskTreeInfoDelegate;

			this.InitializeDelegateFields();
		}

		#endregion

		#region Properties

		/// <summary>
		/// Информация для дерева задач.
		/// </summary>
		public TaskTreeInfo TaskTreeInfo
		{
			get { return this.taskTreeInfo; }
		}

		/// <summary>
		/// Информация о делегировании.
		/// </summary>
		public TaskTreeInfoDelegate TaskTreeInfoDelegate
		{
			get { return this.taskTreeInfoDelegate; }
		}

		/// <summary>
		/// Тип узла.
		/// </summary>
		public TaskTreeNodeType NodeType { get; private set; }

		/// <summary>
		/// Дата для сортировки.
		/// </summary>
		public DateTime SortDate
		{
			// Task and task-group nodes sort by creation date, and delegation nodes sort by
			// delegation date.
			get
			{
				switch (this.NodeType)
				{
					case TaskTreeNodeType.Task:
					case TaskTreeNodeType.TaskGroup:
						return this.TaskTreeInfo.CreationDate;

					case TaskTreeNodeType.Delegate:
						return this.TaskTreeInfoDelegate.DelegationDate;

					default:
						throw Error.NotSupported("Not supported node type: " + this.NodeType);
				}
			}
		}

		/// <summary>
		/// Задача.
		/// </summary>
		public Guid Task { get; internal set; }

		/// <summary>
		/// Родительская задача.
		/// </summary>
		public Guid ParentTask { get; internal set; }

		/// <summary>
		/// Состояние.
		/// </summary>
		public string State { get; internal set; }

		/// <summary>
		/// Автор.
		/// </summary>
		public string Author { get; internal set; }

		/// <summary>
		/// Наименование.
		/// </summary>
		public string Name { get; internal set; }

		/// <summary>
		/// Дата начала.
		/// </summary>
		public DateTime StartDate { get; internal set; }

		/// <summary>
		/// Дата окончания.
		/// </summary>
		public DateTime EndDate { get; internal set; }
		
		/// <summary>
		/// Фактическая дата начала.
		/// </summary>
		public DateTime StartDateActual { get; internal set; }

		/// <summary>
		/// Фактическая дата окончания.
		/// </summary>
		public DateTime EndDateActual { get; internal set; }

		/// <summary>
		/// Исполнители.
		/// </summary>
		public string Performers { get; internal set; }

		/// <summary>
		/// Текущие исполнители.
		/// </summary>
		public string CurrentPerformers { get; internal set; }

		/// <summary>
		/// Делегирование.
		/// </summary>
		public Guid DelegateId { get; internal set; }

		/// <summary>
		/// Делегирующий.
		/// </summary>
		public string DelegatesPerformer { get; internal set; }

		/// <summary>
		/// Делегированный сотрудник.
		/// </summary>
		public string DelegatesDelegatedEmployee { get; internal set; }

		/// <summary>
		/// Причина делегирования.
		/// </summary>
		public TaskDelegateReason DelegatesReason { get; internal set; }

		/// <summary>
		/// Необходимо вернуть.
		/// </summary>
		public bool DelegatesReturn { get; internal set; }

		/// <summary>
		/// Вернуть сотруднику.
		/// </summary>
		public bool DelegatesReturned { get; internal set; }

		/// <summary>
		/// Дата делегирования.
		/// </summary>
		public DateTime DelegatesDate { get; internal set; }

		/// <summary>
		/// Идентификатор состояния.
		/// </summary>
		public Guid StateId { get; internal set; }

		/// <summary>
		/// Идентификатор типа.
		/// </summary>
		public Guid KindId { get; internal set; }

		/// <summary>
		/// Приоритет задачи.
		/// </summary>
		public TaskPriority Priority { get; internal set; }

		/// <summary>
		/// На контроль.
		/// </summary>
		public bool OnControl { get; internal set; }

		/// <summary>
		/// Тип выполнения задачи (последовательный, параллельный, параллельный с ожиданием ответа), если этот NodeInfo является задачей, не имеющей подзадач.
		/// </summary>
		public TaskGroupExecutionType ExecutionType { get; internal set; }

		/// <summary>
		/// Ответственное лицо
		/// </summary>
		public string Responsible { get; internal set; }

		#endregion

		#region Private methods

		private void InitializeTaskFields()
		{
			// A node becomes TaskGroup or Task only from IsTaskGroup. The delegate fields stay at
			// their defaults.
			this.NodeType = this.taskTreeInfo.IsTaskGroup ? TaskTreeNodeType.TaskGroup : TaskTreeNodeType.Task;
			this.Task = this.taskTreeInfo.Id;
			this.ParentTask = this.taskTreeInfo.ParentTaskId;
			this.State = this.taskTreeInfo.State;
			this.Author = this.taskTreeInfo.Author;
			this.Name = this.taskTreeInfo.Name;
			this.StartDate = this.taskTreeInfo.StartDate;
			this.EndDate = this.taskTreeInfo.EndDate;
			this.StartDateActual = this.taskTreeInfo.StartDateActual;
			this.EndDateActual = this.taskTreeInfo.EndDateActual;
			this.Performers = this.taskTreeInfo.PerformersDescription;
			this.CurrentPerformers = this.taskTreeInfo.CurrentPerformersDescription;
			this.StateId = this.taskTreeInfo.StateId;
			this.KindId = this.taskTreeInfo.KindId;
			this.Priority = this.taskTreeInfo.Priority;
			this.OnControl = this.taskTreeInfo.OnControl;
			this.ExecutionType = this.taskTreeInfo.ExecutionType;
			this.Responsible = this.taskTreeInfo.Responsible;
		}

		private void InitializeDelegateFields()
		{
			this.NodeType = TaskTreeNodeType.Delegate;
			this.Task = this.taskTreeInfo.Id;
			this.DelegateId = this.taskTreeInfoDelegate.Id;
			this.DelegatesPerformer = this.taskTreeInfoDelegate.DelegatedPerformer;
			// Both performer properties take their value from the same source field.
			this.DelegatesDelegatedEmployee = this.taskTreeInfoDelegate.DelegatedPerformer;
			this.DelegatesReason = this.taskTreeInfoDelegate.DelegateReason;
			this.DelegatesReturn = this.taskTreeInfoDelegate.NeedReturnFromDelegation;
			this.DelegatesReturned = this.taskTreeInfoDelegate.ReturnedFromDelegation;
			this.DelegatesDate = this.taskTreeInfoDelegate.DelegationDate;
		}

		/// <summary>
		/// An unknown reason gives an empty string.
		/// </summary>
		private string GetDelegateReasonDescription()
		{
			var delegatesReason = String.Empty;
			switch (this.DelegatesReason)
			{
				case TaskDelegateReason.PerformerNotActive:
					delegatesReason = Resources.TaskService_DelegateReasonPerformerNotActive;
					break;
				case TaskDelegateReason.Automatic:
					delegatesReason = Resources.TaskService_DelegateReasonAutomatic;
					break;
				case TaskDelegateReason.Delegation:
					delegatesReason = Resources.TaskService_DelegateReasonDelegation;
					break;
			}
			return delegatesReason;
		}

		/// <summary>
		/// Only serial and parallel have text. Any other value gives null, shown as an empty cell.
		/// </summary>
		private string GetExecutionTypeDescription()
		{
			switch (this.ExecutionType)
			{
				case TaskGroupExecutionType.Serial:
					return Resources.TaskService_ExecutionTypeSerial;
				case TaskGroupExecutionType.Parallel:
					return Resources.TaskService_ExecutionTypeParallel;
				default:
					return null;
			}
		}

		private string GetDelegatedToDescription()
		{
			if (this.NodeType == TaskTreeNodeType.Delegate)
			{
				// A delegation with no targets falls through to an empty string. TaskGroup nodes
				// also always get an empty string.
				if (this.taskTreeInfoDelegate.DelegatedTo.Count > 0)
				{
					var result = new StringBuilder();
					foreach (var delegatedTo in this.taskTreeInfoDelegate.DelegatedTo)
					{
						if (result.Length > 0)
						{
							result.Append("; ");
						}
						result.Append(delegatedTo.DisplayName);
					}
					return result.ToString();
				}
			}
			else if (this.NodeType == TaskTreeNodeType.Task)
			{
				return this.taskTreeInfo.ActualDelegatesDescription;
			}

			return string.Empty;
		}

		#endregion

		#region IEquatable<TaskTreeNodeInfo> members

		/// <summary>
		/// Сравнивает текущий объект со вторым объектом того же типа.
		/// </summary>
		/// <param name="other">Объект для сравнения.</param>
		/// <returns>Если параметры равны, то true, иначе - false.</returns>
		public bool Equals(TaskTreeNodeInfo other)
		{
			if (other == null)
			{
				return false;
			}

			// Nodes of different types are never equal. Tasks compare by task id and delegations
			// by delegation id. GetHashCode is not overridden to match.
			if (this.NodeType == other.NodeType)
			{
				if (this.NodeType == TaskTreeNodeType.Task ||
					this.NodeType == TaskTreeNodeType.TaskGroup)
				{
					return this.Task == other.Task;
				}
				else
				if (this.NodeType == TaskTreeNodeType.Delegate)
				{
					return this.DelegateId == other.DelegateId;
				}
			}

			return false;
		}

		#endregion

		#region Public members

		/// <summary>
		/// Tasks with no name use the standard task text. Delegations use the delegating performer.
		/// </summary>
		public string GetDefaultText()
		{
			var result = string.Empty;
			if (this.NodeType == TaskTreeNodeType.Task || this.NodeType == TaskTreeNodeType.TaskGroup)
			{
				result = String.IsNullOrEmpty(this.Name) ? Resources.TaskTreeNodeInfo_TaskText : this.Name;
			}
			else
			if (this.NodeType == TaskTreeNodeType.Delegate)
			{
				result = this.DelegatesPerformer;
			}

			return result;
		}

		/// <summary>
		/// Returns one row of 20 cells with the same column order for every node type. Columns that
		/// do not apply are null. An unset date (MinValue) is shown as empty, and other dates use
		/// the "G" format. An unknown node type returns null.
		/// </summary>
		public object[] GetData(string nodeText)
		{
			if (this.NodeType == TaskTreeNodeType.Task)
			{
				return new object[]
					{
						String.IsNullOrEmpty(nodeText) ? this.GetDefaultText() : nodeText,
						this.Name,
						this.Author,
						null,
						this.State,
						this.StartDate == DateTime.MinValue ? String.Empty : this.StartDate.ToString("G"),
						this.EndDate == DateTime.MinValue ? String.Empty : this.EndDate.ToString("G"),
						this.StartDateActual == DateTime.MinValue ? String.Empty : this.StartDateActual.ToString("G"),
						this.EndDateActual == DateTime.MinValue ? String.Empty : this.EndDateActual.ToString("G"),
						this.Performers,
						this.CurrentPerformers,
						null,
						null,
						null,
						false,
						false,
						null,
						null,
						null,
						this.GetDelegatedToDescription()
					};
			}
			else
			if (this.NodeType == TaskTreeNodeType.TaskGroup)
			{
				// Task groups show no actual dates or current performers. Execution type and
				// responsible person fill columns 18 and 19.
				return new object[]
						{
							String.IsNullOrEmpty(nodeText) ? this.GetDefaultText() : nodeText,
							this.Name,
							this.Author,
							null,
							this.State,
							this.StartDate == DateTime.MinValue ? String.Empty : this.StartDate.ToString("G"),
							this.EndDate == DateTime.MinValue ? String.Empty : this.EndDate.ToString("G"),
							null,
							null,
							this.Performers,
							null,
							null,
							null,
							null,
							false,
							false,
							null,
							this.GetExecutionTypeDescription(),
							this.Responsible,
							null
						};
			}
			else
			if (this.NodeType == TaskTreeNodeType.Delegate)
			{
				// Delegation rows fill only the delegation columns 12 to 17 and the delegated-to
				// column.
				return new object[]
						{
							String.IsNullOrEmpty(nodeText) ? this.GetDefaultText() : nodeText,
							null,
							null,
							null,
							null,
							null,
							null,
							null,
							null,
							null,
							null,
							this.DelegatesPerformer,
							this.DelegatesDelegatedEmployee,
							this.GetDelegateReasonDescription(),
							this.DelegatesReturn,
							this.DelegatesReturned,
							this.DelegatesDate == DateTime.MinValue ? String.Empty : this.DelegatesDate.ToString("G"),
							null,
							null,
							this.GetDelegatedToDescription()
						};
			}

			return null;
		}

		#endregion

		#region Private fields

		// Контекст объекта.
		private readonly ObjectContext context;
		// Информация для дерева задач.
		private readonly TaskTreeInfo taskTreeInfo;
		// Информация о делегировании.
		private readonly TaskTreeInfoDelegate taskTreeInfoDelegate;
		#endregion
	}
}
