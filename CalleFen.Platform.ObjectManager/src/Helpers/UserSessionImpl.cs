using System;

using CalleFen.Platform.StorageServer;

namespace CalleFen.Platform.ObjectManager.Helpers
{
	/// <summary>
	/// The session that <see cref="SessionManager"/> opens: a <see cref="UserSession"/> that can be
	/// handed to the navigator as a COM interface pointer.
	/// </summary>
	public sealed class UserSessionImpl : UserSession
	{
		internal UserSessionImpl(IStorageServer server, Guid id, SessionPropertyCollection properties)
			: base(server, id, properties)
		{
		}

		/// <summary>The session's pointer (see <see cref="ComFactory"/>); the host releases it.</summary>
		public IntPtr ToIntPtr()
		{
			return ComFactory.ToIntPtr(this);
		}
	}
}
