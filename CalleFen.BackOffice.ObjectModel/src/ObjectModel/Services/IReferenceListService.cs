/*
 * Builds and edits reference lists. References can point to a card by id and type, to a card
 * object with a description, to a folder or to a URL, and each one is typed by a LinksLinkType. A
 * reference list can be fetched from a card id, optionally being created.
 */
using System;
using CalleFen.Platform.SystemCards.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel.Services
{
	/// <summary>Provides methods to manage reference lists.</summary>
	public interface IReferenceListService
	{
		ReferenceList CreateReferenceList();

		/// <summary>
		/// The hardlink flag appears only on the two card-targeted overloads.
		/// </summary>
		ReferenceListReference CreateReference(
			ReferenceList referenceList, LinksLinkType linkType, Guid cardId, Guid cardTypeId, bool hardlink);

		ReferenceListReference CreateReference(
			ReferenceList referenceList, LinksLinkType linkType, BaseCard cardObject, string cardDescription, bool hardlink);

		ReferenceListReference CreateReference(ReferenceList referenceList, LinksLinkType linkType, FoldersFolder foldersFolder);

		ReferenceListReference CreateReference(ReferenceList referenceList, LinksLinkType linkType, string url);

		/// <summary>
		/// Creates a new reference in the list from an existing reference.
		/// </summary>
		ReferenceListReference CreateReferenceFromReference(ReferenceList referenceList, ReferenceListReference reference);

		/// <summary>
		/// Obsolete, so calls draw a compiler warning; the replacement below also takes the parent
		/// card.
		/// </summary>
		[Obsolete("Use RemoveReference method with parentCard parameter.")]
		bool RemoveReference(ReferenceList referenceList, ReferenceListReference reference);

		bool RemoveReference(BaseCard parentCard, ReferenceList referenceList, ReferenceListReference reference);

		/// <summary>
		/// Try pattern: the bool result says whether referenceList was produced, and createNew asks
		/// for one to be created when the card has none.
		/// </summary>
		bool TryGetReferenceListFromCard(Guid cardId, bool createNew, out ReferenceList referenceList);

		string GetReferenceDescription(ReferenceListReference reference);
	}
}
