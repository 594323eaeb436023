namespace CalleFen.Platform.ObjectModel.Persistence
{
	using CalleFen.Platform.Data.Metadata;
	using CalleFen.Platform.ObjectManager;
	using ObjectManager;

	/// <summary>
	/// Entry point that hides the internal provider type; metadata managers accept only providers
	/// created here.
	/// </summary>
	public static class CalleFenObjectFactory
	{
		#region Public methods

		/// <summary>
		///  Создать провайдер метаданных
		/// </summary>
		/// <param name="sessionProvider">Провайдер сессии</param>
		/// <returns>Провайдер метаданных</returns>
		public static IMetadataProvider CreateMetadataProvider(ISessionProvider sessionProvider)
		{
			// Checked here as well as in the constructor so the error names the factory's own
			// argument.
			if (sessionProvider == null)
			{
				throw Error.ArgumentNull("sessionProvider");
			}

			return new CalleFenMetadataProvider(sessionProvider);
		}

		/// <summary>
		///  Создать провайдер метаданных
		/// </summary>
		/// <param name="session">Сессия</param>
		/// <returns>Провайдер метаданных</returns>
		public static IMetadataProvider CreateMetadataProvider(UserSession session)
		{
			if (session == null)
			{
				throw Error.ArgumentNull("session");
			}

			return new CalleFenMetadataProvider(new SessionProvider(session));
		}

		/// <summary>
		/// Создать постоянное хранилище
		/// </summary>
		/// <param name="sessionProvider">Провайдер сессии</param>
		/// <param name="objectManagerService">Сервис сообщений об изменении типов карточек и их метаданных.</param>
		/// <returns>Постоянное хранилище</returns>
		public static IPersistentStore CreatePersistentStore(
			ISessionProvider sessionProvider, 
			IObjectManagerService objectManagerService = null)
		{
			if (sessionProvider == null)
			{
				throw Error.ArgumentNull("sessionProvider");
			}

			return new CalleFenStore(sessionProvider, objectManagerService);
		}

		/// <summary>
		/// Создать постоянное хранилище
		/// </summary>
		/// <param name="session">Сессия</param>
		/// <param name="objectManagerService">Сервис сообщений об изменении типов карточек и их метаданных.</param>
		/// <returns>Постоянное хранилище</returns>
		public static IPersistentStore CreatePersistentStore(
			UserSession session,
			IObjectManagerService objectManagerService = null)
		{
			return new CalleFenStore(new SessionProvider(session), objectManagerService);
		}

		/// <summary>
		/// Создать менеджер метаданных (пополняет базой данных девиртуализированной модели)
		/// </summary>
		/// <param name="provider">Провадер метаданных</param>
		/// <param name="session">Сессия</param>
		/// <returns>Менеджер метаданных</returns>
		public static IMetadataManager CreateMetadataManager(IMetadataProvider provider, UserSession session)
		{
			// The manager needs the concrete provider and its shared index, so providers from any
			// other source are rejected before the session is checked.
			if (!(provider is CalleFenMetadataProvider result))
			{
				throw Error.NotSupported("The specified metadata provider is not supported. You have to create it with current object factory");
			}

			if (session == null)
			{
				throw Error.ArgumentNull("session");
			}

			return new MetadataManager(result, session);
		}
		#endregion
	}
}
