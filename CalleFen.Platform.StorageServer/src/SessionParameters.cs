using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Diagnostics;
using System.Security.Principal;
using System.Security.Permissions;
using System.Threading;

using CalleFen.Platform.StorageServer;
using CalleFen.Platform.StorageServer.Constants;
using CalleFen.Platform.StorageServer.Database;
using CalleFen.Platform.StorageServer.Extensibility;
using CalleFen.Platform.StorageServer.Helpers;
using CalleFen.Platform.StorageServer.Licensing;
using AppSettings = CalleFen.Platform.StorageServer.Constants.AppSettings;
using CalleFen.Platform.StorageServer.Methods;
using System.IO;
using CalleFen.Platform.Security.AccessControl;
using System.Xml;

namespace CalleFen.Platform.StorageServer
{
	/// <summary>
	/// Параметры текущего сеанса работы.
	/// </summary>
	public sealed class SessionParameters : IDisposable
	{
		#region Private constants

		/// <summary>
		/// Интервал обновления данных о сессии в базе данных в минутах.
		/// </summary>
		private const int TouchInterval = 5;

		#endregion

		#region Private fields

		private readonly DatabaseParameters baseParams;
		private readonly IApplication application;

		private Guid m_sessionID;				// ID сессии
		private UserInfo m_user;				// информация о пользователе
		private SecurityIdentifier m_userSid;	// Sid учетной записи пользователя
		private string m_userAccount;			// имя учетной записи пользователя
		private Guid m_userID;					// ID пользователя в базе данных
		private Guid employeeID;				// ID сотрудника в базе данных
		private string m_userComputer;			// компьютер, с которого выполнил вход пользователь
		private Guid m_appID;					// ID лицензируемой программы
		private string m_computerAddress;		// адрес компьютера, с которого выполнил вход пользователь
		private int m_localeID;					// текущая локализация пользователя
		private int m_clientVersion;			// версия используемого клиента вхранилища
		private bool m_useCompression;			// признак использования компрессии BLOB-данных
		private bool m_storePageInDb;			// признак выделения страницы в базе данных, иначе - файловый кэш
		private int m_pageSize;					// размер страницы в байтах
		private int m_fileBlockSize;			// размер блока файла по умолчанию в килобайтах
		private int m_minCompressSize;			// минимальный размер блока для компрессии
		private LogStrategyEnum m_logStrategy;	// стратегия логирования
		private bool m_useCounters;				// признак использования счетчиков производительности
		private bool m_returnAllTypeInfo;		// признак выдачи полной информации о типах (для отладки)
		private bool m_temporary;				// признак временного подключения (не попадает в базу данных)
		private bool useStreaming;

		private FileChecker m_fileChecker;		// проверка использования файлов объектами данных

		private DateTime m_lastTouch;			// время последней операции
		private DateTime m_savedLastTouch;		// время сохранения в базе данных
		private TimeSpan m_touchInterval;		// интервал между сохранениями в базе данных

		private bool closing;					// метод CloseSession был вызван

		#endregion

		#region Constructors

		/// <summary>
		/// Конструктор параметров сеанса для нового подключения.
		/// Если настройки не заданы, подключение временное. Идентификатор сеанса -- случайное значение. 
		/// </summary>
		/// <param name="baseParams">Параметры базы данных.</param>
		internal SessionParameters(
				IApplication application,
				DatabaseParameters baseParams,
				SessionSettings settings)
		{
			this.application = application;
			this.baseParams = baseParams;
			// A new session always gets a fresh random ID. It is set before CreateUserInfo, which
			// starts a request for this object.
			this.m_sessionID = Guid.NewGuid();
			// The session stays temporary until the settings are known, so nothing is written to
			// the database while user info is being built and checked.
			this.m_temporary = true;
			this.m_user = CreateUserInfo();

			// A user who is not a system user is rejected here, before any settings are read or
			// any session row is created.
			CheckUserInfo();

			// When there are no settings, the session stays temporary: no session row is inserted,
			// no employee lookup runs, and AppID, ComputerName and ClientVersion keep their
			// default values.
			m_temporary = (settings == null);

			// The defaults must come first, because SetSettingsInternal falls back to the current
			// field values when a key is missing.
			SetDefaultSettings();

			if (!m_temporary)
			{
				// Passing true applies the fields that are allowed only at start-up: AppID,
				// computer name and address, locale and client version.
				SetSettingsInternal(settings, true);

				// The employee lookup runs after the session row is committed. A locked employee
				// therefore throws only after the row already exists, so the row is closed again.
				CreateSession();
				try
				{
					LoadEmployeeId();
				}
				catch
				{
					CloseSession();
					throw;
				}
			}

			StorageServerTrace.Runtime.TraceEvent(TraceEventType.Verbose, 0,
				Resources.SessionCreated, m_sessionID, m_userAccount, m_userComputer);
		}

		/// <summary>
		/// Конструктор параметров сеанса для восстановления существующей сессии.
		/// При проверке владельца пользователь должен совпадать с пользователем, который
		/// инициировал открытие сеанса.
		/// </summary>
		/// <param name="baseParams">Параметры базы данных.</param>
		/// <param name="sessionID">Идентификатор сеанса.</param>
		/// <param name="checkOwner">Признак проверки текущего пользователя на совпадение с открывшим сеанс</param>
		internal SessionParameters(
				IApplication application,
				DatabaseParameters baseParams,
				System.Guid sessionID,
				bool checkOwner)
		{
			this.application = application;
			this.baseParams = baseParams;
			this.m_sessionID = sessionID;
			this.m_user = CreateUserInfo();

			CheckUserInfo();

			// A restored session is never temporary, because it must already exist as a row in the
			// database.
			m_temporary = false;

			// LoadSession overwrites the identity fields with the stored values, but the page,
			// compression and logging settings stay at their defaults.
			SetDefaultSettings();
			LoadSession(checkOwner);
			// Passing true skips the locked-employee check, so a session that is already open
			// keeps working after the employee is locked.
			LoadEmployeeId(true);
			
			StorageServerTrace.Runtime.TraceEvent(TraceEventType.Verbose, 0,
				Resources.SessionRestored, m_sessionID, m_userAccount, m_userComputer);
		}

		#endregion

		#region Public properties

		internal IApplication Application
		{
			get { return application; }
		}

		/// <summary>
		/// Параметры базы данных.
		/// </summary>
		public DatabaseParameters Base
		{
			get { return baseParams; }
		}

		/// <summary>
		/// ID сессии.
		/// </summary>
		public Guid SessionID
		{
			get { return m_sessionID; }
		}

		/// <summary>
		/// Информация о текущем пользователе.
		/// </summary>
		public UserInfo User
		{
			get { return m_user; }
		}

		/// <summary>
		/// SID учетной записи текущего пользователя.
		/// </summary>
		public SecurityIdentifier UserSid
		{
			get { return m_userSid; }
		}

		/// <summary>
		/// Имя учетной записи пользователя, от имени которой был открыт сеанс.
		/// </summary>
		public string UserAccount
		{
			get { return m_userAccount; }
		}

		/// <summary>
		/// ID пользователя в базе данных.
		/// </summary>
		public Guid UserID
		{
			get { return m_userID; }
		}

		// Идентификатор сотрудника.
		public Guid EmployeeID
		{
			get { return employeeID; }
		}

		/// <summary>
		/// Компьютер, на котором был выполнен вход пользователя.
		/// </summary>
		public string UserComputer
		{
			get { return m_userComputer; }
		}

		/// <summary>
		/// Адрес компьютера, с которого был выполнен вход пользователя.
		/// </summary>
		public string ComputerAddress
		{
			get { return m_computerAddress; }
		}

		/// <summary>
		/// Версия используемого в данный момент клиента хранилища.
		/// </summary>
		public int ClientVersion
		{
			get { return m_clientVersion; }
		}

		/// <summary>
		/// Код локализации пользователя.
		/// </summary>
		public int LocaleID
		{
			get { return m_localeID; }
		}

		/// <summary>
		/// Признак использования компрессии BLOB-данных.
		/// </summary>
		public bool UseCompression
		{
			get { return m_useCompression; }
		}

		/// <summary>
		/// Признак размещения страниц данных в базе данных (используя параметры приложения этот
		/// признак будет задан по умолчанию -- с помощью метода SetSettings его можно
		/// переопределить для данного сеанса работы).
		/// </summary>
		public bool StorePageInDb
		{
			get { return m_storePageInDb; }
		}

		/// <summary>
		/// Размер страницы в байтах.
		/// </summary>
		public int PageSize
		{
			get { return m_pageSize; }
		}

		/// <summary>
		/// Размер блока для вычисления пути к файлу в килобайтах.
		/// </summary>
		public int FileBlockSize
		{
			get { return m_fileBlockSize; }
		}

		/// <summary>
		/// Минимальный размер данных для компрессии.
		/// </summary>
		public int MinCompressSize
		{
			get { return m_minCompressSize; }
		}

		/// <summary>
		/// Стратегия ведения лога событий.
		/// </summary>
		public LogStrategyEnum LogStrategy
		{
			get { return m_logStrategy; }
		}

		/// <summary>
		/// Признак использования счетчиков производительности.
		/// </summary>
		public bool UseCounters
		{
			get { return m_useCounters; }
		}

		/// <summary>
		/// Признак выдачи полной информации о типах.
		/// </summary>
		public bool ReturnAllTypeInfo
		{
			get { return m_returnAllTypeInfo; }
		}

		/// <summary>
		/// Время последней операции.
		/// </summary>
		public DateTime LastTouch
		{
			get { return m_lastTouch; }
		}

		/// <summary>
		/// Признак временного подключения.
		/// </summary>
		internal bool Temporary
		{
			get { return m_temporary; }
		}

		/// <summary>
		/// Специальный объект для проверки удаляемых объектов данных на наличие использования
		/// связанных с ними объектов файлов, связанных по внешним ключам.
		/// </summary>
		internal FileChecker FileChecker
		{
			get
			{
				// Created on first use and cached, without locking, for the rest of the session.
				if (m_fileChecker == null)
				{
					m_fileChecker = new FileChecker(baseParams);
				}
				return m_fileChecker;
			}
		}

		#endregion

		#region Internal methods

		/// <summary>
		/// Обновить дату и время использования сессии.
		/// </summary>
		/// <param name="checkOwner">Требуется ли проверка, что сессию начал тот же, кто завершает</param>
		internal void UpdateSession(bool checkOwner)
		{
			// Проверим, что тот же пользователь использует сессию
			if (checkOwner)
			{
				// This check throws before the touch, so a foreign caller never refreshes the
				// session's last access time.
				CheckOwner();
			}

			// Обновим информацию в базе данных, если с прошлого обновления прошло более 'интервала обновления'
			if (DateTime.Now.Subtract(m_savedLastTouch) > m_touchInterval)
			{
				using (DatabaseConnection conn = baseParams.OpenConnection())
				{
					using (DatabaseCommand cmd = conn.PrepareProcedure("dvsys_session_touch"))
					{
						cmd.SetParameter("SessionID", m_sessionID);
						cmd.ExecuteNonQuery();
					}
					m_savedLastTouch = DateTime.Now;
				}
			}

			// Сохраним текущее время
			m_lastTouch = DateTime.Now;
		}

		internal SessionRequest StartRequest()
		{
			return new SessionRequest(this, String.Empty);
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Задать значения параметров сессии по умолчанию.
		/// </summary>
		private void SetDefaultSettings()
		{
			// 1033 is a locale code. Both kinds of session overwrite it later, either from the
			// settings or from the stored row.
			m_localeID = 1033;
			m_useCompression = true;
			// Page size default. The PageSize property is documented in bytes, but the default is
			// 64.
			m_pageSize = 64;
			// File block size, documented in kilobytes.
			m_fileBlockSize = 128;
			m_minCompressSize = 4;
			m_logStrategy = baseParams.LogStrategy;

			// Must run after m_user has been created. A restored session later replaces the
			// account name with the one stored in its row.
			m_userAccount = m_user.UserName;
			m_userSid = m_user.SecurityContext.User;

			m_useCounters = AppSettings.GetBooleanSetting(Application, "PerfCounters");
			m_returnAllTypeInfo = AppSettings.GetBooleanSetting(Application, "ReturnAllTypeInfo");
			m_storePageInDb = AppSettings.GetBooleanSetting(Application, "StorePageInDatabase");
			useStreaming = AppSettings.GetBooleanSetting(Application, "UseStreaming", true);

			m_lastTouch = DateTime.Now;
			m_savedLastTouch = DateTime.Now;
			// The touch interval is one tenth of SessionTTL, capped at TouchInterval. A TTL of 20
			// gives 2 minutes, and a TTL of 120 gives 5 minutes.
			double interval = baseParams.SessionTTL / 10.0;
			m_touchInterval = TimeSpan.FromMinutes(interval < TouchInterval
												? interval : TouchInterval);
		}

		/// <summary>
		/// Установить параметры сессии
		/// </summary>
		/// <param name="settings">Настройки сессии</param>
		public void SetSettings(SessionSettings settings)
		{
			//Monitor - потому что можно синхронизировать и по таблице dvsys_sessions через committablerecordlock
			lock (this)
			{
				SetSettingsInternal(settings, false);
			}
		}

		/// <summary>
		/// settings must not be null. Each value falls back to the current field when its key is
		/// missing, so the order of defaults and overrides matters.
		/// </summary>
		private void SetSettingsInternal(SessionSettings settings, bool initialization)
		{
			// Настроки, которые может устанавливать не только администратор.
			{
				// Any user may change these, and so can a client after start-up through
				// SetSettings.
				m_useCompression = settings.GetBooleanValue("Compression", m_useCompression);
				m_storePageInDb = settings.GetBooleanValue("StorePageInDatabase", m_storePageInDb);
				m_pageSize = settings.GetInt32Value("PageSize", m_pageSize);
				m_fileBlockSize = settings.GetInt32Value("FileBlockSize", m_fileBlockSize);
				m_minCompressSize = settings.GetInt32Value("MinCompressSize", m_minCompressSize);
			}

			// The identity fields are read only when the session starts. Later SetSettings calls
			// cannot change the AppID, computer or version.
			if (initialization)
			{
				// настройки, передаваемые только при инициализации - со стороны клиента изменены быть не могут

				m_appID = settings.GetGuidValue("AppID");
				m_userComputer = settings.GetStringValue("ComputerName");
				m_computerAddress = settings.GetStringValue("ComputerAddress");
				// No fallback value is passed for these keys, so the default set earlier is not
				// kept for them.
				m_localeID = settings.GetInt32Value("LocaleID");
				m_clientVersion = settings.GetInt32Value("ClientVersion");

			}

			// настройки, которые может устанавливать только администратор
			if (m_user.IsAdmin)
			{
				m_logStrategy = (LogStrategyEnum)settings.GetInt32Value("Logging", (int)m_logStrategy);
			}
		}


		/// <summary>
		/// Получение настроек сессии
		/// </summary>
		public SessionSettings GetSettings()
		{
			// lock (this) - потому что можно синхронизировать и по таблице dvsys_sessions через commit-lock
			lock (this)
			{
				SessionSettings settings = new SessionSettings();
				// The signed license is fetched on every call, so the feature, language and expiry
				// values always reflect the current license.
				SignedLicense license = ApplicationHelper.GetSignedLicense(Application);

				// Сформируем строковой список ID лицензируемых функций, которыми
				// может пользоваться текущий пользователь.
				StringBuilder featureList = new StringBuilder();
				foreach (Feature feature in license.Features)
				{
					// Features with an empty ID are left out. The other IDs are joined with spaces
					// in the braced upper-case form {XXXXXXXX-...}.
					if (feature.Id == Guid.Empty) continue;
					if (featureList.Length > 0) featureList.Append(' ');
					featureList.Append(feature.Id.ToString("B").ToUpper());
				}

				// Сформируем строковой список ID лицензируемых локализаций, которыми
				// может пользоваться текущий пользователь.
				StringBuilder localeList = new StringBuilder();
				// The language codes are joined with spaces, for example "1033 1049".
				foreach (int localeID in license.Languages.Keys)
				{
					if (localeList.Length > 0) localeList.Append(' ');
					localeList.Append(localeID.ToString());
				}

				string licenseXml = String.Empty;

				License coreLicense = license.GetLicense();
				using (MemoryStream stream = new MemoryStream())
				using (XmlTextWriter writer = new XmlTextWriter(stream, Encoding.UTF8))
				{
					coreLicense.Save(writer);

					// The stream is rewound before reading, so the reader sees the whole document
					// that the license wrote.
					using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
					{
						stream.Position = 0;
						stream.Flush();
						licenseXml = reader.ReadToEnd();
					}
				}

				// Values flagged true are server-reported. The group below them has no flag and
				// mirrors the settings the client may change.
				settings.SetValue("AccountName", m_userAccount, true);
				settings.SetValue("UserID", m_userID, true);
				settings.SetValue("EmployeeID", employeeID, true);
				settings.SetValue("ComputerName", m_userComputer, true);
				settings.SetValue("ComputerAddress", m_computerAddress, true);
				settings.SetValue("LocaleID", m_localeID, true);
				settings.SetValue("IsAdmin", m_user.IsAdmin, true);
				settings.SetValue("IsSecurityAdmin", m_user.IsSecurityAdmin, true);
				settings.SetValue("IsPowerUser", m_user.IsPowerUser, true);
				settings.SetValue("IsArchiveOperator", m_user.IsArchiveOperator, true);
				settings.SetValue("IsSQCreator", m_user.IsSearchQueryCreator, true);
				settings.SetValue("ServerVersion", baseParams.ServerVersion, true);
				settings.SetValue("ClientVersion", m_clientVersion, true);
				settings.SetValue("BaseVersion", baseParams.Version, true);
				settings.SetValue("BaseName", baseParams.Name, true);
				settings.SetValue("BaseReadOnly", baseParams.BaseReadOnly, true);
				settings.SetValue("ReplState", (int)baseParams.ReplState, true);
				settings.SetValue("FullTextSearchEnabled", baseParams.FullTextEnabled);
				settings.SetValue("Features", featureList.ToString(), true);
				settings.SetValue("Languages", localeList.ToString(), true);
				settings.SetValue("ExpirationDate", license.Expiration, true);
				settings.SetValue("UpdateLimit", license.UpdateLimit, true);
				settings.SetValue("License", licenseXml, true);
				
				settings.SetValue("UseStreaming", useStreaming);
				settings.SetValue("Compression", m_useCompression);
				settings.SetValue("StorePageInDatabase", m_storePageInDb);
				settings.SetValue("PageSize", m_pageSize);
				settings.SetValue("FileBlockSize", m_fileBlockSize);
				settings.SetValue("MinCompressSize", m_minCompressSize);
				settings.SetValue("Logging", (int)m_logStrategy);

				return settings;
			}
		}

		/// <summary>
		/// Создать новую сессию.
		/// </summary>
		private void CreateSession()
		{
			// Проверим, является ли текущий пользователь пользователем CalleFen
			if (!SecurityMethods.CheckDatabaseAccess(m_user, baseParams.BaseReadOnly))
			{
				// К базе данных нет доступа: текущий пользователь не является пользователем CalleFen
				throw ExceptionHelper.CreateException(ErrorCodeEnum.AccessDenied,
					Resources.Error_NotCalleFenUser, m_user.UserName);
			}

			// All the checks and the insert run in one transaction. Any throw before the commit
			// leaves no session row behind.
			using (DatabaseConnection conn = baseParams.OpenConnection())
			{
				conn.BeginTransaction();

				// Прочитаем глобальную информацию о базе данных
				using (DatabaseCommand cmdGlobalInfo = conn.PrepareStatement("SELECT [Disabled] FROM [dbo].[dvsys_globalinfo]"))
				{
					// The session is refused when the global info row is missing or its Disabled
					// flag is set.
					DataReader reader = cmdGlobalInfo.ExecuteReader(CommandBehavior.SingleRow);

					// Если не удалось прочитать глобальную информацию о базе данных
					if (!reader.Read()) throw ExceptionHelper.CreateException(ErrorCodeEnum.GlobalInfoMissing,
						Resources.Error_BaseGlobalInfoMissing);
					

					// Если база данных не используется, то ее нельзя открыть
					if (reader.GetBoolean(0)) throw ExceptionHelper.CreateException(ErrorCodeEnum.SessionDenied);
				}

				// Получим идентификатор пользователя
				using (DatabaseCommand cmdGetUserID = conn.PrepareProcedure("dvsys_user_get_id"))
				{
					cmdGetUserID.SetParameter("AccountName", m_userAccount);
					cmdGetUserID.SetParameter("UserID", DbType.Guid, ParameterDirection.Output);
					cmdGetUserID.ExecuteNonQuery();
					m_userID = cmdGetUserID.GetGuidParameter("UserID");
				}

				// Проверить истечение срока действия лицензии
				if (m_appID != Guid.Empty)
				{
					if (DateTime.Now > ApplicationHelper.GetSignedLicense(Application).GetFeatureExpirationDate(m_appID))
						throw ExceptionHelper.CreateException(ErrorCodeEnum.LicenseExpired);
				}

				// Проверка ограничения на количество подключений.
				// Если условия не выполняются, то подключение не создается.
				if (!CheckSessions(conn))
				{
					throw ExceptionHelper.CreateException(ErrorCodeEnum.ConnectionLimit);
				}

				// Проверка ограничения на количество серверов. 
				// Если условия не выполняются, то подключение не создается.
				if (!CheckServers(conn))
				{
					throw ExceptionHelper.CreateException(ErrorCodeEnum.ServerLimit);
				}

				// Создадим сессию
				using (DatabaseCommand cmdNew = conn.PrepareStatement(
					"INSERT [dbo].[dvsys_sessions] WITH(ROWLOCK) " +
					"(SessionID, UserID, AppID, LocaleID, LoginTime, LastAccessTime, ComputerName, ComputerAddress, ClientVersion, ServerName) " +
					"VALUES (@SessionID, @UserID, @AppID, @LocaleID, GETDATE(), GETDATE(), @ComputerName, @ComputerAddress, @ClientVersion, @ServerName)"))
				{
					cmdNew.SetParameter("SessionID", m_sessionID);
					cmdNew.SetParameter("UserID", m_userID);
					cmdNew.SetParameter("AppID", m_appID);
					cmdNew.SetParameter("LocaleID", m_localeID);
					cmdNew.SetParameter("ComputerName", m_userComputer);
					cmdNew.SetParameter("ComputerAddress", m_computerAddress);
					cmdNew.SetParameter("ClientVersion", m_clientVersion);
					// Server names are stored in upper case so that later comparisons with this
					// machine's name match.
					cmdNew.SetParameter("ServerName", Environment.MachineName.ToUpper());
					cmdNew.ExecuteNonQuery();
				}

				// Получим информацию о сессии, чтобы завершить установку соединения
				using (DatabaseCommand cmdGetSessionInfo = conn.PrepareStatement(
					"SELECT CASE WHEN [UserID] = @UserID AND [AppID] = @AppID AND [ComputerName] = @ComputerName AND " +
					"[ServerName] = @ServerName THEN 1 ELSE 0 END FROM [dbo].[dvsys_sessions] WITH(NOLOCK) " +
					"WHERE [SessionID] = @SessionID"))
				{
					cmdGetSessionInfo.SetParameter("SessionID", m_sessionID);
					cmdGetSessionInfo.SetParameter("UserID", m_userID);
					cmdGetSessionInfo.SetParameter("AppID", m_appID);
					cmdGetSessionInfo.SetParameter("ComputerName", m_userComputer);
					cmdGetSessionInfo.SetParameter("ServerName", Environment.MachineName.ToUpper());
					if ((int)cmdGetSessionInfo.ExecuteScalar() != 1)
						throw ExceptionHelper.CreateException(ErrorCodeEnum.InvalidBase);
				}

				conn.CommitTransaction();
			}
		}

		/// <summary>
		/// Проверить количество текущих подключений в базе данных.
		/// </summary>
		/// <param name="conn">Соединение с базой данных, в которой хранятся учетные записи пользователей.</param>
		/// <returns>True -- количество подключений не превышает допустимое,
		/// false -- количество подключений превышает допустимое.</returns>
		private bool CheckSessions(DatabaseConnection conn)
		{
			// A limit of -1 means unlimited, and the count check runs only when at least one limit
			// is set.
			bool result = true;

			bool hasPersonalLicense = false;
			// A user with a personal license is exempt from the global limit only when none of
			// that user's sessions is on a different computer.
			if (baseParams.HasPersonalLicense(m_userID))
			{
				string cmdText = "SELECT CASE WHEN EXISTS(SELECT * FROM [dbo].[dvsys_sessions] WITH(NOLOCK) " +
					"WHERE [UserID] = @UserID AND UPPER([ComputerName]) <> UPPER(@ComputerName)) THEN 0 ELSE 1 END";

				using (DatabaseCommand cmd = conn.PrepareStatement(cmdText))
				{
					cmd.SetParameter("UserID", m_userID);
					cmd.SetParameter("ComputerName", m_userComputer);
					if ((int)cmd.ExecuteScalar() == 1) hasPersonalLicense = true;
				}
			}

			// Получим информацию об ограничениях на число подключений из лицензии
			SignedLicense license = ApplicationHelper.GetSignedLicense(Application);
			int allowedConnections = hasPersonalLicense ? -1 : license.AllowedConnections;
			int allowedAppConnections = m_appID == Guid.Empty ? -1 : license.GetFeatureConnections(m_appID);

			// Если есть какие-нибудь ограничения, то сделаем проверку
			if (allowedConnections != -1 || allowedAppConnections != -1)
			{
				StringBuilder cmdText = new StringBuilder();
				// Connections are counted as distinct pairs of user and computer, leaving out the
				// caller's own pair. Reconnecting from the same computer therefore never takes
				// another slot.
				cmdText.AppendLine("SELECT COUNT(DISTINCT " +
					"CASE WHEN tSess.UserID = @UserID AND UPPER(tSess.ComputerName) = UPPER(@ComputerName) THEN NULL " +
					"ELSE (CAST(tSess.UserID AS varchar(36)) + UPPER(tSess.ComputerName)) END) [All]");
				// Distinct privileged users that have sessions. They are subtracted from the
				// total, up to the number of licensed personal slots.
				cmdText.AppendLine("	,COUNT(DISTINCT CAST(tPriv.UserID AS varchar(36))) [Priv]");
				if (allowedAppConnections != -1)
				{
					cmdText.AppendLine("	,COUNT(DISTINCT CASE WHEN tSess.AppID = @AppID AND " +
						"NOT (tSess.UserID = @UserID AND UPPER(tSess.ComputerName) = UPPER(@ComputerName)) " +
						"THEN (CAST(tSess.UserID AS varchar(36)) + UPPER(tSess.ComputerName)) ELSE NULL END) [App]");
				}
				cmdText.AppendLine("FROM dbo.dvsys_sessions tSess WITH(NOLOCK)");
				cmdText.AppendLine("LEFT JOIN dbo.dvsys_privileged_users tPriv WITH(NOLOCK) ON tPriv.UserID = tSess.UserID");

				using (DatabaseCommand cmd = conn.PrepareStatement(cmdText.ToString()))
				{
					if (allowedAppConnections != -1)
					{
						cmd.SetParameter("AppID", m_appID);
					}
					cmd.SetParameter("UserID", m_userID);
					cmd.SetParameter("ComputerName", m_userComputer);

					// Выполним проверку
					DataReader reader = cmd.ExecuteReader(CommandBehavior.SingleRow);
					if (!reader.Read()) throw ExceptionHelper.CreateException(ErrorCodeEnum.InvalidBase,
						Resources.Error_InvalidBase, baseParams.Name);

					// Определим текущее количество подключений
					int connectionCount = reader.GetInt32("All");
					int privilegedCount = reader.GetInt32("Priv");
					int appCount = allowedAppConnections != -1 ? reader.GetInt32("App") : 0;
					int privilegedAllowedConnections = license.GetFeatureConnections(SystemFeatures.PersonalLicenses);
					// The privileged count is capped at the licensed slots, or at 0 when that
					// value is 0 or less. For example, 3 privileged users with 2 slots subtract 2.
					if (privilegedCount > privilegedAllowedConnections) privilegedCount = privilegedAllowedConnections > 0 ? privilegedAllowedConnections : 0;
					connectionCount = connectionCount - privilegedCount;

					// Проверим, не превышает ли текущее количество подключений допустимое (PROGR-11956)
					if ((allowedConnections != -1 && connectionCount >= allowedConnections) ||
						(allowedAppConnections != -1 && appCount >= allowedAppConnections))
						result = false;
				}
			}

			return result;
		}

		#region CheckServers

		/// <summary>
		/// Проверка ограничения на число серверов в базе данных.
		/// </summary>
		/// <param name="conn">Соединение с базой.</param>
		/// <returns>True если ограничений нет, false иначе.</returns>
		public bool CheckServers(DatabaseConnection conn)
		{
			bool result = true;

			SignedLicense license = ApplicationHelper.GetSignedLicense(Application);
			int serverCount = license.GetFeatureConnections(SystemFeatures.ConcurrentServers);

			// A negative server allowance is treated as one server.
			if(serverCount < 0)
			{
				serverCount = 1;
			}

			// Only servers other than this machine are counted. With an allowance of 1, any other
			// server that has an open session blocks this one.
			using (DatabaseCommand cmd = conn.PrepareStatement("SELECT COUNT(DISTINCT [ServerName]) " +
				"FROM [dbo].[dvsys_sessions] WITH(NOLOCK) " +
				"WHERE [ServerName] <> @ServerName"))
			{
				cmd.SetParameter("ServerName", Environment.MachineName.ToUpper());

				// Выполним проверку
				DataReader reader = cmd.ExecuteReader(CommandBehavior.SingleRow);

				if (!reader.Read()) throw ExceptionHelper.CreateException(ErrorCodeEnum.InvalidBase,
					Resources.Error_InvalidBase, baseParams.Name);

				// Определим количество серверов на которых уже работает база
				int currentServerCount = reader.GetInt32(0);

				if(serverCount <= currentServerCount)
				{
					result = false;
				}
			}

			return result;
		}

		#endregion CheckServers

		/// <summary>
		/// Загрузить информацию о сессии пользователя.
		/// </summary>
		private void LoadSession(bool checkOwner)
		{
			using (DatabaseConnection conn = baseParams.OpenConnection())
			using (DatabaseCommand cmd = conn.PrepareProcedure("dvsys_session_get_info"))
			{
				cmd.SetParameter("SessionID", m_sessionID);
				DataReader reader = cmd.ExecuteReader(CommandBehavior.SingleRow);
				if (!reader.Read())
				{
					// The session no longer exists in the database.
					throw ExceptionHelper.CreateException(ErrorCodeEnum.InvalidSession);
				}
				// This replaces the defaults and the account name taken from the current user, so
				// CheckOwner compares against the account that opened the session.
				m_userID = reader.GetGuid("UserID");
				m_appID = reader.GetGuid("AppID");
				m_localeID = reader.GetInt32("LocaleID");
				m_userAccount = reader.GetString("AccountName");
				m_userComputer = reader.GetString("ComputerName");
				m_computerAddress = reader.GetString("ComputerAddress");
				m_clientVersion = reader.GetInt32("ClientVersion");
			}

			// Проверим, что тот же пользователь использует сессию
			if (checkOwner)
			{
				CheckOwner();
			}
		}


		private void CheckOwner()
		{
			// Account names are compared without regard to case.
			if (m_userAccount.ToLower() != m_user.UserName.ToLower())
			{
				// Сессия была открыта другим пользователем.
				throw ExceptionHelper.CreateException(ErrorCodeEnum.InvalidSessionOwner);
			}
		}

		/// <summary>
		/// Проверить информацию о текущем пользователе.
		/// </summary>
		private void CheckUserInfo()
		{
			// Проверить, является ли текущий пользователь пользователем системы.
			if (!m_user.IsUser)
			{
				throw ExceptionHelper.CreateException(ErrorCodeEnum.AccessDenied);
			}
		}
		#endregion

		#region CloseSession

		/// <summary>
		/// Закрыть сессию.
		/// </summary>
		internal void CloseSession()
		{
			// A re-entrant call made while a close is running returns at once. If the close
			// throws, the flag stays set, and later calls do nothing.
			if (closing)
				return;

			closing = true;

			// A request is started when none is current, so that the current request can supply a
			// connection.
			if (SessionRequest.Current == null)
				StartRequest();

			CloseSession(SessionRequest.Current.Connection);

			closing = false;
		}

		/// <summary>
		/// Закрыть сессию.
		/// </summary>
		/// <param name="conn">Соединение.</param>
		private void CloseSession(DatabaseConnection conn)
		{
			// Удаляем все курсоры
			List<CursorState> cursors = CursorMethods.GetList(conn, m_sessionID);
			// Cursor files are cleaned up before the session row is closed. Static cursors kept in
			// database pages have no files, and other cursor kinds are skipped.
			foreach (CursorState ci in cursors)
			{
				// Для статического курсора
				if (ci.Type == CursorKindEnum.STATIC &&
					(ci.Flags & CursorFlagEnum.DbPageStorage) == 0)
				{
					CursorMethods.DeleteCursorFiles(ci.ID, (uint)ci.Misc);
				}
				// Динамический курсор
				else if (ci.Type == CursorKindEnum.DYNAMIC)
				{
					// Закроем хранимые файлы в томах
					CursorMethods.DeleteFileCursor(conn, ci.ID, ci.Flags);
				}
			}

			using (DatabaseCommand cmdSessionClose = conn.PrepareProcedure("dvsys_session_close"))
			{
				cmdSessionClose.SetParameter("SessionID", m_sessionID);
				cmdSessionClose.ExecuteNonQuery();
			}
		}

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
		}

		#endregion

		private UserInfo CreateUserInfo()
		{
			// The user's principal is resolved inside a request bound to this session.
			using (new SessionRequest(this, null))
			{
				System.Security.Principal.WindowsPrincipal ntPrincipal = ApplicationHelper.GetUser(Application);
				SecurityContext securityContext = baseParams.SecurityManager.CreateSecurityContext(
					(WindowsIdentity)ntPrincipal.Identity);
				return new UserInfo(ntPrincipal, securityContext);
			}
		}

		#region Работа с сотрудником

		private void LoadEmployeeId()
		{
			LoadEmployeeId(false);
		}

		// Если сессия уже существует (восстанавливается), блокировка сотрудника не проверяется.
		private void LoadEmployeeId(bool sessionExists)
		{
			// The request is created for its side effect of becoming the current one, and it is
			// not disposed here.
			new SessionRequest(this, null);

			EmployeeInfo employeeInfo = new EmployeeInfo(Guid.Empty, EmployeeStatus.Active);
			// The first extension that provides employee info wins. An extension that fails is
			// traced and skipped, and if no extension answers, the ID stays empty and the status
			// Active.
			foreach (string extensionName in Application.Extensions.AllKeys)
			{
				try
				{
					using (StorageServerExtension extension = ApplicationHelper.GetExtension(Application, extensionName))
					{
						IUserInfoExtension employeeInfoProvider = extension as IUserInfoExtension;
						if (employeeInfoProvider != null)
						{
							employeeInfo = employeeInfoProvider.GetEmployeeInfo();
							break;
						}
					}
				}
				catch (Exception exception)
				{
					StorageServerTrace.Runtime.TraceEvent(TraceEventType.Error, 0,
						Resources.Error_InitializeUserInfoExtension,
						extensionName, exception.Message);
				}
			}

			employeeID = employeeInfo.Id;

			// выявлены ограничения использования БД для данного сотрудника
			if (!sessionExists && employeeInfo.Id != Guid.Empty
				&& employeeInfo.Status == EmployeeStatus.Locked)
			{
				throw ExceptionHelper.CreateException(ErrorCodeEnum.EmployeeLocked);
			}
		}
		#endregion

	}
}
