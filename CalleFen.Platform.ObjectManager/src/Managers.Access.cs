using System;
using System.Security.AccessControl;

using CalleFen.Platform.Security.AccessControl;
using CalleFen.Platform.StorageServer;

namespace CalleFen.Platform.ObjectManager
{
	public sealed partial class AccessManager
	{
		/// <summary>
		/// The owner and access rules of a card or of a card's row (in <paramref name="locationId"/>'s
		/// section), with the rights of card data.
		/// </summary>
		public ObjectSecurity GetAccessControl(SecureObjectType objectType, Guid objectId, Guid locationId)
		{
			const AccessControlSections sections = AccessControlSections.Owner | AccessControlSections.Group | AccessControlSections.Access;
			return new CardDataSecurity(GetRawAccessControl(objectType, objectId, locationId, sections), sections);
		}

		/// <summary>Sets the owner and access rules of the object from the descriptor.</summary>
		public void SetAccessControl(SecureObjectType objectType, Guid objectId, Guid locationId, ObjectSecurity security)
		{
			if (security == null)
				throw new ArgumentNullException("security");
			const AccessControlSections sections = AccessControlSections.Owner | AccessControlSections.Group | AccessControlSections.Access;
			SetRawAccessControl(objectType, objectId, locationId, security.GetSecurityDescriptorBinaryForm(), sections, AccessControlPropagation.None);
		}

		/// <summary>
		/// Keeps an encrypted object of a type for an object and an account (CryptoAddObject): a key, or
		/// a certificate of the account; gives its id.
		/// </summary>
		public Guid AddCryptObject(Guid objectId, string accountName, Guid representUserId, CryptObjectType type, string certThumbprint, byte[] data, string description)
		{
			Guid cryptoId;
			Session.Server.CryptoAddObject(Session.Id, objectId, accountName, representUserId, (CryptoDataTypeEnum)(int)type, certThumbprint, data, description, out cryptoId);
			return cryptoId;
		}

		/// <summary>The last encrypted object of the type kept for the object and the account (CryptoGetObject).</summary>
		public byte[] GetCryptObject(Guid objectId, string accountName, CryptObjectType type)
		{
			byte[] data;
			Session.Server.CryptoGetObject(Session.Id, objectId, accountName, (CryptoDataTypeEnum)(int)type, out data);
			return data;
		}

		/// <summary>Deletes the encrypted objects of the type kept for the object: the account's, or all (CryptoDeleteObject).</summary>
		public void DeleteCryptObjects(Guid objectId, string accountName, CryptObjectType type)
		{
			Session.Server.CryptoDeleteObject(Session.Id, objectId, accountName, accountName == null, (CryptoDataTypeEnum)(int)type);
		}

		/// <summary>
		/// Keeps a signature on the server (CryptoAddObject) as an encrypted object of its owner card
		/// (the signature's own id when it has no card), of the signer, under the certificate it was
		/// made with; gives the id to read it back with (<see cref="GetCryptObject"/>).
		/// </summary>
		public Guid StoreSignature(Guid signatureId, Guid ownerId, byte[] signatureData, string certificate, Guid signerId, string description)
		{
			if (signatureData == null)
				throw new ArgumentNullException("signatureData");
			Guid cryptoId;
			Session.Server.CryptoAddObject(Session.Id, ownerId == Guid.Empty ? signatureId : ownerId, null, signerId,
				CryptoDataTypeEnum.Certificate, certificate, signatureData, description, out cryptoId);
			return cryptoId;
		}
	}
}
