/*
 * Serves card objects as a persistent store backed by XML files in one folder, with one file per
 * card named after its id. Root stores are loaded on first request and cached by card id. Section
 * lookups reach those root stores through the card that owns the section type. A transaction is a
 * flag that brackets BeginUpdate, Commit and CancelUpdate across the cached root stores.
 */
namespace CalleFen.Platform.ObjectModel.Persistence
{
	using System;
	using System.Xml;
	using System.IO;
	using System.Collections.Generic;
	using CalleFen.Platform.Data.Metadata;
	using CalleFen.Platform.Data.Metadata.CardModel;
	using CalleFen.Platform.ObjectModel.Search;

	internal sealed class XmlStore : IPersistentStore
	{
		internal const string StorePathData = "StorePath";
		/// <summary>
		/// Root stores keyed by card id; entries are only ever added.
		/// </summary>
		Dictionary<Guid, XmlDocStore> rootObjects = new Dictionary<Guid, XmlDocStore>();
		string storePath;
		bool transactionActive = false;

		public XmlStore(string storePath)
		{
			if (storePath == null)
				throw new ArgumentNullException("storePath");

			this.storePath = storePath;
		}
		#region IPersistentStore Members

		public PropertyStore GetObject(Guid cardId, bool refresh)
		{
			XmlDocStore info;

			// On a cache miss the document is loaded and its metadata card resolved; on a hit the
			// cached store is returned and refresh is not consulted.
			if (!rootObjects.TryGetValue(cardId, out info))
			{
				XmlDocument doc = GetObjectDocument(cardId);
				IMetadataProvider provider = StaticObjectContext.Current.GetService<IMetadataProvider>();
				if (provider == null)
					throw Error.NotSupported("Can't create IMetadataProvider service");

				Guid typeId = GetObjectType(doc);

				Card card = provider.GetCard(typeId);

				// Places the folder path in the card's UserData under StorePathData, where code
				// that holds the card can read it.
				card.UserData[StorePathData] = this.storePath;

				info = new XmlDocStore(doc, card);

				rootObjects[cardId] = info;
			}
			return info;
		}

		public PropertyStore GetObject(Guid objectTypeId, Guid objectId)
		{
			IMetadataProvider provider = StaticObjectContext.Current.GetService<IMetadataProvider>();
			if (provider == null)
				throw Error.NotSupported("Can't create IMetadataProvider service");

			CardSection sect = provider.GetSection(objectTypeId);

			// Finds only cards that were already loaded through GetObject(cardId, refresh).
			// Otherwise the dictionary indexer throws KeyNotFoundException.
			return rootObjects[((CardNamedObject)sect.GetParent<Card>()).Id];
		}

		public PropertyStore CreateObject(Guid objectTypeId)
		{
			throw new NotImplementedException();
		}

		public void DeleteObject(Guid objectId)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Both overloads return true for any id without checking the files.
		/// </summary>
		public bool ObjectExists(Guid objectId, bool checkCache)
		{
			return true;
		}

		public bool ObjectExists(Guid objectTypeId, Guid objectId, bool checkCache)
		{
			return true;
		}

		public PropertyStore[] FindObjects(Criterion criteria)
		{
			throw new NotImplementedException();
		}

		public void DownloadFile(Guid fileId, string destinationFilePath)
		{
			throw new NotImplementedException();
		}

		public Guid UploadFile(string sourceFilePath)
		{
			throw new NotImplementedException();
		}

		public void UploadFile(Guid fileId, string sourceFilePath)
		{
			throw new NotImplementedException();
		}

		public void StartTransaction()
		{
			// A start while a transaction is active is rejected.
			if (transactionActive)
				throw OMError.TransactionAlreadyActive();

			transactionActive = true;

			try
			{
				// BeginUpdate is called only on root stores cached at this moment.
				foreach (XmlDocStore store in rootObjects.Values)
					store.BeginUpdate();
			}
			catch
			{
				// On failure the stores are cancelled, the transaction ends inactive and the error
				// is rethrown.
				this.RollbackTransaction();
				throw;
			}
		}
		public void CommitTransaction()
		{
			if (!transactionActive)
				throw OMError.TransactionNotActive();

			// A failure leaves the transaction active, so that the caller's RollbackTransaction
			// cancels the stores and ends it.
			foreach (XmlDocStore store in rootObjects.Values)
				store.Commit();

			transactionActive = false;
		}
		public void RollbackTransaction()
		{
			if (!transactionActive)
				throw OMError.TransactionNotActive();

			try
			{
				// Errors from CancelUpdate are ignored, and the flag is cleared in every case, so
				// a rollback always ends the transaction.
				foreach (XmlDocStore store in rootObjects.Values)
					store.CancelUpdate();
			}
			catch
			{ }
			finally
			{
				transactionActive = false;
			}
		}

		public string UserAccount
		{
			get { throw new NotImplementedException(); }
		}

		public PropertyStore[] FindObjects(QueryObject query)
		{
			throw new NotImplementedException();
		}

		public Guid GetObjectType(Guid objectId)
		{
			try
			{
				XmlDocument document = GetObjectDocument(objectId);

				return GetObjectType(document);
			}
			catch (Exception ex)
			{
				// Any failure, including a missing file, is wrapped by
				// OMError.GetObjectTypeFailed.
				throw OMError.GetObjectTypeFailed(ex);
			}
		}

		public Guid GetObjectType(XmlDocument document)
		{
			try
			{
				// Reads the CardTypeID attribute of the first child of the document's second
				// top-level node, and parses it as a Guid.
				return new Guid(document.ChildNodes[1].ChildNodes[0].Attributes["CardTypeID"].Value);
			}
			catch (Exception ex)
			{
				throw OMError.GetObjectTypeFailed(ex);
			}
		}

		public byte[] CreateSecurityDescriptor(System.Guid securityClassId, byte[] parentDesc, CalleFen.Platform.Security.AccessControl.AccessControlPropagation propagationFlags)
		{
			throw new System.NotImplementedException();
		}

		public byte[] UpdateSecurityDescriptor(System.Guid securityClassId, byte[] oldDescriptor, byte[] newDescriptor, System.Security.AccessControl.AccessControlSections includeSections)
		{
			throw new System.NotImplementedException();
		}

		#endregion

		XmlDocument GetObjectDocument(Guid cardId)
		{
			// The file name is the card id in the default hyphenated Guid form followed by ".xml",
			// inside storePath.
			string path = Path.Combine(this.storePath, cardId.ToString() + ".xml");

			if (!File.Exists(path))
				throw new NotSupportedException(string.Format("Can't find file {0}", path));

			XmlDocument doc = new XmlDocument();
			doc.Load(path);

			return doc;
		}
	}
}
