/*
 * Keeps the current version of a document file as a PKCS #7 enveloped message and keeps the file's
 * key objects on the server in step with the message's recipients. Each public method resolves the
 * current version's file and reads it whole into memory. Each method that changes the content
 * decrypts it with the caller's certificate first, then rebuilds the recipient list from the
 * certificates stored in the key objects.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;

using CalleFen.Platform;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel.Persistence;

using VersionedFileCardIds = CalleFen.Platform.Cards.Constants.VersionedFileCard;

namespace CalleFen.BackOffice.ObjectModel.Services
{
	/// <summary>
	/// Encryption of a document's file (the current version of its versioned file card): the content is
	/// kept as a PKCS #7 enveloped message for the certificates of the accounts that may read it, and
	/// each such account has a key object of the file on the server whose data is its certificate.
	/// The caller's certificate (with its private key) opens the message.
	/// </summary>
	internal sealed class CryptService : SessionContextService, ICryptService
	{
		private IFileStateService FileStateService
		{
			get { return Context.GetService<IFileStateService>(); }
		}

		private string AccountName
		{
			// This is null when the session has no AccountName property, and EncryptFile then
			// records its key under a null account name.
			get { return Session.Properties.Contains("AccountName") ? Convert.ToString(Session.Properties["AccountName"].Value) : null; }
		}

		public void EncryptFile(X509Certificate2 certificate, Guid fileId)
		{
			if (certificate == null)
				throw Error.ArgumentNull("certificate");

			FileData file = CurrentFile(fileId);
			// The content is encrypted for this certificate alone; any further recipients come
			// only through AddCryptAccount.
			Write(file, Encrypt(Read(file), new[] { certificate }));
			// The key object stores the certificate's raw data under its thumbprint, and
			// KeyCertificates later rebuilds recipients from that data.
			Session.AccessManager.AddCryptObject(fileId, AccountName, Guid.Empty, CryptObjectType.Key, certificate.Thumbprint, certificate.RawData, null);
			FileStateService.UpdateEncryptionState(fileId, true);
		}

		public void DecryptFile(X509Certificate2 certificate, Guid fileId, Stream destStream)
		{
			if (destStream == null)
				throw Error.ArgumentNull("destStream");

			// The file is read before Decrypt checks the certificate. destStream receives the
			// plain bytes at its current position, while the stored file stays encrypted.
			byte[] content = Decrypt(certificate, Read(CurrentFile(fileId)));
			destStream.Write(content, 0, content.Length);
		}

		public void RemoveEncryption(X509Certificate2 certificate, Guid fileId)
		{
			FileData file = CurrentFile(fileId);
			// The plain content is written before the keys are deleted, so a failure in Decrypt
			// leaves the file, the keys and the state unchanged.
			Write(file, Decrypt(certificate, Read(file)));
			Session.AccessManager.DeleteCryptObjects(fileId, null, CryptObjectType.Key);
			FileStateService.UpdateEncryptionState(fileId, false);
		}

		/// <summary>The account's certificate is the one the server keeps for the account.</summary>
		public void AddCryptAccount(X509Certificate2 certificate, Guid fileId, string accountName)
		{
			if (String.IsNullOrEmpty(accountName))
				throw Error.ArgumentNull("accountName");

			FileData file = CurrentFile(fileId);
			// Decrypting first ensures the caller can open the file before any account is added.
			byte[] content = Decrypt(certificate, Read(file));
			byte[] accountCertificate = Session.AccessManager.GetCryptObject(Guid.Empty, accountName, CryptObjectType.Certificate);
			if (accountCertificate == null || accountCertificate.Length == 0)
				throw Error.ArgumentOutOfRange("accountName", accountName);

			X509Certificate2 added = new X509Certificate2(accountCertificate);
			// KeyCertificates runs before the new key object exists, so the added certificate
			// joins the current recipients exactly once.
			Write(file, Encrypt(content, KeyCertificates(fileId).Concat(new[] { added })));
			Session.AccessManager.AddCryptObject(fileId, accountName, Guid.Empty, CryptObjectType.Key, added.Thumbprint, added.RawData, null);
		}

		public void RemoveCryptAccount(X509Certificate2 certificate, Guid fileId, string accountName)
		{
			if (String.IsNullOrEmpty(accountName))
				throw Error.ArgumentNull("accountName");

			FileData file = CurrentFile(fileId);
			byte[] content = Decrypt(certificate, Read(file));
			// The account's key is deleted before the remaining keys are read, so its certificate
			// is left out of the re-encrypted message.
			Session.AccessManager.DeleteCryptObjects(fileId, accountName, CryptObjectType.Key);
			List<X509Certificate2> remaining = KeyCertificates(fileId).ToList();
			if (remaining.Count > 0)
				Write(file, Encrypt(content, remaining));
		}

		/// <summary>The certificates of the accounts that hold a key of the file.</summary>
		private IEnumerable<X509Certificate2> KeyCertificates(Guid fileId)
		{
			// Rows without a CryptoID are skipped. Each remaining id is fetched as raw certificate
			// data, and ToList fetches them all at call time.
			return Session.AccessManager.GetCryptObjects(fileId, CryptObjectType.Key, String.Empty, Guid.Empty)
				.Select(row => row.GetGuid("CryptoID") ?? Guid.Empty)
				.Where(id => id != Guid.Empty)
				.Select(id => new X509Certificate2(Session.AccessManager.GetCryptObject(id)))
				.ToList();
		}

		private static byte[] Encrypt(byte[] content, IEnumerable<X509Certificate2> certificates)
		{
			EnvelopedCms message = new EnvelopedCms(new ContentInfo(content));
			CmsRecipientCollection recipients = new CmsRecipientCollection();
			foreach (X509Certificate2 certificate in certificates)
				recipients.Add(new CmsRecipient(certificate));
			message.Encrypt(recipients);
			return message.Encode();
		}

		private static byte[] Decrypt(X509Certificate2 certificate, byte[] encoded)
		{
			if (certificate == null)
				throw Error.ArgumentNull("certificate");

			EnvelopedCms message = new EnvelopedCms();
			message.Decode(encoded);
			// Decryption needs the private key of a certificate that matches one of the
			// recipients; otherwise EnvelopedCms throws a CryptographicException.
			message.Decrypt(new X509Certificate2Collection(certificate));
			return message.ContentInfo.Content;
		}

		/// <summary>The file of the current version of the versioned file card.</summary>
		private FileData CurrentFile(Guid fileId)
		{
			CardData card = Session.CardManager.GetCardData(fileId);
			Guid currentId = card.Sections[VersionedFileCardIds.MainInfo.ID].FirstRow.GetGuid("CurrentID") ?? Guid.Empty;
			// A card whose MainInfo row has no CurrentID has no current version to work on.
			if (currentId == Guid.Empty)
				throw Error.ArgumentOutOfRange("fileId", fileId);
			return Session.FileManager.GetFile(card.Sections[VersionedFileCardIds.Versions.ID].GetRow(currentId).GetGuid("FileID") ?? Guid.Empty);
		}

		private static byte[] Read(FileData file)
		{
			using (Stream stream = file.OpenReadStream())
			using (MemoryStream content = new MemoryStream())
			{
				stream.CopyTo(content);
				return content.ToArray();
			}
		}

		private static void Write(FileData file, byte[] content)
		{
			using (Stream stream = file.OpenWriteStream())
				stream.Write(content, 0, content.Length);
		}
	}
}
