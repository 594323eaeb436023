using System;
using CalleFen.BackOffice.ObjectModel.Mapping;
using CalleFen.Platform.Data.Metadata;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectManager.Tests;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;
using CalleFen.Platform.ObjectModel.Persistence;
using CalleFen.Platform.SystemCards.ObjectModel.Mapping;
using CalleFen.Platform.SystemCards.ObjectModel.Services;

namespace CalleFen.BackOffice.ObjectModel.Tests
{
	/// <summary>
	/// A session of the storage server behind the licence check (ServerSession) on the BackOffice test
	/// database (Data/BackOfficeDB), and the object context of that session as ContextFactory.CreateContext
	/// builds it: the system cards' and BackOffice mapper factories, the system cards' service factory, the
	/// card store and the metadata provider and manager over the session. ContextFactory waits for the
	/// services issue (BackOfficeServiceFactory, the WinForms ObjectManagerService, the settings card
	/// service); its other registrations are made here in its order.
	/// </summary>
	internal sealed class BackOfficeServer : IDisposable
	{
		public readonly ServerSession Server = new ServerSession("BackOfficeDB");
		public readonly ObjectContext Context;

		public BackOfficeServer()
		{
			UserSession session = Server.Session;
			Context = new ObjectContext(new SessionOnly(session));
			IObjectMapperFactoryRegistry mappers = Context.GetService<IObjectMapperFactoryRegistry>();
			mappers.RegisterFactory(typeof(SystemCardsMapperFactory));
			mappers.RegisterFactory(typeof(BackOfficeMapperFactory));
			Context.GetService<IServiceFactoryRegistry>().RegisterFactory(typeof(SystemCardsServiceFactory));

			Context.AddService<IPersistentStore>(CalleFenObjectFactory.CreatePersistentStore(session));
			IMetadataProvider metadata = CalleFenObjectFactory.CreateMetadataProvider(new SessionProvider(session));
			Context.AddService<IMetadataProvider>(metadata);
			Context.AddService<IMetadataManager>(CalleFenObjectFactory.CreateMetadataManager(metadata, session));
		}

		public void Dispose()
		{
			Context.Dispose();
			Server.Dispose();
		}

		/// <summary>Gives the session, as ContextFactory's SessionServiceProvider does.</summary>
		private sealed class SessionOnly : IServiceProvider
		{
			private readonly UserSession session;

			public SessionOnly(UserSession session)
			{
				this.session = session;
			}

			public object GetService(Type serviceType)
			{
				return serviceType == typeof(UserSession) ? session : null;
			}
		}
	}
}
