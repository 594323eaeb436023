/*
 * DatabaseParameters opens one connection in its constructor and reads, in order, the global
 * settings, the SQL server major version, every card type's metadata, the full-text indexed
 * sections (only when full-text is on) and the privileged users. It then builds the security
 * schema from the XML read in the first step and wires a SecurityManager and SecurityCache to
 * itself. LoadParams must run first, because later steps depend on fields it sets: m_ftEnabled,
 * m_baseVersion and m_securitySchemaXml. DatabaseCommand wraps a DbCommand and keeps at most one
 * open DataReader. For stored procedures it adds a return-value parameter, and CheckError turns
 * any nonzero value into an exception.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using CalleFen.Platform.Data.Metadata;
using CalleFen.Platform.Data.Metadata.CardModel;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.Security.AccessControl;
using CalleFen.Platform.Security.Configuration;
using CalleFen.Platform.StorageServer.Constants;
using CalleFen.Platform.StorageServer.Helpers;
using CalleFen.Platform.StorageServer.Metadata;
using CalleFen.Platform.StorageServer.Security;
using CalleFen.Platform.StorageServer.View;
using SqlDbType = System.Data.SqlDbType;

namespace CalleFen.Platform.StorageServer.Database
{
	#region Constructors

	/// <summary>
	/// Параметры БД CalleFen
	/// </summary>
	public sealed class DatabaseParameters
	{
		/// <summary>
		/// Minimum base Version at which privileged users are loaded; for a lower version
		/// GetPrivilegedUsers returns an empty dictionary.
		/// </summary>
		private const int PersonalLicenseVersion = 1600;

		private readonly IApplication application;

		/// <summary>
		/// Строка подключения к серверу и БД
		/// </summary>
		private string m_connString;
		/// <summary>
		/// SQL-подключение
		/// </summary>
		private bool m_sqlConnection;
		/// <summary>
		/// Имя БД
		/// </summary>
		private string m_baseName;
		/// <summary>
		/// Версия БД CalleFen 
		/// </summary>
		private int m_baseVersion;
		/// <summary>
		/// Версия Сервера, с которым была создана база
		/// </summary>
		private int m_serverVersion;
		/// <summary>
		/// Версия SQL-сервера, к которому выполнено подключение
		/// </summary>
		private int m_sqlVersion;
		/// <summary>
		/// Признак архивной базы
		/// </summary>
		private DatabaseArchiveStates m_archiveState;
		private DatabaseReplStates m_replState;
		private DatabaseFileStorageTypes m_fileStorage;
		private string m_tempFolder;
		private string m_offlineFolder;
		private string m_securitySchemaXml;
		private string m_streamFileTypes;
		/// <summary>
		/// Интервал действия сессии
		/// </summary>
		private int m_sessionTTL;
		private int m_minStreamSize;
		private int m_commandTimeout;

		private int m_ftLanguage;

		private bool m_ftEnabled;

		private LogStrategyEnum m_logStrategy;

		private readonly IMetadataProvider cardDefs;
		/// <summary>
		/// Keys are section IDs and every value is Guid.Empty; stays null when full-text is
		/// disabled, because the constructor skips loading it.
		/// </summary>
		private readonly Dictionary<Guid, Guid> ftIndexedSections;
		/// <summary>
		/// Only the keys are used (HasPersonalLicense); every value is stored as null.
		/// </summary>
		private readonly Dictionary<Guid, string> privilegedUsers;
		private readonly SecuritySchema securitySchema;
		private readonly SecurityManager securityManager;
		private readonly SecurityCache securityCache;
		/// <summary>
		/// Empty until LoadLogInfo runs; each call clears it and refills it from the database.
		/// </summary>
		private HashSet<Guid> disabledLogOperations = new HashSet<Guid>();

		/// <param name="maxPersonalLicenses">Количество обратившихся раннее с поста пользователей, для подключения по которому не будет браться лицензия</param>
		internal DatabaseParameters(IApplication application, string baseName, string connString, bool sqlConnection, int maxCacheSize, int maxPersonalLicenses)
		{
			this.application = application;
			// Версия сборки
			m_serverVersion = AssemblyHelper.GetBuildVersion();

			m_baseName = baseName;
			// Временный каталог
			m_tempFolder = Path.Combine(Path.GetTempPath(), baseName);

			// 300 is passed as the fallback for the DbCommandTimeout setting.
			m_commandTimeout = AppSettings.GetInt32Setting(application, "DbCommandTimeout", 300);

			m_connString = connString;
			m_sqlConnection = sqlConnection;

			// The connection string and flag are assigned above because OpenConnection hands this
			// partly built object to DatabaseConnection.
			using (DatabaseConnection conn = OpenConnection())
			{
				// Must come first: the full-text check, GetPrivilegedUsers and the schema load
				// below all read fields this call sets.
				LoadParams(conn);

				// Считать информацию о SQL-сервере
				LoadServerInfo(conn);
				// Считать информацию о метаданных
				cardDefs = LoadMetadata(conn);
				// When full-text is off, ftIndexedSections stays null, so FTIndexedSections
				// returns null rather than an empty dictionary.
				if (m_ftEnabled)
				{
					ftIndexedSections = LoadSectionsFTStatus(conn);
				}

				// Загрузить список пользователей, подключения по которым не тратят персональные лицензии
				privilegedUsers = GetPrivilegedUsers(conn, maxPersonalLicenses);
			}

			// инициализация безопасности
			securitySchema = new SecuritySchema();
			// Parsed after the connection is closed; the XML text came from LoadParams, which
			// rejects an empty string.
			using (TextReader stringReader = new StringReader(m_securitySchemaXml))
			using (XmlReader xmlReader = XmlReader.Create(stringReader))
			{
				securitySchema.Load(xmlReader);
			}

			securityManager = new SecurityManager(securitySchema);
			// The extension receives this while the constructor is still running; securityCache
			// has not been assigned yet at this point.
			securityManager.AddService(typeof(ISecurityContextExtension), new SecurityContextExtension(this));
			securityCache = new SecurityCache(this, maxCacheSize);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Instance of <see cref="IApplication"/> 
		/// </summary>
		internal IApplication Application
		{
			get { return application; }
		}

		/// <summary>
		/// Строка подключения к серверу и БД
		/// </summary>
		internal string ConnectionString
		{
			get { return m_connString; }
		}
		/// <summary>
		/// SQL-подключение
		/// </summary>
		public bool IsSqlConnection
		{
			get { return m_sqlConnection; }
		}
		/// <summary>
		/// Имя БД
		/// </summary>
		public string Name
		{
			get { return m_baseName; }
		}
		/// <summary>
		/// Версия БД CalleFen 
		/// </summary>
		public int Version
		{
			get { return m_baseVersion; }
		}
		/// <summary>
		/// Версия Сервера, с которым была создана база
		/// </summary>
		public int ServerVersion
		{
			get { return m_serverVersion; }
		}
		/// <summary>
		/// Версия SQL-сервера, к которому выполнено подключение
		/// </summary>
		public int SqlVersion
		{
			get { return m_sqlVersion; }
		}
		/// <summary>
		/// Признак архивной базы
		/// </summary>
		public DatabaseArchiveStates ArchiveState
		{
			get { return m_archiveState; }
		}
		public DatabaseReplStates ReplState
		{
			get { return m_replState; }
		}
		public DatabaseFileStorageTypes FileStorage
		{
			get { return m_fileStorage; }
		}

		public int MinStreamSize
		{
			get { return m_minStreamSize; }
		}

		public string StreamFileTypes
		{
			get { return m_streamFileTypes; }
		}

		/// <summary>
		/// Признак того, что база является архивной или доступна только для чтения
		/// </summary>
		public bool BaseReadOnly
		{
			// Only these three archive states count as read-only; ReplState and FileStorage play
			// no part.
			get { return m_archiveState == DatabaseArchiveStates.Archive || m_archiveState == DatabaseArchiveStates.DetachedArchive || m_archiveState == DatabaseArchiveStates.WithDetachedArchive; }
		}

		/// <summary>
		/// Временный каталог
		/// </summary>
		public string TempFolder
		{
			get { return m_tempFolder; }
		}
		/// <summary>
		/// Каталог офлайн-файлов
		/// </summary>
		public string OfflineFolder
		{
			get { return m_offlineFolder; }
		}
		/// <summary>
		/// Интервал действия сессии
		/// </summary>
		public int SessionTTL
		{
			get { return m_sessionTTL; }
		}

		public int FullTextLanguage
		{
			get { return m_ftLanguage; }
		}

		public bool FullTextEnabled
		{
			get { return m_ftEnabled; }
		}

		public LogStrategyEnum LogStrategy
		{
			get { return m_logStrategy; }
			// The only writable property; its initial value comes from the LogStrategy column in
			// LoadParams.
			set { m_logStrategy = value; }
		}

		public SecurityManager SecurityManager
		{
			get { return securityManager; }
		}

		public string SecuritySchema
		{
			get
			{
				// Serializes the in-memory schema again on every access, so each read returns a
				// new string rather than the text loaded from the database.
				using (var stringWriter = new StringWriter())
				{
					using (XmlWriter xmlWriter = XmlWriter.Create(stringWriter))
					{
						securitySchema.Save(xmlWriter);
					}
					return stringWriter.ToString();
				}
			}
		}

		public IMetadataProvider CardDefs
		{
			get { return cardDefs; }
		}

		public Dictionary<Guid, Guid> FTIndexedSections
		{
			get { return ftIndexedSections; }
		}

		public IsolationLevel IsolationLevel
		{
			// на данный момент фильтрация по правам - не атомарная операция. Работает на уровне карточек
			// если на уровне БД данные изменяет транзакция - возможна проблема. очень редкая, но может появиться
			get { return IsolationLevel.ReadCommitted; }
		}

		public int CommandTimeout
		{
			get { return m_commandTimeout; }
		}

		internal SecurityCache SecurityCache
		{
			get { return securityCache; }
		}
		#endregion

		#region Methods

		/// <summary>
		/// Создает новое подключение к БД
		/// </summary>
		internal DatabaseConnection OpenConnection()
		{
			// Each call creates a new connection, which the caller owns and must dispose (the
			// callers here use using blocks).
			return new DatabaseConnection(this);
		}

		/// <summary>
		/// Проверяет, является ли сессия персональной
		/// </summary>
		/// <param name="userID">Учетная запись пользователя</param>
		public bool HasPersonalLicense(Guid userID)
		{
			// Returns false for every user when the base version is below PersonalLicenseVersion
			// or maxPersonalLicenses was not positive, since the dictionary is then empty.
			return privilegedUsers.ContainsKey(userID);
		}

		internal bool IsLogOperationDisabled(Guid operationId)
		{
			return disabledLogOperations.Contains(operationId);
		}

		internal void LoadLogInfo()
		{
			using (DatabaseConnection conn = OpenConnection())
			{
				// Cleared before any query runs, so if a step below throws, the set is left empty
				// or partly filled.
				disabledLogOperations.Clear();

				// One-column table holding each name from LogSettings.All. It is bulk-copied into
				// #log_names, and all three steps share one connection because a # temporary table
				// exists only in that session.
				DataTable tableData = new DataTable();
				tableData.Columns.AddRange(new [] { new DataColumn("LogName", typeof(string)) });

				foreach (string logName in LogSettings.All)
				{
					tableData.Rows.Add(logName);
				}

				// Order matters: create the temp table, bulk-write the names, then call the
				// procedure.
				using (DatabaseCommand cmd = conn.PrepareCommand(GetSqlStatementCreateTable(), CommandType.Text))
				{
					using (SessionRequest.Current.StartCounter(SessionRequest.Counters.SecuritySqlProcessing))
						cmd.ExecuteNonQuery();
				}

				using (SessionRequest.Current.StartCounter(SessionRequest.Counters.SecuritySqlProcessing))
					conn.WriteToServer(tableData, "#log_names");

				using (DatabaseCommand cmd = conn.PrepareProcedure("dvsys_log_get_disabled_operations"))
				{
					// The reader is not disposed here; cmd.Dispose at the end of the using block
					// disposes it.
					DataReader reader = cmd.ExecuteReader(CommandBehavior.SingleResult);
					while (reader.Read())
					{
						disabledLogOperations.Add(reader.GetGuid("OperationId"));
					}
				}
			}
		}

		#endregion

		#region Loadz

		/// <summary>
		/// Загрузка параметров
		/// </summary>
		private void LoadParams(DatabaseConnection connection)
		{
			using (DatabaseCommand cmd = connection.PrepareProcedure("dvsys_global_get_info"))
			{
				// Считать глобальные параметры
				DataReader reader = cmd.ExecuteReader(CommandBehavior.SingleRow);
				// The procedure must return a row; with no row, GlobalInfoMissing is thrown before
				// any field is set.
				if (!reader.Read())
					throw ExceptionHelper.CreateException(ErrorCodeEnum.GlobalInfoMissing, Resources.Error_BaseGlobalInfoMissing);

				// Считать xml-описание схемы безопасности
				m_securitySchemaXml = reader.GetString("SecuritySchema");

				m_ftLanguage = reader.GetInt32("LCID");

				m_ftEnabled = reader.GetBoolean("FullTextEnabled");

				// Версия БД CalleFen
				m_baseVersion = reader.GetInt32("Version");
				// Интервал действия сесии
				m_sessionTTL = reader.GetInt32("SessionTTL");
				// Стратегия логирования операций
				m_logStrategy = (LogStrategyEnum) reader.GetInt32("LogStrategy");

				m_offlineFolder = reader.GetString("OfflineFilesDir");
				// Byte columns are cast straight to enums, so an unknown stored value passes
				// through without a check.
				m_archiveState = (DatabaseArchiveStates) reader.GetByte("ArchiveState");
				m_replState = (DatabaseReplStates) reader.GetByte("ReplState");
				m_fileStorage = (DatabaseFileStorageTypes) reader.GetByte("FileStorage");
				m_minStreamSize = reader.GetInt32("MinStreamSize", 1);
                m_streamFileTypes = reader.GetString("StreamFileTypes");
			}

			// Checked after the reader is closed. An empty schema stops construction before
			// SecuritySchema.Load would run.
			if (m_securitySchemaXml.Length == 0)
				throw ExceptionHelper.CreateException(ErrorCodeEnum.SecuritySchemaReadError, Resources.Error_SecuritySchemaIsMissing);
		}

		/// <summary>
		/// Загрузка данных о SQL-сервере
		/// </summary>
		private void LoadServerInfo(DatabaseConnection connection)
		{
			using (DatabaseCommand cmd = connection.PrepareProcedure("dvsys_global_get_server_info"))
			{
				DataReader reader = cmd.ExecuteReader(CommandBehavior.SingleRow);
				if (!reader.Read())
				{
					throw ExceptionHelper.CreateException(ErrorCodeEnum.InvalidDatabase);
				}

				// The major version is the text before the first dot: for "15.0.2000.5", sepIndex
				// is 2 and the result is 15. With no dot, or a dot at index 0, the result is 0. A
				// non-numeric prefix makes Int32.Parse throw FormatException.
				string productVersion = reader.GetString("ProductVersion");
				int sepIndex = productVersion.IndexOf('.');
				m_sqlVersion = sepIndex > 0
					? Int32.Parse(productVersion.Substring(0, sepIndex), CultureInfo.InvariantCulture)
					: 0;
			}
		}

		/// <summary>
		/// Загрузка данных о метаданных (карточках)
		/// </summary>
		private IMetadataProvider LoadMetadata(DatabaseConnection connection)
		{
			MetadataProvider cardDescr = new MetadataProvider();

			using (DatabaseCommand cmd = connection.PrepareProcedure("dvsys_cardtype_list"))
			{
				// 1033 is the US English locale ID, fixed here whatever the server or client
				// culture.
				cmd.SetParameter("LocaleID", 1033);
				cmd.SetParameter("AllInfo", true);

				DataReader reader = cmd.ExecuteReader();
				while (reader.Read())
				{
					// Схема описывается XML'ем
					string xmlSchema = reader.GetString("XMLSchema");
					// Each row's XMLSchema is parsed into the one shared provider, so all card
					// types end up in a single MetadataProvider.
					using (XmlReader xr = XmlReader.Create(new StringReader(xmlSchema)))
					{
						Card cardInfo = cardDescr.LoadCard(xr);
						// Gives each card a back-reference to its provider, keyed by the
						// IMetadataProvider type.
						cardInfo.UserData[typeof (IMetadataProvider)] = cardDescr;
					}
				}
			}

			return cardDescr;
		}

		/// <summary>
		/// Загрузка данных об индексированных по полнотексту секциях метаданных
		/// </summary>
		private Dictionary<Guid, Guid> LoadSectionsFTStatus(DatabaseConnection conn)
		{
			Dictionary<Guid, Guid> casheFtSections = new Dictionary<Guid, Guid>();
			using (DatabaseCommand cmd = conn.PrepareProcedure("dvsys_sections_get_ft_status"))
			{
				DataReader reader = cmd.ExecuteReader(CommandBehavior.SingleResult);
				while (reader.Read())
				{
					// Dictionary.Add throws ArgumentException if the procedure returns the same ID
					// twice.
					casheFtSections.Add(reader.GetGuid("ID"), Guid.Empty);
				}
			}
			return casheFtSections;
		}

		/// <summary>
		/// Загружает список пользователей, подключения по которым не тратят персональные лицензии
		/// </summary>
		private Dictionary<Guid, string> GetPrivilegedUsers(DatabaseConnection conn, int maxPersonalLicenses)
		{
			Dictionary<Guid, string> result = new Dictionary<Guid, string>();
			if (m_baseVersion >= PersonalLicenseVersion && maxPersonalLicenses > 0)
			{
				using (DatabaseCommand cmd = conn.PrepareProcedure("dvsys_global_get_privileged_users"))
				{
					DataReader reader = cmd.ExecuteReader(CommandBehavior.SingleResult);
					// Stops after maxPersonalLicenses rows or at the end of the result, whichever
					// comes first. For example, with a limit of 5 and 8 rows, only the first 5 in
					// procedure order are kept. A repeated UserID makes Add throw.
					for (int count = 0; count < maxPersonalLicenses && reader.Read(); count++)
					{
						result.Add(reader.GetGuid("UserID"), null);
					}
				}
			}
			return result;
		}

		private string GetSqlStatementCreateTable()
		{
			// Create temp table
			StringBuilder b = new StringBuilder();
			// Builds a T-SQL batch that creates the session-scoped #log_names table with one
			// nvarchar(32) column, using the database's default collation rather than tempdb's.
			b.AppendLine("BEGIN");
			b.AppendLine("SET NOCOUNT ON");
			b.AppendLine("IF (OBJECT_ID('#log_names') IS NOT NULL)");
			b.AppendLine("DROP TABLE #log_names");
			b.AppendLine("CREATE TABLE #log_names (LogName nvarchar(32) COLLATE database_default)");
			b.AppendLine("END");
			return b.ToString();
		}
		#endregion
	}

	/// <summary>
	/// Команда к серверу БД CalleFen
	/// </summary>
	public sealed class DatabaseCommand : IDisposable
	{
		/// <summary>
		/// Stored without the "@" prefix; SetParameter and GetParameter add it.
		/// </summary>
		private const string ResultParamName = "RETURN_VALUE";

		private DbCommand m_command;
		/// <summary>
		/// Holds the single reader opened by ExecuteReader; any earlier one is disposed when a new
		/// one is opened or when CheckError runs.
		/// </summary>
		private DataReader m_reader = null;
		private CardSection m_section;

		internal DatabaseCommand(DbCommand command)
		{
			m_command = command;

			// Выполнить все хранимые процедуры так, чтобы результат можно было получить
			// в параметре результата
			if (command.CommandType == CommandType.StoredProcedure)
			{
				// Added at construction so that every stored procedure call has a return value
				// that CheckError can read.
				SetParameter(ResultParamName, DbType.Int32, ParameterDirection.ReturnValue);
			}
		}

		/// <summary>
		/// Passed to each DataReader created afterwards, so it must be set before ExecuteReader is
		/// called.
		/// </summary>
		internal CardSection CardSection
		{
			get { return m_section; }
			set { m_section = value; }
		}

		/// <summary>
		/// Disposes the reader before the command and nulls both fields, so a second call does
		/// nothing.
		/// </summary>
		public void Dispose()
		{
			if (m_reader != null)
			{
				m_reader.Dispose();
				m_reader = null;
			}

			if (m_command != null)
			{
				m_command.Dispose();
				m_command = null;
			}
		}

		/// <summary>
		/// Выполнить текущую команду БД
		/// </summary>
		public void ExecuteNonQuery()
		{
			m_command.ExecuteNonQuery();
			// For text commands CheckError does nothing; for stored procedures it throws when the
			// return value is nonzero.
			CheckError();
		}

		/// <summary>
		/// Выполнить SQL-запрос и вернуть первый столбец первой строки результата
		/// </summary>
		public object ExecuteScalar()
		{
			object result = m_command.ExecuteScalar();
			CheckError();
			return result;
		}

		/// <summary>
		/// Выполнить SQL-запрос и вернуть считыватель результата
		/// </summary>
		public DataReader ExecuteReader()
		{
			return ExecuteReader(CommandBehavior.Default);
		}

		/// <summary>
		/// Выполнить SQL-запрос и вернуть считыватель результата
		/// </summary>
		public DataReader ExecuteReader(CommandBehavior commandBehavior)
		{
			// Disposing the previous reader makes any DataReader returned earlier by this command
			// unusable.
			if (m_reader != null)
			{
				m_reader.Dispose();
				m_reader = null;
			}

			m_reader = new DataReader(m_command.ExecuteReader(commandBehavior), m_section);
			return m_reader;
		}

		/// <summary>
		/// Wraps the single result in a Root element: the schema once (if requested), then each
		/// row's XML. CheckError runs only after all rows are read, because it closes the reader.
		/// </summary>
		public string ExecuteXml(bool includeSchema)
		{
			StringBuilder s = new StringBuilder("<Root>");
			DataReader reader = ExecuteReader(CommandBehavior.SingleResult);
			if (includeSchema)
			{
				s.Append(reader.GetXmlSchema());
			}
			while (reader.Read())
			{
				s.Append(reader.GetXmlData(includeSchema));
			}
			CheckError();
			s.Append("</Root>");
			return s.ToString();
		}

		public void CheckError()
		{
			if (m_command.CommandType == CommandType.StoredProcedure)
			{
				if (m_reader != null)
				{
					m_reader.Dispose();
					m_reader = null;
				}

				// The reader is disposed first because ADO.NET fills return and output parameters
				// only after the reader is closed. A null or DBNull value becomes 0 and raises no
				// error; any other value is cast to ErrorCodeEnum and thrown.
				int result = GetInt32Parameter(ResultParamName, 0);
				if (result != 0)
				{
					throw ExceptionHelper.CreateException((ErrorCodeEnum) result);
				}
			}
		}

		/// <summary>
		/// Установить параметр выполнения
		/// </summary>
		/// <param name="paramName">Имя параметра</param>
		/// <param name="paramType">Тип параметра</param>
		/// <param name="paramDirection">Направление параметра</param>
		/// <param name="paramSize">Размер параметра</param>
		/// <param name="paramValue">Значение параметра</param>
		public void SetParameter(string paramName, DbType paramType, ParameterDirection paramDirection, int paramSize,
		                         object paramValue)
		{
			// An existing parameter with the same name is reused, so calling again replaces its
			// type, direction, size and value instead of adding a duplicate.
			paramName = ("@" + paramName);

			DbParameter param;
			if (m_command.Parameters.Contains(paramName))
			{
				param = m_command.Parameters[paramName];
			}
			else
			{
				param = m_command.CreateParameter();
				param.ParameterName = paramName;
				m_command.Parameters.Add(param);
			}

			param.DbType = paramType;
			param.Direction = paramDirection;
			// Every typed overload passes 0 as the size, except the byte[] overloads.
			param.Size = paramSize;
			param.Value = paramValue;
		}

		public void SetParameter(string paramName, DbType paramType, ParameterDirection paramDirection, int paramSize)
		{
			SetParameter(paramName, paramType, paramDirection, paramSize, null);
		}

		public void SetParameter(string paramName, DbType paramType, ParameterDirection paramDirection)
		{
			SetParameter(paramName, paramType, paramDirection, 0, null);
		}

		public object GetParameter(string paramName, object defValue)
		{
			object result = m_command.Parameters[("@" + paramName)].Value;
			// Both null and DBNull map to defValue, so a NULL output value reads back as the
			// default.
			if (result == null || result is DBNull) return defValue;
			return result;
		}

		//
		// byte
		//

		public void SetParameter(string paramName, byte paramValue, ParameterDirection paramDirection)
		{
			SetParameter(paramName, DbType.Byte, paramDirection, 0, paramValue);
		}

		public void SetParameter(string paramName, byte paramValue)
		{
			SetParameter(paramName, paramValue, ParameterDirection.Input);
		}

		public byte GetByteParameter(string paramName, byte defValue)
		{
			return Convert.ToByte(GetParameter(paramName, defValue));
		}

		public byte GetByteParameter(string paramName)
		{
			return GetByteParameter(paramName, 0);
		}

		//
		// short
		//

		public void SetParameter(string paramName, short paramValue, ParameterDirection paramDirection)
		{
			SetParameter(paramName, DbType.Int16, paramDirection, 0, paramValue);
		}

		public void SetParameter(string paramName, short paramValue)
		{
			SetParameter(paramName, paramValue, ParameterDirection.Input);
		}

		public short GetInt16Parameter(string paramName, short defValue)
		{
			return Convert.ToInt16(GetParameter(paramName, defValue));
		}

		public short GetInt16Parameter(string paramName)
		{
			return GetInt16Parameter(paramName, 0);
		}

		//
		// int
		//

		public void SetParameter(string paramName, int paramValue, ParameterDirection paramDirection)
		{
			SetParameter(paramName, DbType.Int32, paramDirection, 0, paramValue);
		}

		public void SetParameter(string paramName, int paramValue)
		{
			SetParameter(paramName, paramValue, ParameterDirection.Input);
		}

		public int GetInt32Parameter(string paramName, int defValue)
		{
			return Convert.ToInt32(GetParameter(paramName, defValue));
		}

		public int GetInt32Parameter(string paramName)
		{
			return GetInt32Parameter(paramName, 0);
		}

		//
		// long
		//

		public void SetParameter(string paramName, long paramValue, ParameterDirection paramDirection)
		{
			SetParameter(paramName, DbType.Int64, paramDirection, 0, paramValue);
		}

		public void SetParameter(string paramName, long paramValue)
		{
			SetParameter(paramName, paramValue, ParameterDirection.Input);
		}

		public long GetInt64Parameter(string paramName, long defValue)
		{
			return Convert.ToInt64(GetParameter(paramName, defValue));
		}

		public long GetInt64Parameter(string paramName)
		{
			return GetInt64Parameter(paramName, 0);
		}

		//
		// bool
		// 

		public void SetParameter(string paramName, bool paramValue, ParameterDirection paramDirection)
		{
			SetParameter(paramName, DbType.Boolean, paramDirection, 0, paramValue);
		}

		public void SetParameter(string paramName, bool paramValue)
		{
			SetParameter(paramName, paramValue, ParameterDirection.Input);
		}

		public bool GetBooleanParameter(string paramName, bool defValue)
		{
			return Convert.ToBoolean(GetParameter(paramName, defValue), CultureInfo.InvariantCulture);
		}

		public bool GetBooleanParameter(string paramName)
		{
			return GetBooleanParameter(paramName, false);
		}

		//
		// string
		//

		public void SetParameter(string paramName, string paramValue, ParameterDirection paramDirection)
		{
			SetParameter(paramName, DbType.String, paramDirection, 0, paramValue);
		}

		public void SetParameter(string paramName, string paramValue)
		{
			SetParameter(paramName, paramValue, ParameterDirection.Input);
		}

		public string GetStringParameter(string paramName, string defValue)
		{
			return Convert.ToString(GetParameter(paramName, defValue));
		}

		public string GetStringParameter(string paramName)
		{
			return GetStringParameter(paramName, string.Empty);
		}

		//
		// Guid
		//

		public void SetParameter(string paramName, Guid paramValue, ParameterDirection paramDirection)
		{
			SetParameter(paramName, DbType.Guid, paramDirection, 0, paramValue);
		}

		public void SetParameter(string paramName, Guid paramValue)
		{
			SetParameter(paramName, paramValue, ParameterDirection.Input);
		}

		public Guid GetGuidParameter(string paramName, Guid defValue)
		{
			object value = GetParameter(paramName, defValue);
			// A non-Guid value is converted through its string form; text that is not a valid Guid
			// makes the Guid constructor throw FormatException.
			return (value is Guid) ? (Guid) value : new Guid(Convert.ToString(value));
		}

		public Guid GetGuidParameter(string paramName)
		{
			return GetGuidParameter(paramName, Guid.Empty);
		}

		//
		// DateTime
		//

		public void SetParameter(string paramName, DateTime paramValue, ParameterDirection paramDirection)
		{
			SetParameter(paramName, DbType.DateTime, paramDirection, 0, paramValue);
		}

		public void SetParameter(string paramName, DateTime paramValue)
		{
			SetParameter(paramName, paramValue, ParameterDirection.Input);
		}

		public DateTime GetDateTimeParameter(string paramName, DateTime defValue)
		{
			return Convert.ToDateTime(GetParameter(paramName, defValue));
		}

		public DateTime GetDateTimeParameter(string paramName)
		{
			// A missing or NULL value reads back as DateTime.MaxValue.
			return GetDateTimeParameter(paramName, DateTime.MaxValue);
		}

		//
		// byte[]
		// 

		public void SetParameter(string paramName, byte[] paramValue, int paramSize, ParameterDirection paramDirection)
		{
			SetParameter(paramName, DbType.Binary, paramDirection, paramSize, paramValue);
		}

		public void SetParameter(string paramName, byte[] paramValue, int paramSize)
		{
			SetParameter(paramName, paramValue, paramSize, ParameterDirection.Input);
		}

		public void SetParameter(string paramName, byte[] paramValue)
		{
			// The size is taken from the array length; a null array throws NullReferenceException
			// here.
			SetParameter(paramName, paramValue, paramValue.Length, ParameterDirection.Input);
		}
	}
}
