/*
 * Internal check on whether a file may be attached to a document, given either a file name or a
 * versioned file card, with a text reason returned alongside the bool.
 */
using CalleFen.Platform.ObjectManager.SystemCards;

namespace CalleFen.BackOffice.ObjectModel.Services
{
	internal interface IFileRestrictionsService
	{
		bool CanAttachFile(Document document, string fileName, out string failReason);

		bool CanAttachFile(Document document, VersionedFileCard versionedFileCard, out string failReason);
	}
}
