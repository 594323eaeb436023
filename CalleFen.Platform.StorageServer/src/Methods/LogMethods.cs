/*
 * Writes audit entries for resource, group, security and application events through stored
 * procedures, and reads back log messages and the log and clear-log settings. Each write method
 * first asks IsLoggedEvent whether the session's log strategy and the base's list of disabled
 * operations allow the operation. It then fills in the session's identity parameters and runs its
 * write procedure under the LogSqlProcessing counter, nested inside an outer LogProcessing
 * counter. Event data is LogEventData XML. When a caller gives none, GetLogEventData derives it
 * from a folder path, card topic, file name or session login time. CreateEventDataSingleEntry
 * wraps raw text into a one-entry document.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Security.AccessControl;
using System.Text;
using System.Xml;
using CalleFen.Platform.Data;
using CalleFen.Platform.Data.Metadata.CardModel;
using CalleFen.Platform.Data.Metadata.SearchModel;
using CalleFen.Platform.StorageServer.Database;
using CalleFen.Platform.StorageServer.Helpers;
using CalleFen.Platform.StorageServer.Search;
using CalleFen.Platform.StorageServer.GroupOperations;

namespace CalleFen.Platform.StorageServer.Methods
{
	internal static class LogMethods
	{
		/// <summary>
		/// Compared with Session.ClientVersion. For sessions reporting a lower version, both
		/// SetLogStrategy and GetLogStrategy pass ClearLogStrategy through FixClearLogStrategy.
		/// </summary>
		private const int FixedClearLogVersion = 1570;

		/// <summary>
		/// Writes one event for a single resource. Startup events pass the filter unconditionally,
		/// and row events may be filtered per section. When eventData is null or empty it is
		/// derived from the operation, and the result may itself be null. Text that LogEventData
		/// cannot load is wrapped as a single InnerData entry before it is stored.
		/// </summary>
		public static void LogMessage(EventTypeEnum eventType, Guid operationId, int code,
			Guid typeID, Guid resourceID, Guid parentID, Guid newResourceID, string resourceName, string eventData)
		{
			using var traceLog = SessionRequest.Current.StartCounter(SessionRequest.Counters.LogProcessing);

			if (!IsLoggedEvent(operationId, eventType, typeID))
			{
				return;
			}

			if (string.IsNullOrEmpty(eventData))
			{
				eventData = GetLogEventData(operationId, resourceID, newResourceID, parentID, typeID);
			}
			else
			{
				// Loading only checks that the text parses. The parsed object is discarded, and
				// the caller's string is stored unchanged when it loads.
				try
				{
					LogEventData logEventData = new LogEventData();
					using (XmlReader reader = XmlReader.Create(new StringReader(eventData)))
						logEventData.Load(reader);
				}
				catch
				{
					// The bare catch turns any load failure into a document with one entry named
					// InnerData that holds the original text. Plain text such as "timeout" is one
					// such case.
					eventData = CreateEventDataSingleEntry("InnerData", eventData);
				}
			}

			SessionRequest sessionRequest = SessionRequest.Current;
			using (var cmd = sessionRequest.Connection.PrepareProcedure("dvsys_log_write_message"))
			{
				cmd.SetParameter("EmployeeID", sessionRequest.Session.EmployeeID);
				cmd.SetParameter("UserID", sessionRequest.Session.UserID);
				cmd.SetParameter("ComputerName", sessionRequest.Session.UserComputer);
				cmd.SetParameter("ComputerAddress", sessionRequest.Session.ComputerAddress);
				cmd.SetParameter("Type", (int)eventType);
				cmd.SetParameter("OperationID", operationId);
				cmd.SetParameter("Code", code);
				cmd.SetParameter("ResourceName", resourceName);
				cmd.SetParameter("Data", eventData);

				// Guid.Empty means "absent" for the four optional ids. Such an id is left unset on
				// the command instead of being sent.
				if (typeID != Guid.Empty)
				{
					cmd.SetParameter("TypeID", typeID);
				}

				if (resourceID != Guid.Empty)
				{
					cmd.SetParameter("ResourceID", resourceID);
				}

				if (parentID != Guid.Empty)
				{
					cmd.SetParameter("ParentID", parentID);
				}

				if (newResourceID != Guid.Empty)
				{
					cmd.SetParameter("NewResourceID", newResourceID);
				}

				// This inner counter times only the database call, separately from the surrounding
				// LogProcessing time held by traceLog.
				using (SessionRequest.Current.StartCounter(SessionRequest.Counters.LogSqlProcessing))
				{
					cmd.ExecuteNonQuery();
				}
			}
		}

		/// <summary>
		/// Group overload for many resources, given as pairs of GUIDs. Guid.Empty is passed as the
		/// type, so the per-section LogOptional rule in IsLoggedEvent never applies here. An empty
		/// list returns before any database work.
		/// </summary>
		public static void LogMessage(EventTypeEnum eventType, Guid operationId, int code,
			IList<KeyValuePair<Guid, Guid>> resourceIDs, string resourceName = null, string eventData = null)
		{
			using var traceLog = SessionRequest.Current.StartCounter(SessionRequest.Counters.LogProcessing);

			if (!IsLoggedEvent(operationId, eventType, Guid.Empty))
			{
				return;
			}

			if (resourceIDs.Count == 0)
			{
				return;
			}

			SessionRequest sessionRequest = SessionRequest.Current;
			// The ids go to LogHelper.PrepareLogInput and are not set on the command below. This
			// call therefore has to come before the group procedure runs.
			LogHelper.PrepareLogInput(sessionRequest, resourceIDs);

			using (var cmd = sessionRequest.Connection.PrepareProcedure("dvsys_log_write_message_group"))
			{
				cmd.SetParameter("EmployeeID", sessionRequest.Session.EmployeeID);
				cmd.SetParameter("UserID", sessionRequest.Session.UserID);
				cmd.SetParameter("ComputerName", sessionRequest.Session.UserComputer);
				cmd.SetParameter("ComputerAddress", sessionRequest.Session.ComputerAddress);
				cmd.SetParameter("Type", (int)eventType);
				cmd.SetParameter("OperationID", operationId);
				cmd.SetParameter("Code", code);

				using (SessionRequest.Current.StartCounter(SessionRequest.Counters.LogSqlProcessing))
				{
					cmd.ExecuteNonQuery();
				}
			}
		}

		/// <summary>
		/// Same flow as the pair-list overload, but the resources come as a dictionary of
		/// IGroupItem values keyed by GUID, which is forwarded to PrepareLogInput&lt;T&gt;. Zero
		/// items writes nothing.
		/// </summary>
		public static void LogMessage<T>(EventTypeEnum eventType, Guid operationId, int code,
			IDictionary<Guid, T> items)
			where T : IGroupItem
		{
			using var traceLog = SessionRequest.Current.StartCounter(SessionRequest.Counters.LogProcessing);

			if (!IsLoggedEvent(operationId, eventType, Guid.Empty))
			{
				return;
			}

			if (items.Count == 0)
			{
				return;
			}

			SessionRequest sessionRequest = SessionRequest.Current;
			LogHelper.PrepareLogInput<T>(sessionRequest, items);

			using (var cmd = sessionRequest.Connection.PrepareProcedure("dvsys_log_write_message_group"))
			{
				cmd.SetParameter("EmployeeID", sessionRequest.Session.EmployeeID);
				cmd.SetParameter("UserID", sessionRequest.Session.UserID);
				cmd.SetParameter("ComputerName", sessionRequest.Session.UserComputer);
				cmd.SetParameter("ComputerAddress", sessionRequest.Session.ComputerAddress);
				cmd.SetParameter("Type", (int)eventType);
				cmd.SetParameter("OperationID", operationId);
				cmd.SetParameter("Code", code);

				using (SessionRequest.Current.StartCounter(SessionRequest.Counters.LogSqlProcessing))
				{
					cmd.ExecuteNonQuery();
				}
			}
		}

		/// <summary>
		/// Writes a security audit entry on the connection returned by GetAuditConnection.
		/// Filtering uses only the operation id, so there is no Startup bypass and no section rule.
		/// The AuditFlags value is stored as an integer Status. When eventData is empty, it is
		/// derived only for SessionTerminate.
		/// </summary>
		public static void LogSecurityMessage(Guid operationId, int objectType, Guid objectId,
			Guid locationId, Guid propertyId, AuditFlags flags, int desiredAccess, string eventData)
		{
			using var traceLog = SessionRequest.Current.StartCounter(SessionRequest.Counters.LogProcessing);

			if (!IsLoggedEvent(operationId))
			{
				return;
			}

			if (string.IsNullOrEmpty(eventData))
			{
				eventData = GetLogEventData(operationId, objectId);
			}

			// Both variables are declared outside the try so the finally block can see them. If
			// GetAuditConnection throws, connection stays null and nothing is disposed.
			bool isTemp = false;
			DatabaseConnection connection = null;
			try
			{
				connection = SessionRequest.Current.GetAuditConnection(out isTemp);

				using (var cmd = connection.PrepareProcedure("dvsys_log_security_write_message"))
				{
					cmd.SetParameter("EmployeeID", SessionRequest.Current.Session.EmployeeID);
					cmd.SetParameter("UserID", SessionRequest.Current.Session.UserID);
					cmd.SetParameter("ComputerName", SessionRequest.Current.Session.UserComputer);
					cmd.SetParameter("ComputerAddress", SessionRequest.Current.Session.ComputerAddress);
					cmd.SetParameter("OperationID", operationId);
					cmd.SetParameter("Status", (int)flags);
					cmd.SetParameter("ObjectType", objectType);
					cmd.SetParameter("ObjectID", objectId);
					cmd.SetParameter("DesiredAccess", desiredAccess);

					if (locationId != Guid.Empty)
					{
						cmd.SetParameter("LocationID", locationId);
					}

					if (propertyId != Guid.Empty)
					{
						cmd.SetParameter("PropertyID", propertyId);
					}

					cmd.SetParameter("Data", eventData);

					using (SessionRequest.Current.StartCounter(SessionRequest.Counters.LogSqlProcessing))
					{
						cmd.ExecuteNonQuery();
					}
				}
			}
			finally
			{
				// A connection is disposed only when GetAuditConnection flagged it as temporary.
				// Otherwise it is left open for whoever else uses it.
				if (isTemp && connection != null)
				{
					connection.Dispose();
				}
			}
		}

		/// <summary>
		/// Application-log variant with the same parameters as the single-resource LogMessage. Here
		/// eventData is stored exactly as passed, with no derivation or XML check. The filter
		/// ignores event type and section, so a Startup event is dropped when logging is disabled.
		/// </summary>
		public static void LogApplicationMessage(EventTypeEnum eventType, Guid operationId, int code,
			Guid typeID, Guid resourceID, Guid parentID, Guid newResourceID, string resourceName, string eventData)
		{
			using var traceLog = SessionRequest.Current.StartCounter(SessionRequest.Counters.LogProcessing);

			if (!IsLoggedEvent(operationId))
			{
				return;
			}

			using var cmd = SessionRequest.Current.Connection.PrepareProcedure("dvsys_log_application_write_message");
			cmd.SetParameter("EmployeeID", SessionRequest.Current.Session.EmployeeID);
			cmd.SetParameter("UserID", SessionRequest.Current.Session.UserID);
			cmd.SetParameter("ComputerName", SessionRequest.Current.Session.UserComputer);
			cmd.SetParameter("ComputerAddress", SessionRequest.Current.Session.ComputerAddress);
			cmd.SetParameter("Type", (int)eventType);
			cmd.SetParameter("OperationID", operationId);
			cmd.SetParameter("Code", code);
			cmd.SetParameter("ResourceName", resourceName);
			cmd.SetParameter("Data", eventData);

			if (typeID != Guid.Empty)
			{
				cmd.SetParameter("TypeID", typeID);
			}

			if (resourceID != Guid.Empty)
			{
				cmd.SetParameter("ResourceID", resourceID);
			}

			if (parentID != Guid.Empty)
			{
				cmd.SetParameter("ParentID", parentID);
			}

			if (newResourceID != Guid.Empty)
			{
				cmd.SetParameter("NewResourceID", newResourceID);
			}

			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.LogSqlProcessing))
			{
				cmd.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Returns the details of one application log message as XML from the details procedure.
		/// Only admins or power users may call it; anyone else gets an IsNotAdmin exception.
		/// </summary>
		public static string GetLogMessage(int messageId)
		{
			using var traceLog = SessionRequest.Current.StartCounter(SessionRequest.Counters.LogProcessing);

			SessionRequest sessionRequest = SessionRequest.Current;
			if (!sessionRequest.Session.User.IsAdmin && !sessionRequest.Session.User.IsPowerUser)
			{
				throw ExceptionHelper.CreateException(ErrorCodeEnum.IsNotAdmin);
			}

			using (var cmd = sessionRequest.Connection.PrepareProcedure("dvsys_log_application_get_message_details"))
			{
				cmd.SetParameter("ID", messageId);
				using (SessionRequest.Current.StartCounter(SessionRequest.Counters.LogSqlProcessing))
				{
					return cmd.ExecuteXml(true);
				}
			}
		}


		/// <summary>
		/// Runs a log search for admins or power users over the table named in the request, with
		/// "Date" passed to ExecuteRows. If loading the query throws InvalidExpressionException, it
		/// is swallowed and the default table is kept. Any other exception propagates to the
		/// caller.
		/// </summary>
		public static CursorInfo FindLogMessages(string logRequest)
		{
			using var traceLog = SessionRequest.Current.StartCounter(SessionRequest.Counters.LogProcessing);

			SessionRequest sessionRequest = SessionRequest.Current;
			if (!sessionRequest.Session.User.IsAdmin && !sessionRequest.Session.User.IsPowerUser)
			{
				throw ExceptionHelper.CreateException(ErrorCodeEnum.IsNotAdmin);
			}

			SearchRowsRequest searchRequest =
				new SearchRowsRequest(logRequest);

			//Извлекаем название таблицы из запроса
			string tableLogName = "dvsys_log";
			try
			{
				SectionQuery query = new SectionQuery();
				using (StringReader requestReader = new StringReader(logRequest))
				{
					using (XmlReader xmlReader = XmlReader.Create(requestReader))
					{
						// The table is named by the TableName attribute of the request's root element.
						xmlReader.MoveToContent();
						string tableName = xmlReader.GetAttribute("TableName");
						query.Load(xmlReader);
						if (!string.IsNullOrEmpty(tableName))
						{
							tableLogName = tableName;
						}
					}
				}
			}
			catch (InvalidExpressionException)
			{
			}

			// For example, a root element carrying TableName="X" searches table X. A missing or
			// empty attribute leaves dvsys_log.
			return searchRequest.ExecuteRows(tableLogName, "Date");
		}

		/// <summary>
		/// Admin-only. Saves the log and clear-log settings through dvsys_global_set_info.
		/// Afterwards it copies only logStrategy onto sessionRequest.Base.
		/// </summary>
		public static void SetLogStrategy(
			LogStrategyEnum logStrategy,
			ClearLogStrategyEnum clearLogStrategy, int clearLogCutCount, int clearLogCutDays)
		{
			using var traceLog = SessionRequest.Current.StartCounter(SessionRequest.Counters.LogProcessing);

			SessionRequest sessionRequest = SessionRequest.Current;
			if (!sessionRequest.Session.User.IsAdmin)
			{
				throw ExceptionHelper.CreateException(ErrorCodeEnum.IsNotAdmin);
			}

			// For older clients, ArchiveExceeded and DeleteExceeded are swapped before saving.
			// GetLogStrategy applies the same swap when reading, so such a client reads back the
			// value it wrote.
			if (sessionRequest.Session.ClientVersion < FixedClearLogVersion)
			{
				clearLogStrategy = FixClearLogStrategy(clearLogStrategy);
			}

			using (var cmd = sessionRequest.Connection.PrepareProcedure("dvsys_global_set_info"))
			{
				cmd.SetParameter("LogStrategy", (int)logStrategy);
				cmd.SetParameter("ClearLogStrategy", (int)clearLogStrategy);
				cmd.SetParameter("ClearLogCutCount", clearLogCutCount);
				cmd.SetParameter("ClearLogCutDays", clearLogCutDays);

				using (SessionRequest.Current.StartCounter(SessionRequest.Counters.LogSqlProcessing))
				{
					cmd.ExecuteNonQuery();
				}
			}

			// This runs only after the procedure succeeds. If ExecuteNonQuery throws,
			// Base.LogStrategy keeps its previous value.
			sessionRequest.Base.LogStrategy = logStrategy;
		}

		/// <summary>
		/// Admin-only reader of the settings row. clearLogMaxCount is always returned as 0.
		/// </summary>
		public static void GetLogStrategy(out LogStrategyEnum logStrategy,
			out ClearLogStrategyEnum clearLogStrategy, out int clearLogMaxCount, out int clearLogCutCount, out int clearLogCutDays)
		{
			using var traceLog = SessionRequest.Current.StartCounter(SessionRequest.Counters.LogProcessing);

			// It is assigned before the admin check, so every out parameter has a value on any
			// normal return.
			clearLogMaxCount = 0;
			SessionRequest sessionRequest = SessionRequest.Current;
			if (!sessionRequest.Session.User.IsAdmin)
			{
				throw ExceptionHelper.CreateException(ErrorCodeEnum.IsNotAdmin);
			}

			using (var cmd = sessionRequest.Connection.PrepareProcedure("dvsys_global_get_info"))
			{
				using (SessionRequest.Current.StartCounter(SessionRequest.Counters.LogSqlProcessing))
				{
					var rdr = cmd.ExecuteReader();
					// Only the first row is read. With no row, logging is reported as disabled and
					// the other values as zero or the enum default.
					if (rdr.Read())
					{
						logStrategy = (LogStrategyEnum)rdr.GetInt32("LogStrategy");
						clearLogStrategy = (ClearLogStrategyEnum)rdr.GetInt32("ClearLogStrategy");
						clearLogCutCount = rdr.GetInt32("ClearLogCutCount");
						clearLogCutDays = rdr.GetInt32("ClearLogCutDays");
					}
					else
					{
						logStrategy = LogStrategyEnum.LogDisabled;
						clearLogStrategy = default(ClearLogStrategyEnum);
						clearLogCutCount = 0;
						clearLogCutDays = 0;
					}
				}
			}

			if (sessionRequest.Session.ClientVersion < FixedClearLogVersion)
			{
				clearLogStrategy = FixClearLogStrategy(clearLogStrategy);
			}
		}

		/// <summary>
		/// Maps each of the six listed kinds of secured object to its rights-changed operation in
		/// the Security group. Any other value throws NotSupportedException.
		/// </summary>
		public static Guid GetLogOperationId(SecureObjectEnum objectType)
		{
			switch (objectType)
			{
				case SecureObjectEnum.Card:
					return WellKnownLogOperations.System.Security.CardRightsChanged.Id;

				case SecureObjectEnum.CardType:
					return WellKnownLogOperations.System.Security.TypeRightsChanged.Id;

				case SecureObjectEnum.File:
					return WellKnownLogOperations.System.Security.FileRightsChanged.Id;

				case SecureObjectEnum.Object:
					return WellKnownLogOperations.System.Security.ObjectRightsChanged.Id;

				case SecureObjectEnum.Report:
					return WellKnownLogOperations.System.Security.ReportRightsChanged.Id;

				case SecureObjectEnum.Row:
					return WellKnownLogOperations.System.Security.RowRightsChanged.Id;

			}
			throw new NotSupportedException("objectType");
		}

		/// <summary>
		/// Maps each event operation to its operation id. None and any unlisted value fall back to
		/// Unspecified instead of throwing. Card, file and row rights changes come from the Cards,
		/// Files and Rows groups here, while the SecureObjectEnum overload takes them from the
		/// Security group.
		/// </summary>
		public static Guid GetLogOperationId(EventOperationEnum enumValue)
		{
			switch (enumValue)
			{
				case EventOperationEnum.AddRow:
					return WellKnownLogOperations.System.Rows.AddRow.Id;
				case EventOperationEnum.AddToTopicChain:
					return WellKnownLogOperations.System.Cards.AddToTopicChain.Id;
				case EventOperationEnum.ArchiveCard:
					return WellKnownLogOperations.System.Cards.ArchiveCard.Id;
				case EventOperationEnum.ArchiveFile:
					return WellKnownLogOperations.System.Files.ArchiveFile.Id;
				case EventOperationEnum.BringFileOnLine:
					return WellKnownLogOperations.System.Files.BringFileOnLine.Id;
				case EventOperationEnum.CardRightsChanged:
					return WellKnownLogOperations.System.Cards.CardRightsChanged.Id;
				case EventOperationEnum.CloseFile:
					return WellKnownLogOperations.System.Files.CloseFile.Id;
				case EventOperationEnum.CopyCard:
					return WellKnownLogOperations.System.Cards.CopyCard.Id;
				case EventOperationEnum.CopyFile:
					return WellKnownLogOperations.System.Files.CopyFile.Id;
				case EventOperationEnum.CopyRow:
					return WellKnownLogOperations.System.Rows.CopyRow.Id;
				case EventOperationEnum.CopyShortcut:
					return WellKnownLogOperations.System.Shortcuts.CopyShortcut.Id;
				case EventOperationEnum.CreateCard:
					return WellKnownLogOperations.System.Cards.CreateCard.Id;
				case EventOperationEnum.CreateFile:
					return WellKnownLogOperations.System.Files.CreateFile.Id;
				case EventOperationEnum.CreateShortcut:
					return WellKnownLogOperations.System.Shortcuts.CreateShortcut.Id;
				case EventOperationEnum.DearchiveCard:
					return WellKnownLogOperations.System.Cards.DearchiveCard.Id;
				case EventOperationEnum.DearchiveFile:
					return WellKnownLogOperations.System.Files.DearchiveFile.Id;
				case EventOperationEnum.DeleteCard:
					return WellKnownLogOperations.System.Cards.DeleteCard.Id;
				case EventOperationEnum.DeleteFile:
					return WellKnownLogOperations.System.Files.DeleteFile.Id;
				case EventOperationEnum.DeleteRow:
					return WellKnownLogOperations.System.Rows.DeleteRow.Id;
				case EventOperationEnum.DeleteShortcut:
					return WellKnownLogOperations.System.Shortcuts.DeleteShortcut.Id;
				case EventOperationEnum.ExportCard:
					return WellKnownLogOperations.System.Cards.ExportCard.Id;
				case EventOperationEnum.FileRightsChanged:
					return WellKnownLogOperations.System.Files.FileRightsChanged.Id;
				case EventOperationEnum.Login:
					return WellKnownLogOperations.Security.Logon.Id;
				case EventOperationEnum.Logout:
					return WellKnownLogOperations.Security.Logout.Id;
				case EventOperationEnum.MarkCardAsDeleted:
					return WellKnownLogOperations.System.Cards.MarkCardAsDeleted.Id;
				case EventOperationEnum.MarkCardAsRead:
					return WellKnownLogOperations.System.Cards.MarkCardAsRead.Id;
				case EventOperationEnum.MoveRow:
					return WellKnownLogOperations.System.Rows.MoveRow.Id;
				case EventOperationEnum.MoveShortcut:
					return WellKnownLogOperations.System.Shortcuts.MoveShortcut.Id;
				case EventOperationEnum.NumeratorAllocateNumber:
					return WellKnownLogOperations.System.Numerators.NumeratorAllocateNumber.Id;
				case EventOperationEnum.NumeratorAllocateNumbers:
					return WellKnownLogOperations.System.Numerators.NumeratorAllocateNumbers.Id;
				case EventOperationEnum.NumeratorChangeLeftBound:
					return WellKnownLogOperations.System.Numerators.NumeratorChangeLeftBound.Id;
				case EventOperationEnum.NumeratorChangeRightBound:
					return WellKnownLogOperations.System.Numerators.NumeratorChangeRightBound.Id;
				case EventOperationEnum.NumeratorReleaseNumber:
					return WellKnownLogOperations.System.Numerators.NumeratorReleaseNumber.Id;
				case EventOperationEnum.NumeratorReleaseNumbers:
					return WellKnownLogOperations.System.Numerators.NumeratorReleaseNumbers.Id;
				case EventOperationEnum.ObjectRightsChanged:
					return WellKnownLogOperations.System.Security.ObjectRightsChanged.Id;
				case EventOperationEnum.OpenCard:
					return WellKnownLogOperations.System.Cards.OpenCard.Id;
				case EventOperationEnum.OpenFile:
					return WellKnownLogOperations.System.Files.OpenFile.Id;
				case EventOperationEnum.ReplaceFile:
					return WellKnownLogOperations.System.Files.ReplaceFile.Id;
				case EventOperationEnum.ReportRightsChanged:
					return WellKnownLogOperations.System.Security.ReportRightsChanged.Id;
				case EventOperationEnum.RowRightsChanged:
					return WellKnownLogOperations.System.Rows.RowRightsChanged.Id;
				case EventOperationEnum.SessionTerminate:
					return WellKnownLogOperations.Security.SessionTerminate.Id;
				case EventOperationEnum.TakeFileOffLine:
					return WellKnownLogOperations.System.Files.TakeFileOffLine.Id;
				case EventOperationEnum.TypeRightsChanged:
					return WellKnownLogOperations.System.Security.TypeRightsChanged.Id;
				case EventOperationEnum.UpdateRow:
					return WellKnownLogOperations.System.Rows.UpdateRow.Id;
				case EventOperationEnum.WriteFile:
					return WellKnownLogOperations.System.Files.WriteFile.Id;
				case EventOperationEnum.None:
				default:
					return WellKnownLogOperations.System.Unspecified.Id;
			}
		}

		/// <summary>
		/// Normalizes caller-supplied event data. Null or empty input is returned as is. Only text
		/// that starts with "&lt;" after trimming and whose load throws InvalidOperationException
		/// is rewrapped, as a single Unknown entry; everything else comes back as passed.
		/// </summary>
		public static string ConvertEventData(string eventData)
		{
			if (!string.IsNullOrEmpty(eventData))
			{
				bool xml = true;
				if (eventData.Trim().StartsWith("<"))
				{
					LogEventData logEventData = new LogEventData();
					try
					{
						using (XmlReader reader =
							XmlReader.Create(new StringReader(eventData)))
							logEventData.Load(reader);
					}
					catch (InvalidOperationException)
					{
						xml = false;
					}
				}

				if (!xml)
				{
					eventData = CreateEventDataSingleEntry("Unknown", eventData);
				}
			}
			return eventData;
		}

		/// <summary>
		/// Startup returns true before any strategy check, so it is logged even when the strategy
		/// is LogDisabled. Every other event needs the base rule in the single-argument overload
		/// first.
		/// </summary>
		private static bool IsLoggedEvent(Guid operationId, EventTypeEnum eventType, Guid typeID)
		{
			SessionRequest sessionRequest = SessionRequest.Current;

			if (eventType == EventTypeEnum.Startup)
			{
				return true;
			}

			bool isLogged = IsLoggedEvent(operationId);

			// Under LogWhereTypeEnable, row events with a known section type are decided by that
			// section's LogOptional flag alone. The per-operation result is not consulted for
			// them.
			if (isLogged && sessionRequest.Session.LogStrategy == LogStrategyEnum.LogWhereTypeEnable
				&& typeID != Guid.Empty
				&& (operationId == WellKnownLogOperations.System.Rows.UpdateRow.Id ||
					operationId == WellKnownLogOperations.System.Rows.AddRow.Id ||
					operationId == WellKnownLogOperations.System.Rows.DeleteRow.Id ||
					operationId == WellKnownLogOperations.System.Rows.MoveRow.Id ||
					operationId == WellKnownLogOperations.System.Rows.CopyRow.Id))
			{
				// Example: with LogWhereTypeEnable, an enabled UpdateRow on a section without
				// LogOptional returns false, while the same row event with Guid.Empty as the type
				// returns true.
				CardSection section = sessionRequest.Base.CardDefs.GetSection(typeID);
				return (section.SectionFlags & SectionFlags.LogOptional) != 0;
			}

			return isLogged;
		}

		/// <summary>
		/// False when the session's strategy is LogDisabled. Otherwise the result is true unless
		/// the base reports the operation as disabled.
		/// </summary>
		private static bool IsLoggedEvent(Guid operationId)
		{
			SessionRequest sessionRequest = SessionRequest.Current;
			if (sessionRequest.Session.LogStrategy == LogStrategyEnum.LogDisabled)
			{
				return false;
			}

			return !sessionRequest.Base.IsLogOperationDisabled(operationId);
		}

		/// <summary>
		/// Swaps ArchiveExceeded and DeleteExceeded and passes every other value through. Applying
		/// it twice gives back the original, which keeps save and read symmetric.
		/// </summary>
		private static ClearLogStrategyEnum FixClearLogStrategy(ClearLogStrategyEnum clearLogStrategy)
		{
			switch (clearLogStrategy)
			{
				case ClearLogStrategyEnum.ArchiveExceeded:
					return ClearLogStrategyEnum.DeleteExceeded;
				case ClearLogStrategyEnum.DeleteExceeded:
					return ClearLogStrategyEnum.ArchiveExceeded;
				default:
					return clearLogStrategy;
			}
		}

		/// <summary>
		/// Builds default event data for a few operations. It returns null when no branch matches.
		/// When a branch's looked-up value is null or empty, it returns that value itself, so the
		/// result is null or an empty string rather than a document.
		/// </summary>
		private static string GetLogEventData(Guid operationId, Guid resourceId, Guid newResourceId, Guid parentId, Guid typeId)
		{
			// For DeleteCard, asks for the full folder path of resourceId with InputType 1 and
			// stores it as a Path entry. Only the first column of the first row is read.
			if (operationId == WellKnownLogOperations.System.Cards.DeleteCard.Id)
			{
				using var traceLog = SessionRequest.Current.StartCounter(SessionRequest.Counters.FolderProcessing);

				SessionRequest sessionRequest = SessionRequest.Current;
				using (var cmd = sessionRequest.Connection.PrepareProcedure("dvsys_folder_get_full_path"))
				{
					cmd.SetParameter("ID", resourceId);
					cmd.SetParameter("InputType", 1);

					using (SessionRequest.Current.StartCounter(SessionRequest.Counters.FolderSqlProcessing))
					{
						string path = null;
						var rdr = cmd.ExecuteReader();
						if (rdr.Read())
						{
							path = rdr.GetString(0);
						}

						return !string.IsNullOrEmpty(path) ? CreateEventDataSingleEntry("Path", path) : path;
					}
				}
			}

			// For AddToTopicChain, reads the Topic attribute from the root element of the card's
			// info XML.
			if (operationId == WellKnownLogOperations.System.Cards.AddToTopicChain.Id)
			{
				using (StringReader sourceReader = new StringReader(CardMethods.GetCardInfo(resourceId)))
				{
					using (XmlReader cardReader = XmlReader.Create(sourceReader))
					{
						cardReader.MoveToContent();
						string topic = cardReader.GetAttribute("Topic");
						return !string.IsNullOrEmpty(topic) ? CreateEventDataSingleEntry("Topic", topic) : topic;
					}
				}
			}

			// For ReplaceFile, the name comes from parentId's file info, not resourceId, and is
			// stored as DestFileName.
			if (operationId == WellKnownLogOperations.System.Files.ReplaceFile.Id)
			{
				using (StringReader fileReader = new StringReader(FileMethods.GetXmlInfo(parentId)))
				{
					using (XmlReader fileFragmentReader = XmlReader.Create(fileReader))
					{
						fileFragmentReader.MoveToContent();
						string fileName = fileFragmentReader.GetAttribute("Name");
						return !string.IsNullOrEmpty(fileName) ? CreateEventDataSingleEntry("DestFileName", fileName) : fileName;
					}
				}
			}

			// For add, delete, move or copy of rows in the folder card's Shortcuts section, looks
			// up a folder path with InputType 0. UpdateRow is not in this list and gets no derived
			// data.
			if (typeId == Constants.SystemSections.FolderCard.Shortcuts &&
				(operationId == WellKnownLogOperations.System.Rows.AddRow.Id ||
				operationId == WellKnownLogOperations.System.Rows.DeleteRow.Id ||
				operationId == WellKnownLogOperations.System.Rows.MoveRow.Id ||
				operationId == WellKnownLogOperations.System.Rows.CopyRow.Id))
			{
				using var traceLog = SessionRequest.Current.StartCounter(SessionRequest.Counters.FolderProcessing);

				SessionRequest sessionRequest = SessionRequest.Current;
				using (var cmd = sessionRequest.Connection.PrepareProcedure("dvsys_folder_get_full_path"))
				{
					cmd.SetParameter("ID",
						operationId == WellKnownLogOperations.System.Shortcuts.CopyShortcut.Id ?
						newResourceId : resourceId);
					cmd.SetParameter("InputType", 0);

					using (SessionRequest.Current.StartCounter(SessionRequest.Counters.FolderSqlProcessing))
					{
						string path = null;
						var rdr = cmd.ExecuteReader();
						if (rdr.Read())
						{
							path = rdr.GetString(0);
						}

						return !string.IsNullOrEmpty(path) ?
							CreateEventDataSingleEntry("Path", path) : path;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Only SessionTerminate gets derived security data: the LoginTime attribute from the root
		/// of the terminated session's info XML. Other operations return null.
		/// </summary>
		private static string GetLogEventData(Guid operationId, Guid objectId)
		{
			if (operationId == WellKnownLogOperations.Security.SessionTerminate.Id)
			{
				using (StringReader reader = new StringReader(SessionMethods.GetSessionInfo(objectId)))
				{
					using (XmlReader xmlReader = XmlReader.Create(reader))
					{
						xmlReader.MoveToContent();
						string loginTime = xmlReader.GetAttribute("LoginTime");
						return !string.IsNullOrEmpty(loginTime) ? CreateEventDataSingleEntry("LoginTime", loginTime) : loginTime;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Serializes a LogEventData holding one entry. For example, ("Path", "A\\B") gives a
		/// document with a single entry named Path whose value is A\\B.
		/// </summary>
		private static string CreateEventDataSingleEntry(string name, string data)
		{
			LogEventData logEventData = new LogEventData();

			LogEventDataEntry entry = new LogEventDataEntry();
			entry.Name = name;
			entry.Value = data;

			logEventData.AddDataEntry(entry);

			StringBuilder strBuilder = new StringBuilder();
			// The writer is disposed before the builder is read, so all of its output is flushed
			// into strBuilder first.
			using (XmlWriter xmlWriter = XmlWriter.Create(strBuilder))
			{
				logEventData.Save(xmlWriter);
			}

			return strBuilder.ToString();
		}
	}
}
