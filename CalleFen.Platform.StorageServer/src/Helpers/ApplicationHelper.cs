/*
 * Caches per-application objects in AppState: the signed license, one DatabaseParameters per base
 * under the key "Database_" plus the base name, and each SessionParameters under its session ID
 * string. Every method that reads or changes the database or session entries takes thisLock. The
 * lock is reentrant, so CreateSessionParams and TryLoadSessionParams can call GetDatabaseParams
 * while already holding it. Session lookups try the cache first, then load from the default base
 * and, if allowed, from each other configured base.
 */
using System;
using System.Diagnostics;
using System.Security.Principal;
using CalleFen.Platform.StorageServer.Licensing;
using CalleFen.Platform.StorageServer.Constants;
using CalleFen.Platform.StorageServer.Extensibility;

using DatabaseParameters = CalleFen.Platform.StorageServer.Database.DatabaseParameters;

namespace CalleFen.Platform.StorageServer.Helpers
{
	/// <summary>
	/// Этот класс хранит иснтанции основных объектов для каждой сессии
	/// </summary>
	internal static class ApplicationHelper
	{
		#region Private fields and constants

		private static readonly Object thisLock = new Object();

		// Элементы хранилища
		private const string SignedLicenseKey = "SignedLicense";
		private const string FileCheckerKey = "FileChecker";

		#endregion

		#region Public methods

		public static SignedLicense GetSignedLicense(IApplication application)
		{
			SignedLicense signedLicense = (SignedLicense)application.AppState[SignedLicenseKey];
			if (signedLicense == null)
				throw ExceptionHelper.CreateException(ErrorCodeEnum.InvalidLicense);

			return signedLicense;
		}

		public static WindowsPrincipal GetUser(IApplication application)
		{
			// Falls back to the identity of the running process when the application supplies no
			// authenticated Windows user.
			WindowsPrincipal user = (application.User as WindowsPrincipal);
			if (user == null || user.Identity == null || !user.Identity.IsAuthenticated)
			{
				WindowsIdentity identity = WindowsIdentity.GetCurrent();
				if (identity == null || !identity.IsAuthenticated) 
					throw ExceptionHelper.CreateException(ErrorCodeEnum.NoAuthenticationInfo);

				user = new WindowsPrincipal(identity);
			}

			return user;
		}

		public static DatabaseParameters GetDatabaseParams(IApplication application, string baseName)
		{
			lock (thisLock)
			{
				// A null or empty name means the base named by the DefaultBaseName setting.
				if (baseName == null || baseName.Length == 0)
					baseName = AppSettings.GetStringSetting(application, "DefaultBaseName");

				// Используем ключ для быстрого доступа к инстанции БД
				string key = "Database_" + baseName;

				// Пытаемся получить инстанцию БД
				DatabaseParameters baseParams = (DatabaseParameters)application.AppState[key];
				if (baseParams == null)
				{
					// Пытаемся получить строку соединения
					string connectionString = application.Databases[baseName];
					if (connectionString == null) 
						throw ExceptionHelper.CreateException(ErrorCodeEnum.InvalidBase, Resources.Error_InvalidBase, baseName);

					// Расшифровываем строку соединения
					try
					{
						connectionString = EncryptHelper.Decrypt(connectionString);
					}
					catch
					{
						// Any decryption failure is reported as an invalid connection string; the
						// original exception is not kept.
						throw ExceptionHelper.CreateException(ErrorCodeEnum.InternalFailure, Resources.Error_InvalidConnectionString);
					}

					connectionString += ";Application Name=CalleFen Storage Server";

					// Создаем новую инстанцию
					baseParams = new DatabaseParameters(application, baseName, connectionString, true, 
						AppSettings.GetInt32Setting(application, "MaxCacheSize", 10000), 
						GetSignedLicense(application).GetFeatureConnections(SystemFeatures.PersonalLicenses));
					// Помещаем инстанцию в хранилище
					application.AppState.Add(key, baseParams);

					// Проверяем версию базы
					if (baseParams.Version != AssemblyHelper.GetBuildVersion() && 
						!AppSettings.GetBooleanSetting(application, "SkipDbVersionCheck", false))
					{
						// This check runs only when the cache entry is first created, so a version
						// mismatch is traced once per base and never fails the call.
						// SkipDbVersionCheck set to true turns the check off.
						StorageServerTrace.Runtime.TraceEvent(TraceEventType.Error, 0,
							String.Format(Resources.Error_BaseVersionMismatch, baseName, baseParams.Version, AssemblyHelper.GetBuildVersion()));
					}
				}

				return baseParams;
			}
		}

		/// <summary>
		/// Creates a new session on the base returned by GetDatabaseParams and caches it under its
		/// session ID, so later GetSessionParams calls find it without loading.
		/// </summary>
		public static SessionParameters CreateSessionParams(IApplication application, string baseName, SessionSettings settings)
		{
			lock (thisLock)
			{
				// Создаем инстанцию для SessionParameters, параметры соединения копируются из DatabaseParameters
				SessionParameters sessionParams = new SessionParameters(application, GetDatabaseParams(application, baseName), settings);
				// Помещаем инстанцию в хранилище
				application.AppState.Add(sessionParams.SessionID.ToString(), sessionParams);
				return sessionParams;
			}
		}

		public static SessionParameters GetSessionParams(IApplication application, Guid sessionID)
		{
			// Starts from the default base, allows a search of all other bases, and checks the
			// owner.
			return GetSessionParams(application, sessionID, AppSettings.GetStringSetting(application, "DefaultBaseName"), false, true);
		}

		public static SessionParameters GetSessionParams(IApplication application, Guid sessionID, string defaultBase, bool defaultBaseOnly, bool checkOwner)
		{
			lock (thisLock)
			{
				// Пытаемся получить инстанцию состояния сессии
				SessionParameters sessionParams = (SessionParameters)application.AppState[sessionID.ToString()];
				// Only cached sessions get the TTL check and UpdateSession; a session just loaded
				// from a base is cached as it is.
				if (sessionParams == null)
				{
					// Пытаемся загрузить параметры сессии с базовой БД
					sessionParams = TryLoadSessionParams(application, sessionID, defaultBase, checkOwner);
					// Each other configured base is tried in turn, skipping the default already
					// tried; the first base that knows the session wins.
					if (sessionParams == null && !defaultBaseOnly)
					{
						// Пытаемся определить "текущую" БД
						foreach (string baseName in application.Databases)
						{
							if (baseName == defaultBase) continue;

							sessionParams = TryLoadSessionParams(application, sessionID, baseName, checkOwner);
							if (sessionParams != null) 
								break;
						}
					}

					// Не нашли сессию
					if (sessionParams == null) 
						throw ExceptionHelper.CreateException(ErrorCodeEnum.InvalidSession);

					// Если нашли сессию, записываем ее с Application State
					application.AppState.Add(sessionID.ToString(), sessionParams);
				}
				else
				{
					// Проверяем время жизни сессии, если сессия просрочена, то закрываем её
					if (sessionParams.Base.SessionTTL > 0)
					{
						// Example: with SessionTTL 30 and the last touch 31 minutes ago, the
						// session is closed, removed from the cache and reported as invalid. A TTL
						// of 0 or less disables this check.
						if (DateTime.Now.Subtract(sessionParams.LastTouch).TotalMinutes > sessionParams.Base.SessionTTL)
						{
							sessionParams.CloseSession();
							application.AppState.Remove(sessionParams.SessionID.ToString());

							throw ExceptionHelper.CreateException(ErrorCodeEnum.InvalidSession);
						}
					}

					// Обновляем состояние в БД
					sessionParams.UpdateSession(checkOwner);
				}

				return sessionParams;
			}
		}

		public static void DestroySessionParams(IApplication application, SessionParameters sessionParams)
		{
			lock (thisLock)
			{
				// Закрываем сессию
				sessionParams.CloseSession();

				// Удаляем состояние из хранилища
				application.AppState.Remove(sessionParams.SessionID.ToString());

				// Disposed last, after CloseSession and the removal from the cache have used the
				// object.
				sessionParams.Dispose();
			}
		}

		public static StorageServerExtension GetExtension(IApplication application, string extensionName)
		{
			object instance = application.GetExtension(extensionName);
			if (instance == null)
				throw ExceptionHelper.CreateException(ErrorCodeEnum.InternalFailure, Resources.Error_InvalidExtensionName, extensionName);

			Type instanceType = instance.GetType();
			if (!typeof(StorageServerExtension).IsAssignableFrom(instanceType))
				throw ExceptionHelper.CreateException(ErrorCodeEnum.InternalFailure, Resources.Error_InvalidExtensionType, instanceType.FullName);

			StorageServerExtension extInstance = (StorageServerExtension)instance;
			// Initialize runs on every call of GetExtension, after the type check.
			extInstance.Initialize(application);

			return extInstance;
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Only InvalidSession is turned into null, so the caller can try another base. Any other
		/// failure, such as a bad connection string, propagates and ends the search.
		/// </summary>
		private static SessionParameters TryLoadSessionParams(IApplication application, Guid sessionID, string baseName, bool checkOwner)
		{
			try
			{
				return new SessionParameters(application, GetDatabaseParams(application, baseName), sessionID, checkOwner);
			}
			catch (StorageServerException ex)
			{
				// Сессия не найдена
				if (ex.ErrorCode == (int)ErrorCodeEnum.InvalidSession) return null;

				throw;
			}
		}

		#endregion
	}
}
