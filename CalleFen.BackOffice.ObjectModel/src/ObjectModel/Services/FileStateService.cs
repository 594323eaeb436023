using System;
using System.Collections.Generic;
using System.Linq;

using CalleFen.Platform;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel.Persistence;

using VersionedFileCardIds = CalleFen.Platform.Cards.Constants.VersionedFileCard;

namespace CalleFen.BackOffice.ObjectModel.Services
{
	/// <summary>
	/// The encryption state of a document's file: the Encrypted field of the current version of its
	/// versioned file card (null while unknown), and the accounts the keys of the file are kept for
	/// (the file's encrypted objects of type Key).
	/// </summary>
	internal sealed class FileStateService : SessionContextService, IFileStateService
	{
		private const string EncryptedField = "Encrypted";
		private const string AccountNameField = "AccountName";

		public bool IsEncrypted(Guid fileId)
		{
			return CurrentVersionRow(fileId).GetBoolean(EncryptedField) ?? false;
		}

		public void UpdateEncryptionState(Guid fileId, bool? encrypted)
		{
			CurrentVersionRow(fileId).SetBoolean(EncryptedField, encrypted);
		}

		public void SetEncryptionStateIfUnknown(Guid fileId, bool encrypted)
		{
			RowData version = CurrentVersionRow(fileId);
			if (version.GetBoolean(EncryptedField) == null)
				version.SetBoolean(EncryptedField, encrypted);
		}

		public IEnumerable<string> GetCryptAccounts(Guid fileId)
		{
			return Session.AccessManager.GetCryptObjects(fileId, CryptObjectType.Key, string.Empty, Guid.Empty)
				.Select(row => row.GetString(AccountNameField))
				.Where(account => !String.IsNullOrEmpty(account))
				.Distinct(StringComparer.OrdinalIgnoreCase)
				.ToList();
		}

		/// <summary>The row of the current version of the versioned file card.</summary>
		private RowData CurrentVersionRow(Guid fileId)
		{
			CardData card = Session.CardManager.GetCardData(fileId);
			Guid currentId = card.Sections[VersionedFileCardIds.MainInfo.ID].FirstRow.GetGuid("CurrentID") ?? Guid.Empty;
			if (currentId == Guid.Empty)
				throw Error.ArgumentOutOfRange("fileId", fileId);
			return card.Sections[VersionedFileCardIds.Versions.ID].GetRow(currentId);
		}
	}
}
