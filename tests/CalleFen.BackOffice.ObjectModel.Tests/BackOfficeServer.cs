using System;
using CalleFen.Platform.ObjectManager.Tests;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel.Tests
{
	/// <summary>
	/// A session of the storage server behind the licence check (ServerSession) on the BackOffice test
	/// database (Data/BackOfficeDB), and the object context that ContextFactory.CreateContext builds for it.
	/// </summary>
	internal sealed class BackOfficeServer : IDisposable
	{
		public readonly ServerSession Server = new ServerSession("BackOfficeDB");
		public readonly ObjectContext Context;

		public BackOfficeServer()
		{
			Context = ContextFactory.CreateContext(Server.Session);
		}

		public void Dispose()
		{
			Context.Dispose();
			Server.Dispose();
		}
	}
}
