using System;
using CalleFen.Platform.Data.Metadata;
using CalleFen.Platform.ObjectManager;

namespace CalleFen.Platform.ObjectModel.Persistence
{
	/// <summary>
	/// The metadata service of an object context over the card store
	/// (<see cref="CalleFenObjectFactory.CreateMetadataManager"/>): the provider whose metadata the
	/// context uses, and the session it reads the metadata through.
	/// </summary>
	internal sealed class MetadataManager : IMetadataManager
	{
		public MetadataManager(CalleFenMetadataProvider provider, UserSession session)
		{
			if (provider == null)
				throw Error.ArgumentNull("provider");
			if (session == null)
				throw Error.ArgumentNull("session");

			Provider = provider;
			Session = session;
		}

		public CalleFenMetadataProvider Provider { get; private set; }

		public UserSession Session { get; private set; }
	}
}
