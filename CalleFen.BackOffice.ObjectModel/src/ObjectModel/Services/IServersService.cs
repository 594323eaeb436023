/*
 * Adds, copies, validates and deletes server entries, builds a card for a server and gives the
 * server card kind.
 */
using System;
using CalleFen.BackOffice.ObjectModel.Services.Entities;

namespace CalleFen.BackOffice.ObjectModel.Services
{
	/// <summary>Provides methods for managing the server cards.</summary>
	public interface IServersService
	{
		ServersServer AddServer();

		/// <summary>
		/// Takes the full server data, including id, names, email, main flag and connection info,
		/// where the parameterless overload above takes none.
		/// </summary>
		ServersServer AddServer(
			Guid id, string shortName, string fullName, string description, string email, bool isMain, ServerConnectionInfo connectionInfo);

		void DeleteServer(ServersServer server);

		ServerCard CreateServerCard(ServersServer server);

		ServersServer CopyServer(ServersServer server);

		/// <summary>
		/// Returns a bool and passes the text of any problem through errorMessage.
		/// </summary>
		bool ValidateServer(ServersServer server, out string errorMessage);

		KindsCardKind GetServerCardKind();
	}
}
