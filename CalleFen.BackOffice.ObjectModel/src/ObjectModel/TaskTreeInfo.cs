/*
 * Holds one node of a task tree, a task or a task group, as a plain object that Load fills from
 * the XML schema class. Load copies the scalar fields, then builds a new TaskTreeInfo for each
 * schema child and calls Load on it, and does the same with a TaskTreeInfoDelegate for each
 * delegation. One call on the root therefore loads the whole subtree.
 */
using System;
using System.Collections.Generic;
using CalleFen.Platform;

namespace CalleFen.BackOffice.ObjectModel
{
	/// <summary>
	/// Описывает задачу или группу задач дерева задач вместе с ее подзадачами и делегированиями.
	/// </summary>
	public sealed class TaskTreeInfo
	{
		/// <summary>
		/// The lists are created with the node and exposed only by reference, so Load and callers
		/// add to these same instances.
		/// </summary>
		private readonly List<TaskTreeInfo> children = new List<TaskTreeInfo>();
		private readonly List<TaskTreeInfoDelegate> delegates = new List<TaskTreeInfoDelegate>();

		public Guid Id { get; set; }
		public Guid ParentTaskId { get; set; }
		public bool IsTaskGroup { get; set; }
		public string Name { get; set; }
		public string Author { get; set; }
		public string Responsible { get; set; }
		public Guid KindId { get; set; }
		public Guid StateId { get; set; }
		public string State { get; set; }
		public DateTime CreationDate { get; set; }
		public DateTime StartDate { get; set; }
		public DateTime EndDate { get; set; }
		public DateTime StartDateActual { get; set; }
		public DateTime EndDateActual { get; set; }
		public string PerformersDescription { get; set; }
		public string CurrentPerformersDescription { get; set; }
		public string ActualDelegatesDescription { get; set; }
		public TaskPriority Priority { get; set; }
		public bool OnControl { get; set; }
		public TaskGroupExecutionType ExecutionType { get; set; }

		/// <summary>
		/// Подзадачи и подгруппы задач.
		/// </summary>
		public IList<TaskTreeInfo> Children
		{
			get { return children; }
		}

		/// <summary>
		/// Делегирования задачи.
		/// </summary>
		public IList<TaskTreeInfoDelegate> Delegates
		{
			get { return delegates; }
		}

		/// <summary>
		/// Копирует описание задачи и всего ее поддерева из XML-схемы.
		/// </summary>
		internal void Load(Xml.Schemas.TaskTreeInfo info)
		{
			if (info == null)
				throw Error.ArgumentNull("info");

			Id = info.Id;
			ParentTaskId = info.ParentTaskId;
			IsTaskGroup = info.IsTaskGroup;
			Name = info.Name;
			Author = info.Author;
			Responsible = info.Responsible;
			KindId = info.KindId;
			StateId = info.StateId;
			State = info.State;
			CreationDate = info.CreationDate;
			StartDate = info.StartDate;
			EndDate = info.EndDate;
			StartDateActual = info.StartDateActual;
			EndDateActual = info.EndDateActual;
			PerformersDescription = info.PerformersDescription;
			CurrentPerformersDescription = info.CurrentPerformersDescription;
			ActualDelegatesDescription = info.ActualDelegatesDescription;
			// The enum values are explicit casts, so a schema value outside the defined members is
			// kept as it is, without a check.
			Priority = (TaskPriority)info.Priority;
			OnControl = info.OnControl;
			ExecutionType = (TaskGroupExecutionType)info.ExecutionType;

			// A null Children or Delegates in the schema leaves the list empty. Load appends
			// without clearing, so a second Load on the same node keeps the items from the first.
			if (info.Children != null)
				foreach (var item in info.Children)
				{
					var child = new TaskTreeInfo();
					child.Load(item);
					children.Add(child);
				}

			if (info.Delegates != null)
				foreach (var item in info.Delegates)
				{
					var taskDelegate = new TaskTreeInfoDelegate();
					taskDelegate.Load(item);
					delegates.Add(taskDelegate);
				}
		}
	}
}
