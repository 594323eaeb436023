using System;
using System.Globalization;

namespace CalleFen.Platform.ObjectManager
{
	public partial class UserSession
	{
		/// <summary>The connection of the session: what an error report tells of it.</summary>
		public SessionConnection Connection
		{
			get { return new SessionConnection(this); }
		}
	}

	/// <summary>The server and database a session is connected to.</summary>
	public sealed class SessionConnection
	{
		private readonly UserSession session;

		internal SessionConnection(UserSession session)
		{
			this.session = session;
		}

		/// <summary>The address, database and session id, for an error report.</summary>
		public string ErrorInfo
		{
			get
			{
				return String.Format(CultureInfo.InvariantCulture, "ConnectAddress={0};BaseName={1};SessionID={2}",
					Value("ConnectAddress"), Value("BaseName"), session.Id.ToString("B").ToUpperInvariant());
			}
		}

		private object Value(string name)
		{
			return session.Properties.Contains(name) ? session.Properties[name].Value : null;
		}
	}
}
