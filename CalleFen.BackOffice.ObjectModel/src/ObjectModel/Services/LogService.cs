/*
 * Records card-operation events in an application log. Each entry is either written at once
 * through the server extension proxy or held in an in-memory stack until the session context
 * accepts or rolls back. The public AddLogMessage overloads build a cache item and resolve its
 * operation id. A private router then uses CanLog and either the lifecycle operation or an
 * immediate flag to decide where the item goes, and every call raises the LogMessage event.
 * Context hooks flush or discard pending entries per card or all at once. Reading merges server
 * rows with matching cached items, and descriptions come from XML details (with a fallback to the
 * Old schema) formatted through resource managers registered per library Guid.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using CalleFen.BackOffice.ObjectModel.Services.Entities;
using CalleFen.BackOffice.Xml.Schemas;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectManager.Metadata;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Persistence;
using CalleFen.Platform.StorageServer;
using CalleFen.Workflow.ObjectModel;
using Old = CalleFen.BackOffice.Xml.Schemas.Old;

namespace CalleFen.BackOffice.ObjectModel.Services
{
	/// <summary>
	/// Implements ILogService and ILogServiceCustom with one set of members; Context and Session
	/// come from the SessionContextService base, and OnInitialized wires the transaction hooks the
	/// pending stack relies on.
	/// </summary>
	internal sealed class LogService : SessionContextService, ILogService, ILogServiceCustom
	{
		static class ClassEvents
		{
			/// <summary>
			/// Serves only as the key under which LogMessage handlers are stored in eventList; its
			/// identity, not its value, matters.
			/// </summary>
			public static object OnLogMessage = new object();
		}

		/// <summary>
		/// Handlers are combined in the EventHandlerList under one key, so adding the same delegate
		/// twice makes it run twice, and removing it once leaves one copy.
		/// </summary>
		public event EventHandler<LogMessageEventArgs> LogMessage
		{
			add
			{
				eventList.AddHandler(ClassEvents.OnLogMessage, value);
			}
			remove
			{
				eventList.RemoveHandler(ClassEvents.OnLogMessage, value);
			}
		}

		/// <summary>
		/// Reads the combined delegate for the key on each call, so handlers added or removed
		/// mid-session apply to the next message; with no handlers the call does nothing.
		/// </summary>
		public void OnLogMessage(LogMessageEventArgs args)
		{
			EventHandler<LogMessageEventArgs> handler = (EventHandler<LogMessageEventArgs>)eventList[ClassEvents.OnLogMessage];
			if (handler != null)
			{
				handler(this, args);
			}
		}

		private const string LogTableName = "dvsys_log_application";
		private const string SysUsersTableName = "dvsys_users";
		private const string UsersSectionAlias = "users";

		private static class LogFields
		{
			public const string ID = "ID";
			public const string EmployeeID = "EmployeeID";
			public const string UserID = "UserID";
			public const string RowID = "RowID";
			public const string AccountName = "AccountName";
			public const string ComputerName = "ComputerName";
			public const string ComputerAddress = "ComputerAddress";
			public const string Date = "Date";
			public const string Type = "Type";
			public const string OperationID = "OperationID";
			public const string Code = "Code";
			public const string TypeID = "TypeID";
			public const string ResourceName = "ResourceName";
			public const string ResourceID = "ResourceID";
			public const string NewResourceID = "NewResourceID";
			public const string ParentID = "ParentID";
			public const string Data = "Data";
			public const string DisplayString = "DisplayString";
		}

		/// <summary>
		/// Stamped as both TypeId and ParentId on every entry built in this class, and used as the
		/// TypeId filter in GetLogQuery.
		/// </summary>
		private static readonly Guid LibraryId = new Guid("DE9C2809-3207-42EF-BC32-B9AB2D1B5608");

		/// <summary>
		/// Backing field for EnabledOperations. It stays null until the first LogWhereTypeEnable
		/// check and is then kept for the life of this instance, so later changes to library logs
		/// or to the disabled list are not seen.
		/// </summary>
		private HashSet<Guid> enabledOperations;

		/// <summary>
		/// A pending entry held until its transaction is accepted or rolled back; Id, BaseCard and
		/// Date serve only local reads and the LogMessage event.
		/// </summary>
		private class LogMessageCacheItem
		{
			public Guid Id { get; set; }
			public BaseCard BaseCard { get; set; }
			public DateTime Date { get; set; }
			public EventType EventType { get; set; }
			public Guid EventOperation { get; set; }
			public string ResourceName { get; set; }
			public Guid ResourceId { get; set; }
			public Guid TypeId { get; set; }
			public Guid ParentId { get; set; }
			public string EventData { get; set; }
		}

		/// <summary>
		/// Pending entries, newest on top. Pushes, filtered flushes, clears and GetLogMessages lock
		/// on this stack itself; flushing pops, so entries reach the server newest first.
		/// </summary>
		private Stack<LogMessageCacheItem> logMessageCacheItems = new Stack<LogMessageCacheItem>();

		private EventHandlerList eventList = new EventHandlerList();

		/// <summary>
		/// Resource managers keyed by library Guid, filled by AddMessageResources and
		/// AddMessageAssembly and read by GetLogMessageDescription to turn detail aliases into
		/// text.
		/// </summary>
		private Dictionary<Guid, ResourceManager> resourceManagers = new Dictionary<Guid, ResourceManager>();

		public LogService()
		{

		}

		/// <summary>
		/// When UserComputer or ComputerAddress is non-empty, LogWriteMessages sends both to the
		/// proxy's three-argument overload.
		/// </summary>
		public string UserComputer { get; set; }

		public string ComputerAddress { get; set; }

		private IServerExtensionProxyService ServerExtensionProxy
		{
			get
			{
				return Context.GetService<IServerExtensionProxyService>();
			}
		}

		private IStaffService StaffService
		{
			get
			{
				return Context.GetService<IStaffService>();
			}
		}

		private StaffEmployee CurrentUser
		{
			get
			{
				return StaffService.GetCurrentEmployee();
			}
		}

		/// <summary>
		/// Builds the enabled set on first read only; see enabledOperations for how long it is
		/// kept.
		/// </summary>
		private HashSet<Guid> EnabledOperations
		{
			get
			{
				if (enabledOperations == null)
				{
					enabledOperations = LogGetEnabledOperations();
				}
				return enabledOperations;
			}
		}

		/// <summary>
		/// Ties the pending stack to the context's transaction: AcceptedObject writes the accepted
		/// card's entries, RollbackObject drops them, Accepted writes everything left, and Rollback
		/// discards everything.
		/// </summary>
		protected override void OnInitialized()
		{
			Context.AcceptedObject += Context_AcceptedObject;
			Context.RollbackObject += Context_RollbackObject;
			Context.Accepted += Context_Accepted;
			Context.Rollback += Context_Rollback;
		}

		#region Interface methods
		/// <summary>
		/// Добавить побитовое сообщение. Сообщение перед выполнением операции добавляется в кэш. После окончании операции кэш очищается на сервере
		/// </summary>
		public void AddLogMessage(BaseCard card, BuiltInOperation builtInOperation, string eventData)
		{
			// Ищем операцию жизненного цикла
			StatesOperation statesOperation = FindOperationByBuiltIn(card, builtInOperation);

			// Создаем элемент в кэше сообщений.
			LogMessageCacheItem logItem = new LogMessageCacheItem()
			{
				Id = Guid.NewGuid(),
				BaseCard = card,
				Date = DateTime.Now,
				EventType = EventType.UserEvent,
				EventOperation = ((statesOperation != null) ? GetEventOperationId(statesOperation) : ((builtInOperation != null) ? builtInOperation.Id : Guid.Empty)),
				ResourceName = Resources.LogService_LogResourceName,
				ResourceId = Context.GetObjectRef(card).Id,
				TypeId = LibraryId,
				ParentId = LibraryId,
				EventData = eventData
			};

			// EventOperation above falls back in order to the lifecycle operation found for the
			// built-in one, then the built-in operation's own Id, then Guid.Empty when
			// builtInOperation is null. The text is stored as given, so GetLogMessageDescription
			// shows it verbatim unless it parses as detail XML. Routing then depends on the found
			// operation.
			AddLogMessage(card, logItem, statesOperation);
		}

		/// <summary>
		/// Same as the text overload with a built-in operation, except the details are serialized
		/// to XML; null or empty details give an empty EventData.
		/// </summary>
		public void AddLogMessage(BaseCard card, BuiltInOperation builtInOperation, LogItemDetailsCollection details)
		{
			// Ищем операцию жизненного цикла
			StatesOperation statesOperation = FindOperationByBuiltIn(card, builtInOperation);

			// Создаем элемент в кэше сообщений.
			LogMessageCacheItem logItem = new LogMessageCacheItem()
			{
				Id = Guid.NewGuid(),
				BaseCard = card,
				Date = DateTime.Now,
				EventType = EventType.UserEvent,
				EventOperation = ((statesOperation != null) ? GetEventOperationId(statesOperation) : ((builtInOperation != null) ? builtInOperation.Id : Guid.Empty)),
				ResourceName = Resources.LogService_LogResourceName,
				ResourceId = Context.GetObjectRef(card).Id,
				TypeId = LibraryId,
				ParentId = LibraryId,
				EventData = SerializeLogItemDetails(details)
			};

			AddLogMessage(card, logItem, statesOperation);
		}

		/// <summary>
		/// Добавить сообщение	. Сообщение перед выполнением операции добавляется в кэш. После окончании операции кэш очищается на сервере
		/// </summary>
		public void AddLogMessage(BaseCard card, StatesOperation operation, string eventData)
		{
			// Создаем элемент в кэше сообщений.
			LogMessageCacheItem logItem = new LogMessageCacheItem()
			{
				Id = Guid.NewGuid(),
				BaseCard = card,
				Date = DateTime.Now,
				EventType = EventType.UserEvent,
				EventOperation = GetEventOperationId(operation),
				ResourceName = Resources.LogService_LogResourceName,
				ResourceId = Context.GetObjectRef(card).Id,
				TypeId = LibraryId,
				ParentId = LibraryId,
				EventData = eventData
			};

			// The operation may be null: GetEventOperationId then gives Guid.Empty, and the router
			// caches the entry instead of writing it at once.
			AddLogMessage(card, logItem, operation);
		}

		/// <summary>
		/// Details counterpart of the StatesOperation overload with text; routing follows the
		/// operation exactly as there.
		/// </summary>
		public void AddLogMessage(BaseCard card, StatesOperation operation, LogItemDetailsCollection details)
		{
			// Создаем элемент в кэше сообщений.
			LogMessageCacheItem logItem = new LogMessageCacheItem()
			{
				Id = Guid.NewGuid(),
				BaseCard = card,
				Date = DateTime.Now,
				EventType = EventType.UserEvent,
				EventOperation = GetEventOperationId(operation),
				ResourceName = Resources.LogService_LogResourceName,
				ResourceId = Context.GetObjectRef(card).Id,
				TypeId = LibraryId,
				ParentId = LibraryId,
				EventData = SerializeLogItemDetails(details)
			};

			AddLogMessage(card, logItem, operation);
		}

		/// <summary>
		/// Добавить сообщение побитовое сообщение в указаными параметрами
		/// </summary>
		public void AddLogMessage(BaseCard card, BuiltInOperation builtInOperation, string eventData, bool immediate)
		{
			// Ищем операцию жизненного цикла
			StatesOperation statesOperation = FindOperationByBuiltIn(card, builtInOperation);

			// Создаем элемент в кэше сообщений.
			LogMessageCacheItem logItem = new LogMessageCacheItem()
			{
				Id = Guid.NewGuid(),
				BaseCard = card,
				Date = DateTime.Now,
				EventType = EventType.UserEvent,
				EventOperation = ((statesOperation != null) ? GetEventOperationId(statesOperation) : ((builtInOperation != null) ? builtInOperation.Id : Guid.Empty)),
				ResourceName = Resources.LogService_LogResourceName,
				ResourceId = Context.GetObjectRef(card).Id,
				TypeId = LibraryId,
				ParentId = LibraryId,
				EventData = eventData
			};

			// With an explicit immediate flag, the found lifecycle operation only sets
			// EventOperation and is passed along in the LogMessage event; it no longer decides
			// whether the entry is cached.
			AddLogMessage(card, logItem, statesOperation, immediate);
		}

		/// <summary>
		///  Добавить сообщение в указаными параметрами
		/// </summary>
		public void AddLogMessage(BaseCard card, StatesOperation operation, string eventData, bool immediate)
		{
			// Создаем элемент в кэше сообщений.
			LogMessageCacheItem logItem = new LogMessageCacheItem()
			{
				Id = Guid.NewGuid(),
				BaseCard = card,
				Date = DateTime.Now,
				EventType = EventType.UserEvent,
				EventOperation = GetEventOperationId(operation),
				ResourceName = Resources.LogService_LogResourceName,
				ResourceId = Context.GetObjectRef(card).Id,
				TypeId = LibraryId,
				ParentId = LibraryId,
				EventData = eventData
			};

			// immediate true writes to the server at once; false defers the write to the
			// transaction hooks or CommitLog.
			AddLogMessage(card, logItem, operation, immediate);
		}

		/// <summary>
		/// Combines the built-in lookup of the first overload with serialized details and immediate
		/// routing.
		/// </summary>
		public void AddLogMessage(BaseCard card, BuiltInOperation builtInOperation, LogItemDetailsCollection details, bool immediate)
		{
			// Ищем операцию жизненного цикла
			StatesOperation statesOperation = FindOperationByBuiltIn(card, builtInOperation);

			// Создаем элемент в кэше сообщений.
			LogMessageCacheItem logItem = new LogMessageCacheItem()
			{
				Id = Guid.NewGuid(),
				BaseCard = card,
				Date = DateTime.Now,
				EventType = EventType.UserEvent,
				EventOperation = ((statesOperation != null) ? GetEventOperationId(statesOperation) : ((builtInOperation != null) ? builtInOperation.Id : Guid.Empty)),
				ResourceName = Resources.LogService_LogResourceName,
				ResourceId = Context.GetObjectRef(card).Id,
				TypeId = LibraryId,
				ParentId = LibraryId,
				EventData = SerializeLogItemDetails(details)
			};

			AddLogMessage(card, logItem, statesOperation, immediate);
		}

		/// <summary>
		/// Сериализует информацию для лога
		/// </summary>
		/// <param name="details">Сериализуемая информация</param>
		private string SerializeLogItemDetails(LogItemDetailsCollection details)
		{
			// An empty string comes back for null details or a non-null but empty array, while a
			// null LogItemDetails array is still serialized. Example: a collection with one item
			// becomes one unindented XML document, declaration included, stored as EventData.
			if (details == null || details.LogItemDetails != null && details.LogItemDetails.Length == 0)
			{
				return string.Empty;
			}

			XmlSerializer serializer = new XmlSerializer(typeof(LogItemDetailsCollection));
			XmlWriterSettings settings = new XmlWriterSettings
			{
				Encoding = new UnicodeEncoding(false, false),
				// Отступы в лог писать не требуется
				Indent = false,
				OmitXmlDeclaration = false
			};
			using (var textWriter = new StringWriter())
			{
				try
				{
					using (var writer = XmlWriter.Create(textWriter, settings))
					{
						serializer.Serialize(writer, details);
					}
					return textWriter.ToString();
				}
				catch (Exception)
				{
					// В случае ошибки, Отсутствие детализированной информации не является критичной ошибкой, и мы просто вернём пустую строку
					return string.Empty;
				}
			}
		}

		/// <summary>
		/// Добавить сообщение
		/// </summary>
		public void AddLogMessage(BaseCard card, StatesOperation operation, LogItemDetailsCollection details, bool immediate)
		{
			// Создаем элемент в кэше сообщений.
			LogMessageCacheItem logItem = new LogMessageCacheItem()
			{
				Id = Guid.NewGuid(),
				BaseCard = card,
				Date = DateTime.Now,
				EventType = EventType.UserEvent,
				EventOperation = GetEventOperationId(operation),
				ResourceName = Resources.LogService_LogResourceName,
				ResourceId = Context.GetObjectRef(card).Id,
				TypeId = LibraryId,
				ParentId = LibraryId,
				EventData = SerializeLogItemDetails(details)
			};

			// Details counterpart of the StatesOperation overload with immediate; nothing else
			// differs.
			AddLogMessage(card, logItem, operation, immediate);
		}

		/// <summary>
		/// Получить лог карточки.
		/// </summary>
		/// <returns>Лог за период, если период не задан то на текущий момент</returns>
		public ReadOnlyCollection<LogMessage> GetLogMessages(DateTime? fromDate, DateTime? toDate, BaseCard baseCard)
		{
			// Holding the stack's lock keeps cached entries from being pushed or flushed during
			// the merge. The result lists server rows first, sorted by descending ItemId, then
			// matching cached entries newest first, so a still-pending entry appears after saved
			// ones.
			lock (logMessageCacheItems)
			{
				List<LogMessage> logMessages = new List<LogMessage>();

				PrepareLogMessagesFromServer(logMessages, fromDate, toDate, baseCard);

				PrepareLogMessagesFromCache(logMessages, fromDate, toDate, baseCard);

				return logMessages.AsReadOnly();
			}
		}

		/// <summary>
		/// Writes every pending entry for all cards at once, as the Accepted hook does, and leaves
		/// the stack empty.
		/// </summary>
		public void CommitLog()
		{
			SaveLogMessages();
		}

		public void AddMessageResources(Guid libraryId, ResourceManager resourceManager)
		{
			// The first manager registered for a library wins; a repeat call returns before the
			// null check, so a null manager for a known id raises nothing.
			if (resourceManagers.ContainsKey(libraryId))
			{
				return;
			}
			if (resourceManager == null)
			{
				throw CalleFen.Platform.Error.ArgumentNull("unit");
			}

			resourceManagers[libraryId] = resourceManager;
		}

		public void AddMessageAssembly(Assembly assembly)
		{
			// Takes the first GuidAttribute, inherited ones included, and an assembly without one
			// makes the index fail. Detail items must carry this Guid as LibraryId for their
			// aliases to resolve.
			GuidAttribute att = (GuidAttribute)assembly.GetCustomAttributes(typeof(GuidAttribute), true)[0];
			Guid assemblyGuid = new Guid(att.Value);
			
			// Picks the first type named Resources or Strings in any namespace of the assembly;
			// with neither, the method throws.
			var type = assembly.GetTypes().FirstOrDefault((item) => item.Name == "Resources" || item.Name == "Strings");

			if (type == null)
			{
				throw CalleFen.Platform.Error.ArgumentNull("type");
			}

			
			// A missing ResourceManager property or a null value registers nothing and raises
			// nothing. The type is passed as the GetValue target, which a static property ignores.
			PropertyInfo resourceManagerProperty = type.GetProperty("ResourceManager", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
			if (resourceManagerProperty != null)
			{
				var instance = resourceManagerProperty.GetValue(type, null);
				if (instance != null)
				{
					AddMessageResources(assemblyGuid, (ResourceManager)instance);
				}
			}
		}

		public string GetLogMessageDescription(LogMessage message)
		{
			if (message == null)
			{
				return string.Empty;
			}

			// Example: an item with alias Saved and one parameter 3 looks up Message_Saved in its
			// library's manager, and a format string Saved {0} gives Saved 3. Items from
			// unregistered libraries, with an empty alias or with no such resource are skipped
			// silently.
			LogItemDetailsCollection eventData = DeserializeLogItemDetails(message.EventData);

			// Null here means the data was empty or was not detail XML in either schema, so plain
			// text stored by the text overloads is returned as is.
			if (eventData == null)
			{
				return message.EventData;
			}
			
			if (eventData.LogItemDetails == null)
			{
				return string.Empty;
			}

			var logMessages = new List<string>();

			foreach (var item in eventData.LogItemDetails)
			{
				if (resourceManagers.ContainsKey(item.LibraryId) && !string.IsNullOrEmpty(item.Alias))
				{
					// GetString without a culture uses the current UI culture, so the description
					// language follows the reading thread.
					string formatString = resourceManagers[item.LibraryId].GetString("Message_" + item.Alias);
					if (!string.IsNullOrEmpty(formatString))
					{
						string logMessage = item.Parameters == null || item.Parameters.Length == 0 ? formatString
							: string.Format(formatString, item.Parameters);
						logMessages.Add(logMessage);
					}
				}
			}

			// Joins the texts with single spaces. DefaultIfEmpty keeps Aggregate from throwing
			// when nothing resolved and gives an empty string instead. Example: A and B 1 become A
			// B 1.
			return logMessages.DefaultIfEmpty(string.Empty).Aggregate((current, next) => current + ' ' + next);
		}
		#endregion

		#region Public static methods
		/// <summary>
		/// Parses EventData into the current detail schema; null or empty input returns null, and
		/// any parse failure falls through to the Old schema.
		/// </summary>
		public static LogItemDetailsCollection DeserializeLogItemDetails(string xml)
		{
			if (string.IsNullOrEmpty(xml))
			{
				return null;
			}
			XmlSerializer serializer = new XmlSerializer(typeof(LogItemDetailsCollection));
			XmlReaderSettings settings = new XmlReaderSettings();
			try
			{
				using (var textReader = new StringReader(xml))
				{
					using (var reader = XmlReader.Create(textReader, settings))
					{
						return (LogItemDetailsCollection)serializer.Deserialize(reader);
					}
				}
			}
			catch (Exception)
			{
				return TryDeserializeOldLogItemDetails(xml);
			}
		}

		/// <summary>
		/// Returns null unless the Old schema parses and carries a non-null item array; any
		/// exception in parsing or conversion is swallowed, so callers only ever see null.
		/// </summary>
		private static LogItemDetailsCollection TryDeserializeOldLogItemDetails(string xml)
		{
			try
			{
				Old.LogItemDetailsCollection oldLogItemDetailsCollection = DeserializeOldLogItemDetails(xml);
				if (oldLogItemDetailsCollection != null && oldLogItemDetailsCollection.LogItemDetails != null)
				{
					return ConvertOldLogFormat(oldLogItemDetailsCollection);
				}
			}
			catch{}
			return null;
		}

		private static LogItemDetailsCollection ConvertOldLogFormat(Old.LogItemDetailsCollection oldLogItemDetailsCollection)
		{
			// Copies Alias, LibraryId and Parameters item by item; the Parameters array reference
			// is assigned, not cloned.
			return new LogItemDetailsCollection()
			{
				LogItemDetails = oldLogItemDetailsCollection.LogItemDetails.Select((Old.LogItemDetails d) => new LogItemDetails() { Alias = d.Alias, LibraryId = d.LibraryId, Parameters = d.Parameters }).ToArray(),
			};
		}

		/// <summary>
		/// Десериализация информации из лога от старого BackOffice
		/// </summary>
		/// <param name="xml">Сериализованная информация</param>
		private static Old.LogItemDetailsCollection DeserializeOldLogItemDetails(string xml)
		{
			if (string.IsNullOrEmpty(xml))
			{
				return null;
			}

			XmlSerializer serializer = new XmlSerializer(typeof(Old.LogItemDetailsCollection));
			XmlReaderSettings settings = new XmlReaderSettings();
			try
			{
				using (var textReader = new StringReader(xml))
				{
					using (var reader = XmlReader.Create(textReader, settings))
					{
						return (Old.LogItemDetailsCollection)serializer.Deserialize(reader);
					}
				}
			}
			catch (Exception)
			{
				// На каком-то этапе десериализации возникли проблемы.
				// Так как информация о событие не является критичной, можно вернуть null вместо ошибки. Администратор поймёт, что событие есть, 
				// просто информация повреждена или отсутствует.
				return null;
			}
		}
		#endregion

		#region Private methods		

		private LogSearchQuery GetLogQuery()
		{
			return new LogSearchQuery()
			{
				LogType = LogType.File,
				EventType = EventType.UserEvent,
				TypeId = LibraryId
			};
		}

		private void PrepareLogMessagesFromServer(List<LogMessage> logMessages, DateTime? fromDate, DateTime? toDate, BaseCard baseCard)
		{
			// The server is queried by the card's object-reference Id, with the optional date
			// bounds passed through unchanged.
			InfoRowCollection infoRows = ServerExtensionProxy.LogFindMessages(Context.GetObjectRef(baseCard).Id, fromDate, toDate);

			if (infoRows != null)
			{
				List<LogMessage> loadedLogMessages = new List<LogMessage>();

				foreach (InfoRow infoRow in infoRows)
				{
					// A fresh Guid is made per row on every read, so a saved message gets a
					// different Id each time the log is loaded; ItemId carries the row's ID column
					// instead.
					Guid id = Guid.NewGuid();
					// Получить внутренний идентификатор записи
					long itemID = infoRow.GetInt64("ID") ?? 0;
					// Получить имя сотрудника
					string employeeName = GetEmployeeName(infoRow);
					// Получить время события
					DateTime eventTime = infoRow.GetDateTime("Date") ?? new DateTime();
					// Получить информацию из лога
					string data = infoRow.GetString("Data");
					// A missing ID, Date or ResourceID falls back to 0, a default DateTime or
					// Guid.Empty; Data stays null when absent.
					Guid resourceId = infoRow.GetGuid("ResourceID") ?? Guid.Empty;

					LogMessage logMessage = new LogMessage(id, resourceId, employeeName, eventTime, data);
					logMessage.ItemId = itemID;

					loadedLogMessages.Add(logMessage);
				}

				// Descending ItemId puts the highest row ID first, and all server rows precede
				// cached ones.
				logMessages.AddRange(loadedLogMessages.OrderByDescending(item => item.ItemId));
			}
		}

		private void PrepareLogMessagesFromCache(List<LogMessage> logMessages, DateTime? fromDate, DateTime? toDate, BaseCard baseCard)
		{
			// Читаем кэш локально.
			foreach (LogMessageCacheItem item in logMessageCacheItems)
			{
				// Both bounds are inclusive: an entry is skipped only if it is earlier than
				// fromDate or later than toDate, and entry dates are local DateTime.Now values
				// taken at creation. Example: bounds 10:00 and 11:00 keep entries stamped exactly
				// 10:00 or 11:00.
				if (fromDate.HasValue)
				{
					if (item.Date.CompareTo(fromDate.Value) == -1)
					{
						continue;
					}
				}
				if (toDate.HasValue)
				{
					if (item.Date.CompareTo(toDate.Value) == 1)
					{
						continue;
					}
				}

				// Cards are matched by object-reference Id, not by instance, so separate instances
				// of the same card both match; the Id of baseCard is recomputed on every pass.
				Guid baseCardGuid = Context.GetObjectRef(baseCard).Id;
				Guid itemBaseCardGuid = Context.GetObjectRef(item.BaseCard).Id;

				if (baseCardGuid.Equals(itemBaseCardGuid))
				{
					// Cached entries are attributed to the current employee. Unlike the routers,
					// this has no fallback name, so a null CurrentUser throws here.
					LogMessage logMessage = new LogMessage(item.Id, item.ResourceId, CurrentUser.DisplayName, item.Date, item.EventData);
					logMessages.Add(logMessage);
				}
			}
		}

		/// <summary>
		/// Сохранить все сообщения на сервере
		/// </summary>
		private void SaveLogMessages()
		{
			LogItems logItems = new LogItems();
			// The array is sized to the stack before popping, and the loop pops every entry, so it
			// is filled exactly with the newest entry first. Example: pushes A, B, C are written
			// as C, B, A. An empty stack gives an empty array, which LogWriteMessages skips.
			logItems.LogItem = new LogItem[logMessageCacheItems.Count];

			int i = 0;

			while (logMessageCacheItems.Count > 0)
			{
				LogMessageCacheItem logMessageCacheItem = logMessageCacheItems.Pop();

				logItems.LogItem[i] = ToLogItem(logMessageCacheItem);

				i++;
			}

			LogWriteMessages(logItems);
		}

		private void SaveLogMessages(BaseCard baseCard)
		{
			LogItems logItems = new LogItems();
			List<LogItem> logItemList = new List<LogItem>();

			// Only entries whose BaseCard equals the accepted card under == are written. A null
			// card writes nothing, and every other entry goes back on the stack.
			if (baseCard != null)
			{
				lock (logMessageCacheItems)
				{
					Stack<LogMessageCacheItem> tempStack = new Stack<LogMessageCacheItem>();

					// Popping into tempStack and popping it back reverses twice, which restores
					// the order. Example: bottom-to-top A, B, C with B accepted leaves A, C in
					// place and writes B alone.
					while (logMessageCacheItems.Count > 0)
					{
						LogMessageCacheItem logMessageCacheItem = logMessageCacheItems.Pop();

						if (baseCard == logMessageCacheItem.BaseCard)
						{
							logItemList.Add(ToLogItem(logMessageCacheItem));
						}
						else
						{
							tempStack.Push(logMessageCacheItem);
						}
					}

					while (tempStack.Count > 0)
					{
						logMessageCacheItems.Push(tempStack.Pop());
					}
				}
			}

			logItems.LogItem = logItemList.ToArray();

			LogWriteMessages(logItems);
		}

		/// <summary>
		/// Wraps a single entry for an immediate write that bypasses the stack.
		/// </summary>
		private void LogWriteMessages(LogMessageCacheItem logMessageCacheItem)
		{
			LogItems logItems = new LogItems();
			logItems.LogItem = new LogItem[] { ToLogItem(logMessageCacheItem) };

			LogWriteMessages(logItems);
		}

		/// <summary>
		/// EventType is sent as its integer value and EventData as Value.
		/// </summary>
		private static LogItem ToLogItem(LogMessageCacheItem logMessageCacheItem)
		{
			return new LogItem()
			{
				EventOperation = logMessageCacheItem.EventOperation,
				EventType = (int)logMessageCacheItem.EventType,
				ParentId = logMessageCacheItem.ParentId,
				ResourceId = logMessageCacheItem.ResourceId,
				ResourceName = logMessageCacheItem.ResourceName,
				TypeId = logMessageCacheItem.TypeId,
				Value = logMessageCacheItem.EventData
			};
		}

		/// <summary>
		/// Записать логи.
		/// </summary>
		private void LogWriteMessages(LogItems items)
		{
            // Nothing is sent for an empty batch.
            if (items.LogItem.Length > 0)
            {
                // The plain overload is used only when both computer fields are empty. Otherwise
                // the service is cast to the concrete ServerExtensionProxy, so the cast fails if
                // another implementation is registered.
                if (string.IsNullOrEmpty(UserComputer) && string.IsNullOrEmpty(ComputerAddress))
                {
                    Context.GetService<IServerExtensionProxyService>()
                        .LogWriteMessages(items);
                }
                else
                {
                    ((ServerExtensionProxy)Context.GetService<IServerExtensionProxyService>())
                        .LogWriteMessages(items, UserComputer, ComputerAddress);
                }
            }
		}

		/// <summary>
		/// Drops every pending entry without writing it; used on context rollback.
		/// </summary>
		private void ClearCache()
		{
			lock (logMessageCacheItems)
			{
				logMessageCacheItems.Clear();
			}
		}

		/// <summary>
		/// Removes only the rolled-back card's entries and keeps the others in order, using the
		/// same two-stack pass as SaveLogMessages with a card.
		/// </summary>
		private void ClearLogMessages(BaseCard baseCard)
		{
			if (baseCard != null)
			{
				lock (logMessageCacheItems)
				{
					Stack<LogMessageCacheItem> tempStack = new Stack<LogMessageCacheItem>();

					while (logMessageCacheItems.Count > 0)
					{
						LogMessageCacheItem logMessageCacheItem = logMessageCacheItems.Pop();

						if (baseCard != logMessageCacheItem.BaseCard)
						{
							tempStack.Push(logMessageCacheItem);
						}
					}

					while (tempStack.Count > 0)
					{
						logMessageCacheItems.Push(tempStack.Pop());
					}
				}
			}
		}

		/// <summary>
		/// Yields null when the card's kind cannot be read, when the kind has no preferred setting,
		/// or when builtInOperation is null; a missing IStateService throws instead.
		/// </summary>
		private StatesOperation FindOperationByBuiltIn(BaseCard card, BuiltInOperation builtInOperation)
		{
			StatesOperation result = null;
			KindsCardKind kind = null;
			try
			{
				// SystemInfo may be null, and reading it may throw ObjectManagerException; either
				// way the card counts as having no kind, and the exception is only traced.
				kind = card.SystemInfo?.CardKind;
			}
			catch (ObjectManagerException ex)
			{
				Trace.TraceError(ex.ToString());
			}
			if (kind != null)
			{
				IStateService stateService = Context.GetService<IStateService>() ?? throw ServiceError.ServiceNotAvailable("stateService");
				StatesCardKindStateSetting styleForUser = stateService.GetPreferredCardKindSetting(kind);
				if (styleForUser != null && builtInOperation != null)
				{
					result = styleForUser.FindBuiltInOperation(builtInOperation);
				}
			}
			return result;
		}

		private string GetEmployeeName(InfoRow infoRow)
		{
			// Uses the staff display name for a non-empty EmployeeID that the staff service
			// resolves; otherwise it falls back to the row's AccountName, which may be null.
			Guid employeeId = infoRow.GetGuid("EmployeeID") ?? Guid.Empty;
			if (!employeeId.Equals(Guid.Empty))
			{
				StaffEmployee employee = StaffService.Get(employeeId);
				if (employee != null)
				{
					return employee.DisplayName;
				}
			}
			return infoRow.GetString("AccountName");
		}

		private Guid GetEventOperationId(StatesOperation operation)
		{
			if (operation == null)
			{
				return Guid.Empty;
			}
			else
			{
				// A lifecycle operation bound to a built-in operation is logged under the built-in
				// Guid, so the same built-in action gets the same EventOperation in every card
				// kind. Only unbound operations use their own object-reference Id.
				if (operation.BuiltInOperation != Guid.Empty)
				{
					return operation.BuiltInOperation;
				}
				else
				{
					return Context.GetObjectRef(operation).Id;
				}
			}
		}

		/// <summary>
		/// Добавить сообщение
		/// </summary>
		private void AddLogMessage(BaseCard card, LogMessageCacheItem logMessageCacheItem, StatesOperation operation)
		{
			// CanLog only decides whether the entry is stored; the LogMessage event below is
			// raised even for entries that are filtered out.
			if (CanLog(logMessageCacheItem))
			{
				if (operation == null)
				{
					// Существует особенность при создании карточки, не удаётся найти операцию жизненного цикла, соответствующей сохранению, поэтому событие добавляется в кэш.
					lock (logMessageCacheItems)
					{
						logMessageCacheItems.Push(logMessageCacheItem);
					}
				}
				else if (operation.EditModeOnly)
				{
					// Событие логируется при закеширование, так как возможна отмена транзакции, в случае если данная операция доступена только в режиме редактирования (не сохранённая карточка).
					lock (logMessageCacheItems)
					{
						logMessageCacheItems.Push(logMessageCacheItem);
					}
				}
				else
				{
					// В противном случае событие будет записано на сервере сразу.
					LogWriteMessages(logMessageCacheItem);
				}
			}
			// The event message carries the operation, which the stored LogItem does not; a null
			// current employee shows as Unknown employee.
			OnLogMessage(new LogMessageEventArgs(new LogMessage(logMessageCacheItem.Id, logMessageCacheItem.ResourceId, CurrentUser != null ? CurrentUser.DisplayName : "Unknown employee", logMessageCacheItem.Date, logMessageCacheItem.EventData, operation)));
		}

		private void AddLogMessage(BaseCard card, LogMessageCacheItem logMessageCacheItem, StatesOperation operation, bool immediate)
		{
			if (CanLog(logMessageCacheItem))
			{
				if (!immediate)
				{
					// Событие логируется при закеширование, так как не указан флаг immediate
					lock (logMessageCacheItems)
					{
						logMessageCacheItems.Push(logMessageCacheItem);
					}
				}
				else
				{
					// В противном случае событие будет записано на сервере сразу.
					LogWriteMessages(logMessageCacheItem);
				}
			}

			// Raises the same event as the other router, again regardless of CanLog.
			OnLogMessage(new LogMessageEventArgs(new LogMessage(logMessageCacheItem.Id, logMessageCacheItem.ResourceId, CurrentUser != null ? CurrentUser.DisplayName : "Unknown employee", logMessageCacheItem.Date, logMessageCacheItem.EventData, operation)));
		}
		#endregion

		#region EventHandlers
		/// <summary>
		/// Flushes only the accepted card's pending entries; any other accepted object is ignored.
		/// </summary>
		private void Context_AcceptedObject(object sender, ObjectEventArgs e)
		{
			if (e.Object != null && e.Object is BaseCard)
			{
				SaveLogMessages((BaseCard)e.Object);
			}
		}

		/// <summary>
		/// Discards only the rolled-back card's pending entries; any other object is ignored.
		/// </summary>
		private void Context_RollbackObject(object sender, ObjectEventArgs e)
		{
			if (e.Object != null && e.Object is BaseCard)
			{
				ClearLogMessages((BaseCard)e.Object);
			}
		}

		private void Context_Accepted(object sender, EventArgs e)
		{
			SaveLogMessages();
		}

		private void Context_Rollback(object sender, EventArgs e)
		{
			ClearCache();
		}
		#endregion EventHandlers

		private bool CanLog(LogMessageCacheItem logMessageCacheItem)
		{
			bool result = true;
			// Logging reads the session's "Logging" property; any strategy other than the two
			// handled cases leaves result true, so every item is logged. Under LogAll every
			// item passes as well.
			switch ((LogStrategyEnum)Session.Properties["Logging"].Value)
			{
				case LogStrategyEnum.LogAll:
					{
						result = true;
						break;
					}
				case LogStrategyEnum.LogWhereTypeEnable:
					{
						// Membership is tested on EventOperation, so an entry with Guid.Empty
						// passes only if Guid.Empty is among the enabled ids.
						result = EnabledOperations.Contains(logMessageCacheItem.EventOperation);
						break;
					}
			}
			return result;
		}

		/// <summary>
		/// Получить список операций, для которых доступно логирование
		/// </summary>
		private HashSet<Guid> LogGetEnabledOperations()
		{
			HashSet<Guid> enabledOperations = new HashSet<Guid>();

			foreach (CardLibrary library in Session.CardManager.CardLibraries)
			{
				if (library.Log != null && library.Log.Operations.Count > 0)
				{
					// The enabled set is the union of operation ids from every card library that
					// has a log with operations; duplicates across libraries collapse.
					enabledOperations.UnionWith(library.Log.Operations.Select((op) => op.Id));
				}
			}

			// Disabled ids are removed even when a library enables them. Example: libraries enable
			// a, b and c, the extension returns b, and the set becomes a and c.
			enabledOperations.ExceptWith(LogGetDisabledOperations());

			return enabledOperations;
		}

		/// <summary>
		/// Получить список не логируемых операций
		/// </summary>
		private List<Guid> LogGetDisabledOperations()
		{
			List<Guid> disabledOperations = new List<Guid>();
			// The server extension method runs each time the enabled set is built, which through
			// EnabledOperations is once per instance.
			string disabled = (string)Session.ExtensionManager.GetExtensionMethod("BackOfficeExtension", "LogGetDisabledOperations").Execute();

			if (!string.IsNullOrEmpty(disabled))
			{
				// The result is a semicolon-separated list of Guids. Every segment must parse, so
				// an empty segment, such as one after a trailing semicolon, makes new Guid throw.
				disabledOperations.AddRange(disabled.Split(';').Select((str) => new Guid(str)));
			}

			return disabledOperations;
		}
	}
}
