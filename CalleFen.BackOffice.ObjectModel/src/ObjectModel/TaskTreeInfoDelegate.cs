/*
 * Holds one delegation of a task-tree node together with the employees it went to.
 * TaskTreeInfo.Load makes one per schema delegation and calls Load on it, which copies the fields
 * and turns each schema entry into a new TaskTreeInfoDelegatedTo.
 */
using System;
using System.Collections.Generic;
using CalleFen.Platform;

namespace CalleFen.BackOffice.ObjectModel
{
	/// <summary>
	/// Описывает делегирование задачи в дереве задач.
	/// </summary>
	public sealed class TaskTreeInfoDelegate
	{
		private readonly List<TaskTreeInfoDelegatedTo> delegatedTo = new List<TaskTreeInfoDelegatedTo>();

		public Guid Id { get; set; }
		public string DelegatedPerformer { get; set; }
		public TaskDelegateReason DelegateReason { get; set; }
		public bool NeedReturnFromDelegation { get; set; }
		public bool ReturnedFromDelegation { get; set; }
		public DateTime DelegationDate { get; set; }

		/// <summary>
		/// Сотрудники, которым делегирована задача.
		/// </summary>
		public IList<TaskTreeInfoDelegatedTo> DelegatedTo
		{
			get { return delegatedTo; }
		}

		internal void Load(Xml.Schemas.TaskTreeInfoDelegate info)
		{
			if (info == null)
				throw Error.ArgumentNull("info");

			Id = info.Id;
			DelegatedPerformer = info.DelegatedPerformer;
			// The reason is an explicit enum cast, with no check against the defined members.
			DelegateReason = (TaskDelegateReason)info.DelegateReason;
			NeedReturnFromDelegation = info.NeedReturnFromDelegation;
			ReturnedFromDelegation = info.ReturnedFromDelegation;
			DelegationDate = info.DelegationDate;

			// A null DelegatedTo leaves the list empty; entries are appended and never cleared.
			if (info.DelegatedTo != null)
				foreach (var item in info.DelegatedTo)
					delegatedTo.Add(new TaskTreeInfoDelegatedTo { Id = item.Id, DisplayName = item.DisplayName });
		}
	}

	/// <summary>
	/// Сотрудник, которому делегирована задача.
	/// </summary>
	public sealed class TaskTreeInfoDelegatedTo
	{
		public Guid Id { get; set; }
		public string DisplayName { get; set; }
	}
}
