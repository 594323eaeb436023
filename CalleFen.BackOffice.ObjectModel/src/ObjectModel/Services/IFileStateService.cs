/*
 * Reads and records encryption state per file id, and lists crypt account names for a file.
 */
using System;
using System.Collections.Generic;

namespace CalleFen.BackOffice.ObjectModel.Services
{
	/// <summary>Provides methods for getting encryption information.</summary>
	public interface IFileStateService
	{
		bool IsEncrypted(Guid fileId);

		/// <summary>
		/// The flag is nullable here, unlike SetEncryptionStateIfUnknown, so callers may pass null
		/// as well as true or false.
		/// </summary>
		void UpdateEncryptionState(Guid fileId, bool? encrypted);

		void SetEncryptionStateIfUnknown(Guid fileId, bool encrypted);

		IEnumerable<string> GetCryptAccounts(Guid fileId);
	}
}
