using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectManager.Metadata;
using CalleFen.Platform.Security.AccessControl;
using CalleFen.Platform.StorageServer;
using System;
using System.Diagnostics;
using System.Linq;
using System.Security.AccessControl;

namespace CalleFen.Platform.ObjectModel.Persistence
{
	/// <summary>
	/// Represents a property-store of a card.
	/// </summary>
	internal sealed class CardDataStore : PropertyStore
	{
		/// <summary>
		/// Error code of an attempt to create an already existing card section.
		/// </summary>
		private const int CardSectionAlreadyExistsErrorCode = 806;

		/// <summary>
		/// Error code of an attempt to create a standard version of a task in a second level section.
		/// </summary>
		private const int CanNotCreateTaskInSecondLevelSectionErrorCode = 1366;

		/// <summary>
		/// Card data of this property store
		/// </summary>
		/// <remarks>Value can be changed to a new copy of the original</remarks>
		private CardData cardData;
		/// <summary>
		/// Indicates if this store is readonly.
		/// </summary>
		private bool isReadonly;

		/// <summary>
		/// Initializes a new instance of the <see cref="CardDataStore"/> class with specified card data object.
		/// </summary>
		/// <param name="cardData"><see cref="CardData"/> to be wrapped with Object Model classes.</param>
		/// <param name="isReadonly">Specifies this store is readonly.</param>
		public CardDataStore(CardData cardData, bool isReadonly)
		{
			this.cardData = cardData;
			this.isReadonly = isReadonly;
		}

		/// <summary>
		/// Gets the type identifier for card.
		/// </summary>
		/// <value><see cref="CardType"/> unique identifier.</value>
		public override Guid TypeId
		{
			get { return CardDataForRead.Type.Id; }
		}

		/// <summary>
		/// Gets the object identifier for this card.
		/// </summary>
		/// <value>Card's unique identifier (<see cref="CardData.Id"/>.</value>
		public override Guid ObjectId
		{
			get { return CardDataForRead.Id; }
		}

		/// <summary>
		/// Returns value indicating that this object is a root in a card object tree.
		/// </summary>
		public override bool IsRoot
		{
			get { return true; }
		}

		/// <summary>
		/// Returns a value of the current card.
		/// </summary>
		/// <param name="name">Name of the property for value.</param>
		/// <returns></returns>
		public override object GetValue(string name)
		{
			// Reads never trigger the reload for edit.
			var ctx = CardDataForRead;

			switch (name)
			{
				case "InstanceID": return ctx.Id;
				case "Description": return ctx.Description;
				case "ChangeDate": return ctx.ChangeDate;
				case "CreateDate": return ctx.CreateDate;
				case "Barcode": return ctx.Barcode;
				default:
					// Only these five names are supported; any other name, including a null name,
					// throws.
					throw OMError.InvalidPropertyName("name", name);
			}
		}

		/// <summary>
		/// Sets <paramref name="value"/> for the specified by <paramref name="name"/> property of the card.
		/// </summary>
		/// <param name="name">Name of the property in which value is set.</param>
		/// <param name="value">Value to set.</param>
		public override void SetValue(string name, object value)
		{
			// Takes the edit copy before checking the name, so even an invalid name can reload the
			// card.
			var ctx = CardDataForEdit;

			switch (name)
			{
				case "Description":
					// Null is stored as an empty string, never as null.
					if (value != null)
						ctx.Description = value.ToString();
					else
						ctx.Description = string.Empty;
					break;

				case "Barcode":
					if (value != null)
						ctx.Barcode = value.ToString();
					else
						ctx.Barcode = string.Empty;
					break;

				default:
					throw OMError.InvalidPropertyName("name", name);
			}
		}

		/// <summary>
		/// Indicates if object with specified <paramref name="objectId"/> has a child object with specified <paramref name="objectTypeId"/>.
		/// </summary>
		/// <param name="objectId">Unique identifier of the object.</param>
		/// <param name="objectTypeId">Unique identifier of the object's child type.</param>
		/// <param name="checkCache">True to check object in the cache</param>
		/// <returns>True if object has specified child object, otherwise - false.</returns>
		public override bool ChildObjectExists(Guid objectId, Guid objectTypeId, bool checkCache)
		{
			var ctx = CardDataForRead;

			// A missing section, or any failure looking up the row, is reported as false rather
			// than thrown.
			if (!ctx.Sections.Contains(objectTypeId))
				return false;

			var section = ctx.Sections[objectTypeId];

			try
			{
				return section.GetRow(objectId) != null;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Returns a child property store with specified object identifier and type identifier.
		/// </summary>
		/// <param name="objectId">Unique identifier of the child object.</param>
		/// <param name="objectTypeId">Unique identifier of the child object type.</param>
		/// <returns>Property store instance of the child object.</returns>
		public override PropertyStore GetChildObject(Guid objectId, Guid objectTypeId)
		{
			var context = CardDataForRead;

			if (!context.Sections.Contains(objectTypeId))
				throw new ArgumentException(string.Format("objectTypeId: {0}, cardTypeId: {1}, objectId: {2}, cardId: {3} ", objectTypeId, context.Type.Id, objectId, context.Id));

			var section = context.Sections[objectTypeId];
			// A top-level struct section has a single row, so the object id is ignored and the
			// first row is returned; nested struct sections are looked up by id.
			return new RowDataStore(section.Type.Type == SectionType.Struct && section.Type.ParentSection == null ? section.FirstRow : section.GetRow(objectId), isReadonly);
		}

		/// <summary>
		/// Returns a first child property store with specified type identifier.
		/// </summary>
		/// <param name="typeId">Unique identifier of a child type.</param>
		/// <returns>Property store instance of the first child.</returns>
		/// <exception cref="ArgumentException"><paramref name="typeId"/> is invalid.</exception>
		public override PropertyStore GetFirstChild(Guid typeId)
		{
			var ctx = CardDataForRead;
			if (!ctx.Sections.Contains(typeId))
				throw new ArgumentException("typeId");

			return new RowDataStore(ctx.Sections[typeId].FirstRow, isReadonly);
		}

		/// <summary>
		/// Returns all child property stores with specified type identifier.
		/// </summary>
		/// <param name="typeId">Unique identifier of a child type.</param>
		/// <returns>Collection of child property stores.</returns>
		/// <exception cref="ArgumentException"><paramref name="typeId"/> is invalid.</exception>
		public override PropertyStore[] GetChildObjects(Guid typeId)
		{
			var ctx = CardDataForRead;
			if (!ctx.Sections.Contains(typeId))
				throw new ArgumentException("typeId");

			var section = ctx.Sections[typeId];
			// Struct sections always give a one-element array, and that element is null when the
			// section has no row; other sections give one store per row, or an empty array.
			return section.Type.Type == SectionType.Struct ? new PropertyStore[] { section.Rows.Count() == 0 ? null : new RowDataStore(section.FirstRow, isReadonly) } : (from row in section.Rows select new RowDataStore(row, isReadonly)).ToArray();
		}


		/// <summary>
		/// Returns all child objects.
		/// </summary>
		/// <returns>Collection of child objects, or null if child objects not found.</returns>
		public override PropertyStore[] GetChildObjects()
		{
			throw new NotSupportedException();
		}


		/// <summary>
		/// Creates a child object with specified identifiers and returns its property store.
		/// </summary>
		/// <param name="objectTypeId">Unique identifier of child type.</param>
		/// <param name="objectId">Unique identifier of child object.</param>
		/// <returns>Child property store.</returns>
		/// <exception cref="ArgumentException"><paramref name="objectTypeId"/> is invalid.</exception>
		/// <returns>Child object property store.</returns>
		public override PropertyStore CreateChildObject(Guid objectTypeId, Guid objectId)
		{
			var ctx = CardDataForEdit;

			if (!ctx.Sections.Contains(objectTypeId))
				throw new ArgumentException("objectTypeId");

			RowData row = null;
			var section = ctx.Sections[objectTypeId];

			try
			{
				// A struct section that already holds a row reuses it instead of creating a second
				// one.
				if (section.Type.Type == SectionType.Struct && section.Rows.Count > 0)
				{
					row = section.FirstRow;
				}
				else
				{
					row = section.CreateRow(objectId);
				}
			}
			catch (Exception e)
			{
				Trace.WriteLine("CardDataStore: Unable to create child object:" + objectTypeId.ToString("B") + " " + e.ToString() + " " + section.Type.Type);

				var section_already_exists = false;
				var task_id_from_second_level = false;
				// The two error codes are recovered from only for struct sections; in all other
				// cases the exception is rethrown.
				if (section.Type.Type == SectionType.Struct)
				{
					section_already_exists = e is ObjectManagerException && ((ObjectManagerException)e).ErrorCode == CardSectionAlreadyExistsErrorCode;
					task_id_from_second_level = e is StorageServerException && ((StorageServerException)e).ErrorCode == CanNotCreateTaskInSecondLevelSectionErrorCode;
				}
				if (section_already_exists)
				{
					row = section.FirstRow;
				}
				else if (task_id_from_second_level)
				{
					// The section is refreshed before its first row is read, because the failed
					// create means the locally held rows may not include the row.
					section.Refresh();
					row = section.FirstRow;
				}
				else
				{
					throw;
				}
			}
			// The child store keeps the read-only flag as it was when this store was created, even
			// if that flag has just been cleared.
			return new RowDataStore(row, isReadonly);
		}

		/// <summary>
		/// Removes child object with specified identifiers.
		/// </summary>
		/// <param name="objectTypeId">Unique identifier of child type.</param>
		/// <param name="objectId">Unique identifier of child object.</param>
		/// <exception cref="ArgumentException"><paramref name="objectTypeId"/> is invalid.</exception>
		public override void RemoveChildObject(Guid objectTypeId, Guid objectId)
		{
			var ctx = CardDataForEdit;

			if (!ctx.Sections.Contains(objectTypeId))
				throw new ArgumentException("objectTypeId");

			ctx.Sections[objectTypeId].DeleteRow(objectId);
		}

		/// <summary>
		/// Changes parent object.
		/// </summary>
		/// <param name="objectId">Unique identifier of the document to which this document will be assigned.</param>
		public override void ChangeParent(Guid objectId)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Returns a property store instance of the object's parent object.
		/// </summary>
		/// <param name="treeParent">True to return a parent object in an object tree (doc section), false to return a parent object in data tree (doc section or another doc).</param>
		/// <returns>Parent object property store, or null if this object is root.</returns>
		public override PropertyStore GetParentObject(bool treeParent)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Locks object.
		/// </summary>
		/// <param name="permanently">True to lock this object permanently, false to lock it temporarily.</param>
		/// <returns>True if object was locked, false if object was not locked.</returns>
		public override bool LockObject(bool permanently)
		{
			// Any failure to place the lock, whatever its cause, is reported as false and the
			// exception is discarded.
			try
			{
				CardDataForRead.PlaceLock(permanently);
				return true;
			}
			catch (Exception)
			{
			}

			return false;
		}

		/// <summary>
		/// Unlocks object.
		/// </summary>
		public override void UnlockObject()
		{
			CardDataForRead.RemoveLock();
		}

		/// <summary>
		/// Returns lock status of the object.
		/// </summary>
		/// <returns>Lock status of the object.</returns>
		public override ObjectLockInfo GetObjectLockInfo()
		{
			ObjectLockStatus lockStatus = ConvertLockStatus(CardDataForRead.LockStatus);
			// The owner is reported only when the card is not free; a free card always reports an
			// empty owner.
			return new ObjectLockInfo(lockStatus, lockStatus != ObjectLockStatus.Free ? CardDataForRead.LockOwner : string.Empty);
		}

		/// <summary>
		/// Returns an ACL of this object in binary form.
		/// </summary>
		/// <param name="accessControlType">Type of ACL to be returned.</param>
		/// <returns>ACL of this object in binary form.</returns>
		public override byte[] GetObjectAccessControl(ObjectAccessControlType accessControlType)
		{
			var context = CardDataForRead;

			SecureObjectType objectType = ConvertObjectAccessControlType(accessControlType);
			// Guid.Empty is passed as the secondary id, so the ACL is read for the card as a
			// whole.
			byte[] acl = context.Session.AccessManager.GetRawAccessControl(objectType, context.Id, Guid.Empty, AccessControlSections.All);

			return acl;
		}

		/// <summary>
		/// Sets an ACL of this object in binary form.
		/// </summary>
		/// <param name="accessControlType">Type ACL to be set.</param>
		/// <param name="binaryForm">ACL in binary form.</param>
		public override void SetObjectAccessControl(ObjectAccessControlType accessControlType, byte[] binaryForm)
		{
			var context = CardDataForEdit;

			SecureObjectType objectType = ConvertObjectAccessControlType(accessControlType);
			context.Session.AccessManager.SetRawAccessControl(objectType, context.Id, Guid.Empty, binaryForm, AccessControlSections.All, AccessControlPropagation.None);
		}

		/// <summary>
		/// Refreshes all the data on the current card object.
		/// </summary>
		public override void Refresh()
		{
			// Refreshing goes through the edit accessor, so a read-only store is switched to an
			// editable copy first.
			CardDataForEdit.Refresh(true);
		}

		/// <summary>
		/// Gets a <see cref="CardData"/> object for read.
		/// </summary>
		/// <remarks>
		/// In this case data will not be cached in the object context.
		/// </remarks>
		internal CardData CardDataForRead
		{
			get { return cardData; }
		}

		/// <summary>
		/// Gets a <see cref="CardData"/> object for edit.
		/// </summary>
		/// <remarks>
		/// In this case data will be cached in the object context, if it isn't.
		/// </remarks>
		internal CardData CardDataForEdit
		{
			get
			{
				// On the first edit, a read-only store reloads the card from the session's card
				// manager and keeps that copy from then on; later reads see the reloaded data.
				if (isReadonly)
				{
					cardData = cardData.Session.CardManager.GetCardData(this.cardData.Id, false);
					isReadonly = false;
				}

				return cardData;
			}
		}

		/// <summary>
		/// Converts a <see cref="CalleFen.Platform.ObjectManager.LockStatus"/> value to a <see cref="ObjectLockStatus"/> value.
		/// </summary>
		/// <param name="lockStatus">Object manager's lock status value.</param>
		/// <returns>Object model's lock status value.</returns>
		private static ObjectLockStatus ConvertLockStatus(LockStatus lockStatus)
		{
			switch (lockStatus)
			{
				case LockStatus.Free:
					return ObjectLockStatus.Free;
				case LockStatus.Locked:
					return ObjectLockStatus.Locked;
				case LockStatus.CheckedOut:
					return ObjectLockStatus.CheckedOut;
				case LockStatus.OwnerLocked:
					return ObjectLockStatus.OwnerLocked;
				case LockStatus.OwnerCheckedOut:
					return ObjectLockStatus.OwnerCheckedOut;
				default:
					throw Error.ArgumentOutOfRange("lockStatus", lockStatus);
			}
		}

		/// <summary>
		/// Conerts a <see cref="ObjectAccessControlType"/> value to a <see cref="SecureObjectType"/> value.
		/// </summary>
		/// <param name="accessControlType">Object model's object ACL value.</param>
		/// <returns>Operating system's object ACL value.</returns>
		private static SecureObjectType ConvertObjectAccessControlType(ObjectAccessControlType accessControlType)
		{
			switch (accessControlType)
			{
				case ObjectAccessControlType.Card:
					return SecureObjectType.Card;
				case ObjectAccessControlType.Row:
					// A row ACL maps to the task secure type, the only row kind supported here.
					return SecureObjectType.Task;
				default:
					throw Error.ArgumentOutOfRange("accessControlType", accessControlType);
			}
		}
	}
}
