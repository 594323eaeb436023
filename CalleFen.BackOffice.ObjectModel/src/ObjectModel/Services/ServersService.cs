/*
 * Manages the servers dictionary: adding, copying, deleting and validating servers, and creating
 * the card linked to each one. The dictionary is fetched from the context on every access, while
 * the root kind of the server card type is looked up once and cached. CopyServer chains the other
 * members: it derives unique short and full names, adds a non-main server with the source's
 * connection data and a new id, then creates its card. DeleteServer and CreateServerCard call
 * Context.AcceptChanges; the AddServer overloads only add to the collection.
 */
using System;
using System.Linq;
using CalleFen.Platform.ObjectModel;
using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.BackOffice.ObjectModel.Services.Entities;


namespace CalleFen.BackOffice.ObjectModel.Services
{
	/// <summary>
	/// Its only per-instance state is the cached root kind; the factory creates a new instance on
	/// each request.
	/// </summary>
	internal sealed class ServersService: ContextService, IServersService
	{
		/// <summary>
		/// Followed directly by a counter to build copy names, giving for example "Main - Copy1",
		/// then "Main - Copy2".
		/// </summary>
		private const string CopyPostfix = " - Copy";
		private KindsCardKind serverRootKind;

		/// <summary>
		/// Сервис типов карт.
		/// </summary>
		private IKindService KindService
		{
			get
			{
				return Context.GetService<IKindService>();
			}
		}

		/// <summary>
		/// Справочник серверов.
		/// </summary>
		private ServersDictionary ServersDictionary
		{
			get
			{
				// Looked up again on each access rather than stored in a field.
				return Context.GetObject<ServersDictionary>(RefServers.ID);
			}
		}

		/// <summary>
		/// Вид корневого типа карточек "Сервер".
		/// </summary>
		private KindsCardKind ServerRootKind
		{
			get
			{
				// The root kind is read once per service instance and reused after that.
				if (serverRootKind == null)
				{
					serverRootKind = this.KindService.GetCardType(CardServer.ID).RootKind;
				}

				return serverRootKind;
			}
		}

		/// <summary>
		/// Добавить сервер.
		/// </summary>
		/// <returns>Сервер.</returns>
		public ServersServer AddServer()
		{
			var server = new ServersServer();
			// Only the id is set; the names and other fields keep their defaults until the caller
			// fills them.
			server.ServerId = Guid.NewGuid();
			ServersDictionary.Servers.Add(server);

			return server;
		}

		/// <summary>
		/// Добавить сервер.
		/// </summary>
		/// <param name="id">Идентификатор сервера.</param>
		/// <param name="shortName">Краткое имя сервера.</param>
		/// <param name="fullName">Полное имя сервера.</param>
		/// <param name="description">Описание сервера.</param>
		/// <param name="email">Почта сервера.</param>
		/// <param name="isMain">True - если сервер является главным.</param>
		/// <param name="connectionInfo">Информация для установки соединения с сервером.</param>
		/// <returns></returns>
		public ServersServer AddServer(Guid id, string shortName, string fullName, string description, string email, bool isMain, ServerConnectionInfo connectionInfo)
		{
			var server = new ServersServer
			{
				ServerId = id,
				ShortName = shortName,
				FullName = fullName,
				Description = description,
				Email = email,
				IsMain = isMain
			};

			// Without connection info, the address, database, user name and password are left
			// unset.
			if (connectionInfo != null)
			{
				server.ConnectionAddress = connectionInfo.ConnectionAddress;
				server.Database = connectionInfo.DataBase;
				server.UserName = connectionInfo.UserName;
				server.Password = connectionInfo.Password;
			}

			ServersDictionary.Servers.Add(server);

			return server;
		}

		/// <summary>
		/// Удалить сервер.
		/// </summary>
		/// <param name="server">Сервер.</param>
		public void DeleteServer(ServersServer server)
		{
			if (server == null)
			{
				throw ServiceError.ArgumentNull("server");
			}

			// Unlike the additions, a removal is committed at once by AcceptChanges.
			ServersDictionary.Servers.Remove(server);
			Context.AcceptChanges();
		}

		/// <summary>
		/// Создать карточку сервера.
		/// </summary>
		/// <param name="server">Сервер.</param>
		/// <returns>Карточка сервера.</returns>
		public ServerCard CreateServerCard(ServersServer server)
		{
			if (server == null)
			{
				throw ServiceError.ArgumentNull("server");
			}

			var card = new ServerCard();
			// The kind is assigned before AddObject and SaveObject, and the card is linked to the
			// server only after it has been saved; AcceptChanges then commits both.
			card.SystemInfo.CardKind = GetServerCardKind();

			Context.AddObject(card);
			Context.SaveObject(card);
			server.ServerCard = card;
			Context.AcceptChanges();

			return server.ServerCard;
		}

		/// <summary>
		/// Скопировать сервер.
		/// </summary>
		/// <param name="server">Сервер.</param>
		/// <returns>Копия сервера.</returns>
		public ServersServer CopyServer(ServersServer server)
		{
			if (server == null)
			{
				throw ServiceError.ArgumentNull("server");
			}

			// Short and full names are made unique separately, so their counters can differ; for
			// example, "A - Copy1" can pair with "Alpha - Copy3".
			string shortName = GetShortNameForCopyOfServerCard(server);
			string fullName = GetFullNameForCopyOfServerCard(server);

			var connectionInfo = new ServerConnectionInfo(server.ConnectionAddress, server.Database, server.UserName, server.Password);		
			
			// The copy always gets a new id and IsMain false, so it never clashes with an existing
			// main server.
			var copy = AddServer(Guid.NewGuid(), shortName, fullName, server.Description, server.Email, false, connectionInfo);
			CreateServerCard(copy);
			
			return copy;
		}

		/// <summary>
		/// Проверить корректность данных сервера.
		/// </summary>
		/// <param name="server">Сервер.</param>
		/// <param name="errorMessage">Сообщение об ошибке.</param>
		/// <returns>Признак корректности.</returns>
		public bool ValidateServer(ServersServer server, out string errorMessage)
		{
			if (server == null)
			{
				throw ServiceError.ArgumentNull("server");
			}

			// A null or empty short name fails before any comparison is made.
			if (string.IsNullOrEmpty(server.ShortName))
			{
				errorMessage = Resources.ServersService_ServerNameIsEmpty;
				return false;
			}

			bool result = true;
			errorMessage = string.Empty;
			var servers = ServersDictionary.Servers;
			// Each other server (one with a different ServerId) is checked first for a
			// case-insensitive short-name clash, then for a second main server. The first conflict
			// found sets the message and ends the loop.
			foreach (var item in servers)
			{
				if (item.ServerId != server.ServerId)
				{
					if (!string.IsNullOrEmpty(item.ShortName) && item.ShortName.Equals(server.ShortName, StringComparison.OrdinalIgnoreCase))
					{
						result = false;
						errorMessage = string.Format(Resources.ServersService_ServerWithShortNameAlreadyExists, item.ShortName);
						break;
					}

					if (server.IsMain && item.IsMain)
					{
						result = false;
						errorMessage = Resources.ServersService_MainServerAlreadyExists;
						break;
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Получить вид карточек серверов.
		/// </summary>
		/// <returns>Вид карточек серверов.</returns>
		public KindsCardKind GetServerCardKind()
		{
			KindsCardKind kind = null;
			// A configured kind id is used when its object loads; an empty id, or a lookup that
			// returns null, falls back to the root kind of the server card type.
			if (ServersDictionary.MainInfo.ServerCardKind != Guid.Empty)
			{
				kind = Context.GetObject<KindsCardKind>(ServersDictionary.MainInfo.ServerCardKind);
				if(kind == null)
				{
					kind = ServerRootKind;
				}
			}
			else
			{
				kind = ServerRootKind;
			}

			return kind;
		}

		private string GetShortNameForCopyOfServerCard(ServersServer baseServer)
		{
			var counter = 1;
			// Tries counters 1, 2, 3 and so on until no server has the name; an empty base name is
			// replaced by the default name from resources.
			while (true)
			{
				var shortName = (!string.IsNullOrEmpty(baseServer.ShortName) ? baseServer.ShortName : Resources.ServersService_NewServerDefaultShortName) + CopyPostfix + counter;
				if(CheckServerCardShortName(shortName))
				{
					return shortName;
				}

				counter++;
			}
			
		}

		private string GetFullNameForCopyOfServerCard(ServersServer baseServer)
		{
			var counter = 1;
			while (true)
			{
				var fullName = (!string.IsNullOrEmpty(baseServer.FullName) ? baseServer.FullName : Resources.ServersService_NewServerDefaultFullName) + CopyPostfix + counter;
				if(CheckServerCardFullName(fullName))
				{
					return fullName;
				}

				counter++;
			}
			
		}
		private bool CheckServerCardShortName(string shortName)
		{
			// Returns true when no server has this short name, ignoring case; a server with a null
			// name never matches a non-null candidate.
			return ServersDictionary.Servers.FirstOrDefault(item => string.Equals(item.ShortName, shortName, StringComparison.OrdinalIgnoreCase)) == null;
		}

		private bool CheckServerCardFullName(string fullName)
		{
			return ServersDictionary.Servers.FirstOrDefault(item => string.Equals(item.FullName, fullName, StringComparison.OrdinalIgnoreCase)) == null;
		}

	}
}
