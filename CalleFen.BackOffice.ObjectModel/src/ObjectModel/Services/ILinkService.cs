/*
 * Creates, deletes and looks up link types by name, either locally or on the server, and finds the
 * opposite of a given link type.
 */
using System.Diagnostics.CodeAnalysis;

namespace CalleFen.BackOffice.ObjectModel.Services
{
	/// <summary>Provides methods for working with link types.</summary>
	public interface ILinkService
	{
		void DeleteLink(LinksLinkType link);

		LinksLinkType CreateLink();

		LinksLinkType FindLink(string linkName);

		LinksLinkType FindLinkOnServer(string linkName);

		LinksLinkType FindOppositeLink(LinksLinkType link);
	}
}
