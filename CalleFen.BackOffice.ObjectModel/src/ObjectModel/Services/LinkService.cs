using System;
using System.Collections.Generic;

using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.Platform;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Search;

namespace CalleFen.BackOffice.ObjectModel.Services
{
	/// <summary>
	/// Сервис для работы со связями.
	/// </summary>
	internal sealed class LinkService : ContextService, ILinkService
	{
		/// <summary>
		/// Link types are kept in the links dictionary; all lookups here go through it.
		/// </summary>
		private LinksDictionary LinksDictionary
		{
			get
			{
				return this.Context.GetObject<LinksDictionary>(RefLinks.ID);
			}
		}

		private IObjectStateService StateService
		{
			get
			{
				return this.Context.GetService<IObjectStateService>();
			}
		}

		/// <summary>
		/// Удаление связи.
		/// </summary>
		/// <param name="link">Удаляемая связь.</param>
		/// <exception cref="ArgumentNullException">Не инициализирован параметр <paramref name="link"/>.</exception>
		public void DeleteLink(LinksLinkType link)
		{
			if (link == null)
			{
				throw Error.ArgumentNull("link");
			}

			this.LinksDictionary.LinkTypes.Remove(link);
		}

		/// <summary>
		/// Создание связи.
		/// </summary>
		/// <returns>Созданная связь.</returns>
		public LinksLinkType CreateLink()
		{
			var link = new LinksLinkType();
			this.LinksDictionary.LinkTypes.Add(link);
			return link;
		}

		/// <summary>
		/// Поиск связи по имени.
		/// </summary>
		/// <param name="linkName">Имя связи.</param>
		/// <returns>Найденная связь.</returns>
		public LinksLinkType FindLink(string linkName)
		{
			if (string.IsNullOrEmpty(linkName))
			{
				return null;
			}

			// Case-insensitive match by upper-casing both sides invariantly; the first match in
			// dictionary order wins and link types without a name are skipped.
			string compareName = linkName.ToUpperInvariant();

			foreach (LinksLinkType link in this.LinksDictionary.LinkTypes)
			{
				if (!string.IsNullOrEmpty(link.LinkName) && string.CompareOrdinal(link.LinkName.ToUpperInvariant(), compareName) == 0)
				{
					return link;
				}
			}

			return null;
		}

		/// <summary>
		/// Поиск связи по названию на сервере.
		/// </summary>
		/// <param name="linkName">Имя связи.</param>
		/// <returns>Найденная связь.</returns>
		public LinksLinkType FindLinkOnServer(string linkName)
		{
			if (string.IsNullOrEmpty(linkName))
			{
				return null;
			}

			// Unlike FindLink, this matches on the server with the query's default comparison
			// rather than on the loaded dictionary.
			var query = new QueryObject(LinksLinkType.LinkNameProperty.Name, linkName);
			return this.Context.FindObject<LinksLinkType>(query);
		}

		/// <summary>
		/// Поиск противоположной связи.
		/// </summary>
		/// <param name="link">Связь.</param>
		/// <returns>Найденная связь.</returns>
		/// <exception cref="ArgumentNullException">Не инициализирован параметр <paramref name="link"/>.</exception>
		public LinksLinkType FindOppositeLink(LinksLinkType link)
		{
			if (link == null)
			{
				throw Error.ArgumentNull("link");
			}

			// Resolved by the opposite name; a link with no opposite name yields null.
			return this.FindLink(link.OppositeLinkName);
		}
	}
}
