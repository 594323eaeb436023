/*
 * Proxy for server-side calls. Most of them are keyed by Guids for card, kind, state, employee,
 * task and search word. They return role and access data as strings, log rows, task trees and card
 * id lists, and accept log items to write.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using CalleFen.BackOffice.ObjectModel.Services.Entities;
using CalleFen.BackOffice.Xml.Schemas;
using CalleFen.Platform.ObjectManager;

namespace CalleFen.BackOffice.ObjectModel.Services
{
	/// <summary>
	/// Suppresses a code-analysis naming warning about type names in identifiers; it has no
	/// run-time effect.
	/// </summary>
	[SuppressMessage(
		"Microsoft.Naming", 
		"CA1720:IdentifiersShouldNotContainTypeNames", 
		MessageId = "object", 
		Justification = "Invalid StyleCop rule")]
	public interface IServerExtensionProxyService
	{
		string GetExecutedRolesData(Guid cardId, Guid kindId, Guid stateId);

		/// <summary>
		/// Overload keyed by employee instead of by kind and state.
		/// </summary>
		string GetExecutedRolesData(Guid cardId, Guid employeeId);

		InfoRowCollection LogFindMessages(Guid cardId, DateTime? dateFrom, DateTime? dateTo);

		/// <summary>
		/// Returns a TaskStopExecutionInfo result; the force flag is the only option.
		/// </summary>
		TaskStopExecutionInfo StopExecutionRelatedTasks(Guid taskId, bool force);

		IEnumerable<TaskTreeInfo> GetTasksTree(IEnumerable<Guid> rootTaskIds, IEnumerable<Guid> rootTaskGroupIds);

		/// <summary>
		/// Same roots as GetTasksTree, plus kind ids as a filter.
		/// </summary>
		IEnumerable<TaskTreeInfo> GetTasksTreeWithKindsFilter(
			IEnumerable<Guid> rootTaskIds, IEnumerable<Guid> rootTaskGroupIds, IEnumerable<Guid> kindIds);

		[SuppressMessage(
			"Microsoft.Naming", 
			"CA1720:IdentifiersShouldNotContainTypeNames", 
			MessageId = "object", 
			Justification = "Invalid StyleCop rule")]
		string GetAccessInfo(Guid cardId, Guid kindId, Guid stateId);

		/// <summary>
		/// Like GetAccessInfo, with an employee id added.
		/// </summary>
		[SuppressMessage(
			"Microsoft.Naming", 
			"CA1720:IdentifiersShouldNotContainTypeNames", 
			MessageId = "object", 
			Justification = "Invalid StyleCop rule")]
		string GetOperationsAccessInfo(Guid cardId, Guid kindId, Guid stateId, Guid employeeId);

		void ResetRolesCache(Guid cardId);

		/// <summary>
		/// Takes a search word id and an employee id and returns a sequence of Guids.
		/// </summary>
		IEnumerable<Guid> ResolveSearchWord(Guid searchWordId, Guid employeeId);

		void LogWriteMessages(LogItems items);

		IEnumerable<Guid> FindCardsByUniqueAttributes(Guid cardKindId, SearchParametersInfo searchParametersInfo);
	}
}
