/*
 * Calls server-side methods of one named extension through the session's extension manager and
 * turns their results into .NET values. A call looks up a method by name, adds typed named
 * parameters and executes it. Most calls then return the raw string, parse a semicolon-separated
 * GUID list, or read XML through cached XmlSerializer instances or the task tree loader; the rest
 * return a row collection or nothing. Error handling differs by method: some turn failures into an
 * empty string or the GUIDs parsed so far, one wraps them, and others let them propagate.
 */
namespace CalleFen.BackOffice.ObjectModel.Services
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Text;
	using System.Xml;
	using System.Xml.Serialization;

	using CalleFen.BackOffice.ObjectModel.Services.Entities;
	using CalleFen.BackOffice.Xml.Schemas;
	using CalleFen.Platform.ObjectManager;
	using CalleFen.Platform.ObjectModel.Persistence;

	// The task tree of the object model (it reads the extension's XML), not the schema classes of the same names.
	using TaskTreeInfo = CalleFen.BackOffice.ObjectModel.TaskTreeInfo;
	using TasksTreeInfo = CalleFen.BackOffice.ObjectModel.TasksTreeInfo;

	/// <summary>
	/// Every call goes through Session.ExtensionManager. The instance has no fields of its own,
	/// only the static serializers shared by all instances.
	/// </summary>
	internal class ServerExtensionProxy : SessionContextService, IServerExtensionProxyService
	{
		/// <summary>
		/// Extension name that every GetExtensionMethod call in this class passes.
		/// </summary>
		private const string ExtensionName = "BackOfficeExtension";

		private const string GetExecutedRolesMethod = "GetExecutedRoles";
		private const string GetExecutedRolesExMethod = "GetExecutedRolesEx";
		private const string GetUserAccessContextDataMethod = "GetUserAccessContextData";
		private const string GetAccessInfoMethod = "GetAccessInfo";
		private const string GetOperationsAccessInfoMethod = "GetOperationsAccessInfo";
		private const string GetOperableCardTypesMethod = "GetOperableCardTypes";
		private const string ClearStaticRolesCacheMethod = "ClearStaticRolesCache";
		private const string RemoveContextFromCacheMethod = "RemoveContextFromCache";
		private const string GetUsersForRoleMethod = "GetUsersForRole";
		private const string RelatedTasksStopExecution = "StopExecutionRelatedTasks";
		private const string GetTaskTreeMethod = "GetTaskTree";
		private const string GetTaskTreeWithKindsFilterMethod = "GetTasksTreeWithKindsFilter";
		private const string ResetRolesCacheMethod = "ResetRolesCache";
		private const string LogAddMessages = "LogAddMessages";
		private const string LogAddMessagesEx = "LogAddMessagesEx";
		private const string RoleQuery = "roleQuery";
		private const string LogWriteMethod = "LogWrite";
		private const string CreateNotificationsFromTemplateMethod = "CreateNotificationsFromTemplate";
		private const string GetLogMessagesMethod = "GetLogMessages";

		private const string CardId = "cardId";
		private const string CardTypeId = "cardTypeId";
		private const string EmployeeId = "employeeId";
		private const string KindId = "kindId";
		private const string StateId = "stateId";
		private const string Datetime = "dateTime";
		private const string MessageType = "messageType";
		private const string AccountName = "accountName";
		private const string SessionId = "sessionId";
		private const string ObjectType = "objectType";
		private const string ObjectId = "objectId";
		private const string Source = "source";
		private const string OperationId = "operationId";
		private const string ReferenceObjectId = "referenceObjectId";
		private const string Description = "description";
		private const string EventDate = "eventDate";
		private const string TaskId = "taskId";
		private const string TaskExtensionName = "taskExtensionName";
		private const string Force = "force";

		/// <summary>
		/// Separator between GUIDs in the strings returned by the ResolveSearchWordEx and
		/// FindCardsByUniqueAttributes server methods.
		/// </summary>
		private const string IdSeparator = ";";

		/// <summary>
		/// ResolveSearchWord and FindCardsByUniqueAttributes take their method and parameter names
		/// from this class and the next one.
		/// </summary>
		private static class MethodNames
		{
			public const string GetExecutedRoles = "GetExecutedRoles";
			public const string LogFindMessages = "LogFindMessages";
			public const string LogGetMessages = "LogGetMessages";
			public const string GetPerformersSearchWords = "GetPerformersSearchWords";
			public const string ResolveSearchWordEx = "ResolveSearchWordEx";
			public const string FindCardsByUniqueAttributes = "FindCardsByUniqueAttributes";
		}

		private static class MethodParameters
		{
			public const string CardId = "cardId";
			public const string UserId = "userId";
			public const string ResourceId = "resourceId";
			public const string DateFrom = "dateFrom";
			public const string DateTo = "dateTo";
			public const string SearchWordId = "searchWordId";
			public const string EmployeeId = "employeeId";
			public const string CardKindId = "cardKindId";
			public const string SearchParametersInfo = "searchParametersInfo";
		}

		/// <summary>
		/// Created on first use and then shared by all instances; reads the XML result of
		/// StopExecutionRelatedTasks.
		/// </summary>
		internal static XmlSerializer TaskInfoSerializer
		{
			get
			{
				if (taskInfoSerializer == null)
				{
					taskInfoSerializer = new XmlSerializer(typeof(TaskStopExecutionInfo));
				}
				return taskInfoSerializer;
			}
		}

		/// <summary>
		/// Created on first use; writes the search criteria that FindCardsByUniqueAttributes sends
		/// as one XML string.
		/// </summary>
		internal static XmlSerializer SearchParametersInfoSerializer
		{
			get
			{
				if (searchParametersInfoSerializer == null)
				{
					searchParametersInfoSerializer = new XmlSerializer(typeof(SearchParametersInfo));
				}
				return searchParametersInfoSerializer;
			}
		}

		private static XmlSerializer taskInfoSerializer;
		private static XmlSerializer searchParametersInfoSerializer;

		#region IServerExtensionProxyService Members

		/// <summary>
		/// Returns an empty string if execution throws or returns null, because ToString on null
		/// throws inside the try. Errors from the method lookup and from adding parameters happen
		/// before the try and propagate.
		/// </summary>
		public string GetExecutedRolesData(Guid cardId, Guid kindId, Guid stateId)
		{
			ExtensionMethod method = Session.ExtensionManager.GetExtensionMethod(ExtensionName, GetExecutedRolesMethod);
			method.Parameters.AddNew(CardId, ParameterValueType.Guid, cardId);
			method.Parameters.AddNew(KindId, ParameterValueType.Guid, kindId);
			method.Parameters.AddNew(StateId, ParameterValueType.Guid, stateId);

			try
			{
				return method.Execute().ToString();
			}
			catch
			{
				return string.Empty;
			}

		}

		/// <summary>
		/// Same pattern as the card/kind/state overload, but calls the Ex method with an employee
		/// instead of a kind and a state.
		/// </summary>
		public string GetExecutedRolesData(Guid cardId, Guid employeeId)
		{
			ExtensionMethod method = Session.ExtensionManager.GetExtensionMethod(ExtensionName, GetExecutedRolesExMethod);
			method.Parameters.AddNew(CardId, ParameterValueType.Guid, cardId);
			method.Parameters.AddNew(EmployeeId, ParameterValueType.Guid, employeeId);

			try
			{
				return method.Execute().ToString();
			}
			catch
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// Any failure of execution or deserialization is rethrown as a new Exception with a
		/// localized message, keeping the cause as the inner exception.
		/// </summary>
		public TaskStopExecutionInfo StopExecutionRelatedTasks(Guid taskId, bool force)
		{
			ExtensionMethod method = Session.ExtensionManager.GetExtensionMethod(ExtensionName, RelatedTasksStopExecution);
			method.Parameters.AddNew(TaskId, ParameterValueType.Guid, taskId);
			method.Parameters.AddNew(Force, ParameterValueType.Bool, force);
			try
			{
				using (StringReader reader = new StringReader(method.Execute().ToString()))
				{
					return (TaskStopExecutionInfo)TaskInfoSerializer.Deserialize(reader);
				}
			}
			catch (Exception ex)
			{
				throw new Exception(Resources.Extension_StopExecutionRelatedTasksError, ex);
			}
		}


		/// <inheritdoc />
		public IEnumerable<TaskTreeInfo> GetTasksTree(IEnumerable<Guid> rootTaskIds, IEnumerable<Guid> rootTaskGroupIds)
		{
			// The empty kind list is sent as an empty string, so no kind filter reaches the
			// server.
			return this.GetTasksTreeWithKindsFilter(rootTaskIds, rootTaskGroupIds, new List<Guid>());
		}

		/// <inheritdoc />
		public IEnumerable<TaskTreeInfo> GetTasksTreeWithKindsFilter(
			IEnumerable<Guid> rootTaskIds, IEnumerable<Guid> rootTaskGroupIds, IEnumerable<Guid> kindIds)
		{
			List<TaskTreeInfo> result = new List<TaskTreeInfo>();

			// Each sequence is enumerated twice (Any, then the join), so it is materialized once
			// unless it already is a list.
			var taskIds = rootTaskIds as IList<Guid> ?? rootTaskIds.ToList();
			var groupIds = rootTaskGroupIds as IList<Guid> ?? rootTaskGroupIds.ToList();

			// With no root tasks and no groups, the server is not called and an empty list is
			// returned.
			if (!taskIds.Any() && !groupIds.Any())
			{
				return result;
			}

			var method = this.Session.ExtensionManager.GetExtensionMethod(ExtensionName, GetTaskTreeWithKindsFilterMethod);

			method.Parameters.AddNew("taskIds", ParameterValueType.String, this.PrepareGuidsParameter(taskIds));
			method.Parameters.AddNew("taskGroupIds", ParameterValueType.String, this.PrepareGuidsParameter(groupIds));
			// A null or empty kind list becomes an empty string; otherwise two kind IDs become
			// "id1;id2".
			method.Parameters.AddNew(
				"taskKindIds",
				ParameterValueType.String,
				kindIds == null || kindIds.Count() == 0 ? string.Empty : this.PrepareGuidsParameter(kindIds));

			// The as-cast yields null for a non-string result, and that leaves the list empty, as
			// an empty string does.
			string xml = method.Execute() as string;
			if (!string.IsNullOrEmpty(xml))
			{
				// TasksTreeInfo loads the whole XML, and its root task trees are copied into the
				// result.
				using (XmlReader reader = XmlReader.Create(new StringReader(xml)))
				{
					var rootInfo = new TasksTreeInfo();
					rootInfo.Load(reader);
					result.AddRange(rootInfo.RootTasksTreeInfos);
				}
			}

			return result;
		}

		/// <summary>
		/// The range search runs only when both dates are set. If either date is missing, both are
		/// ignored and all messages for the card are requested. The card ID is sent as resourceId
		/// in both cases.
		/// </summary>
		public InfoRowCollection LogFindMessages(Guid cardId, DateTime? dateFrom, DateTime? dateTo)
		{
			if (dateFrom.HasValue && dateTo.HasValue)
			{
				ExtensionMethod method = Session.ExtensionManager.GetExtensionMethod(ExtensionName, "LogFindMessages");

				method.Parameters.AddNew("resourceId", ParameterValueType.Guid, cardId);
				method.Parameters.AddNew("dateFrom", ParameterValueType.DateTime, dateFrom.Value);
				method.Parameters.AddNew("dateTo", ParameterValueType.DateTime, dateTo.Value);

				return method.ExecuteReader();
			}

			ExtensionMethod method1 = Session.ExtensionManager.GetExtensionMethod(ExtensionName, "LogGetMessages");
			method1.Parameters.AddNew("resourceId", ParameterValueType.Guid, cardId);
			return method1.ExecuteReader();
		}



		/// <summary>
		/// Failures of execution become an empty string, as in GetExecutedRolesData.
		/// </summary>
		public string GetAccessInfo(Guid cardId, Guid kindId, Guid stateId)
		{
			ExtensionMethod method = Session.ExtensionManager.GetExtensionMethod(ExtensionName, GetAccessInfoMethod);
			method.Parameters.AddNew(CardId, ParameterValueType.Guid, cardId);
			method.Parameters.AddNew(KindId, ParameterValueType.Guid, kindId);
			method.Parameters.AddNew(StateId, ParameterValueType.Guid, stateId);

			try
			{
				return method.Execute().ToString();
			}
			catch
			{
				return string.Empty;
			}

		}


		/// <summary>
		/// Same as GetAccessInfo plus an employee; execution failures become an empty string.
		/// </summary>
		public string GetOperationsAccessInfo(Guid cardId, Guid kindId, Guid stateId, Guid employeeId)
		{

			ExtensionMethod method = Session.ExtensionManager.GetExtensionMethod(ExtensionName, GetOperationsAccessInfoMethod);
			method.Parameters.AddNew(CardId, ParameterValueType.Guid, cardId);
			method.Parameters.AddNew(KindId, ParameterValueType.Guid, kindId);
			method.Parameters.AddNew(StateId, ParameterValueType.Guid, stateId);
			method.Parameters.AddNew(EmployeeId, ParameterValueType.Guid, employeeId);

			try
			{
				return method.Execute().ToString();
			}
			catch
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// There is no catch here, so a server failure reaches the caller.
		/// </summary>
		public void ResetRolesCache(Guid cardId)
		{
			ExtensionMethod method = Session.ExtensionManager.GetExtensionMethod(ExtensionName, ResetRolesCacheMethod);
			method.Parameters.AddNew(CardId, ParameterValueType.Guid, cardId);

			method.Execute();
		}

		/// <summary>
		/// "a;;b" yields two GUIDs, because empty parts are dropped and blank ones skipped. Any
		/// failure, a malformed GUID included, is written to trace, and the GUIDs parsed before it
		/// are still returned.
		/// </summary>
		public IEnumerable<Guid> ResolveSearchWord(Guid searchWordId, Guid employeeId)
		{
			var foundedValues = new List<Guid>();
			ExtensionMethod method = Session.ExtensionManager.GetExtensionMethod(ExtensionName, MethodNames.ResolveSearchWordEx);
			method.Parameters.AddNew(MethodParameters.SearchWordId, ParameterValueType.Guid, searchWordId);
			method.Parameters.AddNew(MethodParameters.EmployeeId, ParameterValueType.Guid, employeeId);
			try
			{
				string valuesString = method.Execute().ToString();
				if (!string.IsNullOrEmpty(valuesString))
				{
					foreach (string ids in valuesString.Split(new[] { IdSeparator }, StringSplitOptions.RemoveEmptyEntries))
					{
						if (!string.IsNullOrWhiteSpace(ids))
						{
							var value = new Guid(ids);
							foundedValues.Add(value);
						}
					}
				}
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.WriteLine(ex.ToString());
			}
			return foundedValues;
		}

		/// <summary>
		/// Sends the items as one XML string; failures propagate.
		/// </summary>
		public void LogWriteMessages(LogItems items)
		{
			ExtensionMethod method = Session.ExtensionManager.GetExtensionMethod(ExtensionName, LogAddMessages);
			method.Parameters.AddNew("serializedLogItems", ParameterValueType.String, SerializeLogItems(items));
			method.Execute();
		}

		/// <summary>
		/// Same as the single-argument overload, but calls the Ex method and also passes the two
		/// given strings.
		/// </summary>
		public void LogWriteMessages(LogItems items, string userComputer, string computerAddress)
		{
			ExtensionMethod method = Session.ExtensionManager.GetExtensionMethod(ExtensionName, LogAddMessagesEx);
			method.Parameters.AddNew("serializedLogItems", ParameterValueType.String, SerializeLogItems(items));
			method.Parameters.AddNew("userComputer", ParameterValueType.String, userComputer);
			method.Parameters.AddNew("computerAddress", ParameterValueType.String, computerAddress);
			method.Execute();
		}

		private static XmlSerializer logItemsSerializer;

		private static XmlSerializer LogItemsSerializer
		{
			get
			{
				if (logItemsSerializer == null)
				{
					logItemsSerializer = new XmlSerializer(typeof(LogItems));
				}
				return logItemsSerializer;
			}
		}

		/// <summary>
		/// Disposing the writer flushes it into the builder, so the builder is read only after the
		/// using block.
		/// </summary>
		private static string SerializeLogItems(LogItems items)
		{
			var result = new StringBuilder();
			using (XmlWriter writer = XmlWriter.Create(result))
			{
				LogItemsSerializer.Serialize(writer, items);
			}
			return result.ToString();
		}


		/// <summary>
		/// The criteria are serialized before the try, so serialization errors propagate. Execution
		/// and parsing errors are written to trace, and the GUIDs parsed so far are returned.
		/// </summary>
		public IEnumerable<Guid> FindCardsByUniqueAttributes(Guid cardKindId, SearchParametersInfo searchParametersInfo)
		{
			var foundedValues = new List<Guid>();
			var sb = new StringBuilder();

			using (XmlWriter xmlWriter = XmlWriter.Create(sb))
			{
				SearchParametersInfoSerializer.Serialize(xmlWriter, searchParametersInfo);
			}

			string xmlParams = sb.ToString();

			ExtensionMethod method = Session.ExtensionManager.GetExtensionMethod(ExtensionName, MethodNames.FindCardsByUniqueAttributes);
			method.Parameters.AddNew(MethodParameters.CardKindId, ParameterValueType.Guid, cardKindId);
			method.Parameters.AddNew(MethodParameters.SearchParametersInfo, ParameterValueType.String, xmlParams);

			try
			{
				string valuesString = method.Execute().ToString();
				if (!string.IsNullOrWhiteSpace(valuesString))
				{
					foreach (string ids in valuesString.Split(new[] { IdSeparator }, StringSplitOptions.RemoveEmptyEntries))
					{
						var value = new Guid(ids);
						foundedValues.Add(value);
					}
				}
			}
			catch (Exception ex)
			{

				System.Diagnostics.Trace.WriteLine(ex.ToString());
			}
			return foundedValues;
		}

		#endregion

		/// <summary>
		/// Joins the IDs with semicolons in enumeration order: two IDs give "id1;id2", and none
		/// gives an empty string.
		/// </summary>
		private string PrepareGuidsParameter(IEnumerable<Guid> rootTaskIds)
		{
			return String.Join(
				";", rootTaskIds.Select(item => item.ToString()));
		}
	}
}
