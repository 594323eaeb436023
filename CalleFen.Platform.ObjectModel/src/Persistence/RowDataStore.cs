/*
 * Adapts one RowData, a row of a section in a card's data, to PropertyStore and hands out new
 * stores for related rows. Reads go through RowDataForRead, which returns the held row. SetValue,
 * child creation and removal, moves, copies, access-control writes and Refresh go through
 * RowDataForEdit instead. On a read-only store, RowDataForEdit reloads the card through the
 * session's CardManager, swaps in the same row from it and clears isReadOnly. Stores built from
 * this one inherit its current isReadOnly value, so stores made before that first edit keep the
 * old row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.AccessControl;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectManager.Metadata;
using CalleFen.Platform.Security.AccessControl;
using OMSectionType = CalleFen.Platform.ObjectManager.Metadata.SectionType;
using OMSecuredObjectType = CalleFen.Platform.Security.AccessControl.SecureObjectType;

namespace CalleFen.Platform.ObjectModel.Persistence
{
    internal sealed class RowDataStore : PropertyStore
    {
        /// <summary>
        /// The wrapped row; RowDataForEdit can replace it once.
        /// </summary>
        private RowData rowData;
        /// <summary>
        /// Stays true until RowDataForEdit has reloaded an editable copy of the row.
        /// </summary>
        private bool isReadOnly;

        public RowDataStore(RowData rowData, bool isReadOnly)
        {
            this.rowData = rowData;
            this.isReadOnly = isReadOnly;
        }

        /// <summary>
        /// Returns the type id of the row's section and never triggers a reload.
        /// </summary>
        public override Guid TypeId
        {
            get { return RowDataForRead.Section.Type.Id; }
        }

        public override Guid ObjectId
        {
            get { return RowDataForRead.Id; }
        }

        public override bool IsRoot
        {
            get { return false; }
        }

        public override object GetValue(string name)
        {
            RowData rowData = RowDataForRead;
            return rowData[name];
        }

        public override void SetValue(string name, object value)
        {
            // The plain indexer is tried first. If it raises ObjectManagerException, the value is
            // written again through SetValue, passing the field's declared type from the section's
            // field metadata.
            try
            {
                RowData rowData = RowDataForEdit;
                rowData[name] = value;
            }
            catch (ObjectManagerException)
            {
                RowData rowData = RowDataForEdit;
                FieldType type = rowData.Section.Fields[name].Type.Type;
                rowData.SetValue(name, value, type);
            }
        }

        public override bool ChildObjectExists(Guid objectId, Guid objectTypeId, bool checkCache)
        {
            // Returns false instead of throwing when the card lacks the type, when the row lacks
            // the child section, or when GetRow throws.
            RowData rowData = RowDataForRead;
            if (!rowData.Card.Sections.Contains(objectTypeId))
                return false;
            SectionData currentSectionData = rowData.Section;
            SectionData childSectionData = rowData.Card.Sections[objectTypeId];
            // When objectTypeId names the row's own section, the object is looked up as another
            // row of that section. Otherwise it must be in one of this row's child sections.
            if (currentSectionData.Id == childSectionData.Id)
            {
                try
                {
                    return rowData.Section.GetRow(objectId) != null;
                }
                catch
                {
                    return false;
                }
            }
            if (!rowData.ChildSections.Contains(objectTypeId))
                return false;
            SectionData sectionData = rowData.ChildSections[objectTypeId].Section;
            try
            {
                return sectionData.GetRow(objectId) != null;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Uses the same lookup as ChildObjectExists, but an unknown type throws ArgumentException
        /// and errors from GetRow propagate.
        /// </summary>
        public override PropertyStore GetChildObject(Guid objectId, Guid objectTypeId)
        {
            RowData rowData = RowDataForRead;
            if (!rowData.Card.Sections.Contains(objectTypeId))
                throw new ArgumentException("objectTypeId");
            SectionData currentSectionData = rowData.Section;
            SectionData childSectionData = rowData.Card.Sections[objectTypeId];
            RowData rowData1;
            if (currentSectionData.Id == childSectionData.Id)
            {
                rowData1 = rowData.Section.GetRow(objectId);
            }
            else
            {
                if (!rowData.ChildSections.Contains(objectTypeId))
                    throw new ArgumentException("objectTypeId");
                rowData1 = rowData.ChildSections[objectTypeId].Section.GetRow(objectId);
            }
            return new RowDataStore(rowData1, isReadOnly);
        }

        /// <summary>
        /// Wraps FirstRow of the named child section and throws ArgumentException when the row has
        /// no such child section.
        /// </summary>
        public override PropertyStore GetFirstChild(Guid typeId)
        {
            RowData rowData = RowDataForRead;
            if (!rowData.ChildSections.Contains(typeId))
                throw new ArgumentException("typeId");
            return new RowDataStore(rowData.ChildSections[typeId].FirstRow, isReadOnly);
        }

        public override PropertyStore[] GetChildObjects(Guid typeId)
        {
            RowData rowData = RowDataForRead;
            if (!rowData.ChildSections.Contains(typeId))
                throw new ArgumentException("typeId");
            return
                rowData.ChildSections[typeId].Rows.Select(row => new RowDataStore(row, isReadOnly) as PropertyStore)
                    .ToArray();
        }

        /// <summary>
        /// Wraps each of ChildRows, the collection that CreateChildObject adds to for children in
        /// the row's own section.
        /// </summary>
        public override PropertyStore[] GetChildObjects()
        {
            return RowDataForRead.ChildRows.Select(row => new RowDataStore(row, isReadOnly) as PropertyStore).ToArray();
        }

        public override PropertyStore CreateChildObject(Guid objectTypeId, Guid objectId)
        {
            // Goes through RowDataForEdit, so on a read-only store the new row is added to the
            // reloaded card data.
            RowData rowData = RowDataForEdit;
            if (!rowData.Card.Sections.Contains(objectTypeId))
                throw new ArgumentException("objectTypeId");
            SectionData currentSectionData = rowData.Section;
            SectionData secionData = rowData.Card.Sections[objectTypeId];
            RowData childRowData;
            if (currentSectionData.Id == secionData.Id)
            {
                childRowData = rowData.ChildRows.AddNew(objectId);
            }
            else
            {
                if (!rowData.ChildSections.Contains(objectTypeId))
                    throw new ArgumentException("objectTypeId");
                childRowData = rowData.ChildSections[objectTypeId].Rows.AddNew(objectId);
            }
            return new RowDataStore(childRowData, isReadOnly);
        }

        public override void RemoveChildObject(Guid objectTypeId, Guid objectId)
        {
            RowData rowData = RowDataForEdit;
            if (!rowData.Card.Sections.Contains(objectTypeId))
                throw new ArgumentException("objectTypeId");
            SectionData currentSectionData = rowData.Section;
            SectionData childSectionData = rowData.Card.Sections[objectTypeId];
            if (currentSectionData.Id == childSectionData.Id)
                rowData.ChildRows.Remove(objectId);
            else
            {
                if (!rowData.ChildSections.Contains(objectTypeId))
                    throw new ArgumentException("objectTypeId");
                rowData.ChildSections[objectTypeId].Rows.Remove(objectId);
            }
        }

        public override void ChangeParent(Guid parentId)
        {
            RowData rowData = RowDataForEdit;
            // Tree rows pass the parent as Move's first argument. Other sections need a non-empty
            // parentId, passed as the second argument.
            if (rowData.Section.Type.Type == OMSectionType.Tree)
            {
                rowData.Move(parentId, Guid.Empty);
            }
            else
            {
                if (parentId.Equals(Guid.Empty))
                    throw Error.ArgumentOutOfRange("objectId", parentId);
                rowData.Move(Guid.Empty, parentId);
            }
        }

        public override PropertyStore CopyChildObject(Guid parentId)
        {
            RowData rowData = RowDataForEdit;
            RowData copiedRowData;
            // Uses the same split as ChangeParent. The returned store wraps the new copy, not the
            // original row.
            if (rowData.Section.Type.Type == OMSectionType.Tree)
            {
                copiedRowData = rowData.Copy(parentId, Guid.Empty);
            }
            else
            {
                if (parentId.Equals(Guid.Empty))
                    throw Error.ArgumentOutOfRange("objectId", parentId);
                copiedRowData = rowData.Copy(Guid.Empty, parentId);
            }
            return new RowDataStore(copiedRowData, isReadOnly);
        }

        public override PropertyStore GetParentObject(bool treeParent)
        {
            RowData rowData = RowDataForRead;
            RowData parentRowData = null;
            try
            {
                SectionData sectionData = rowData.Section;
                var parentSection = sectionData.Type.ParentSection;
                // With treeParent set, the parent row is returned only in a tree section, and
                // other sections give null. Without it, the parent comes from the row's
                // SubSection.
                if (treeParent)
                    parentRowData = sectionData.Type.Type == OMSectionType.Tree ? rowData.ParentRow : null;
                else
                    parentRowData = rowData.SubSection.ParentRow;
            }
            catch (ObjectManagerException ex)
            {
                // This error code is absorbed so the method returns null; any other code is
                // rethrown.
                if (ex.ErrorCode != 768)
                    throw;
            }
            catch (StorageServer.StorageServerException ex)
            {
                if (ex.ErrorCode != 1376)
                    throw;
            }
            return parentRowData != null ? new RowDataStore(parentRowData, isReadOnly) : null;
        }

        /// <summary>
        /// Any exception from PlaceLock is swallowed and reported as false. Locking uses
        /// RowDataForRead, so it doesn't reload a read-only store.
        /// </summary>
        public override bool LockObject(bool permanently)
        {
            try
            {
                RowData rowData = RowDataForRead;
                rowData.PlaceLock(permanently);
                return true;
            }
            catch (Exception)
            {
            }
            return false;
        }

        public override void UnlockObject()
        {
            RowData rowData = RowDataForRead;
            rowData.RemoveLock();
        }

        public override ObjectLockInfo GetObjectLockInfo()
        {
            RowData rowData = RowDataForRead;
            ObjectLockStatus status = ConvertLockStatus(rowData.LockStatus);
            // A free row reports an empty owner instead of LockOwner.
            return new ObjectLockInfo(status, status == ObjectLockStatus.Free ? string.Empty : rowData.LockOwner);
        }

        /// <summary>
        /// Reads the raw access-control bytes for this row id and section id, covering all
        /// AccessControlSections.
        /// </summary>
        public override byte[] GetObjectAccessControl(ObjectAccessControlType accessControlType)
        {
            RowData rowData = RowDataForRead;
            OMSecuredObjectType type = ConvertObjectAccessControlType(accessControlType);
            return rowData.Session.AccessManager.GetRawAccessControl(type, rowData.Id, rowData.Section.Id,
                AccessControlSections.All);
        }

        public override void SetObjectAccessControl(ObjectAccessControlType accessControlType, byte[] binaryForm)
        {
            // A read-only store first switches to an editable row; the bytes are then written with
            // default propagation.
            RowData rowData = RowDataForEdit;
            OMSecuredObjectType type = ConvertObjectAccessControlType(accessControlType);
            rowData.Session.AccessManager.SetRawAccessControl(type, rowData.Id, rowData.Section.Id, binaryForm,
                AccessControlSections.All, AccessControlPropagation.Default);
        }

        public override void Refresh()
        {
            // Refreshing a read-only store first reloads it as editable.
            RowData rowData = RowDataForEdit;
            rowData.Refresh();
        }

        internal RowData RowDataForRead
        {
            get { return rowData; }
        }

        internal RowData RowDataForEdit
        {
            get
            {
                // The reload finds the card by id, then the section by this row's section id, then
                // the row by its id. Later calls return the cached row because isReadOnly is then
                // false.
                if (isReadOnly)
                {
                    rowData = rowData.Session.CardManager.GetCardData(rowData.Card.Id, false).Sections[
                        rowData.Section.Id].GetRow(rowData.Id);
                    isReadOnly = false;
                }
                return rowData;
            }
        }

        /// <summary>
        /// Only Card and Row are mapped; any other value throws.
        /// </summary>
        private static OMSecuredObjectType ConvertObjectAccessControlType(ObjectAccessControlType accessControlType)
        {
            switch (accessControlType)
            {
                case ObjectAccessControlType.Card:
                    return OMSecuredObjectType.Card;
                case ObjectAccessControlType.Row:
                    return OMSecuredObjectType.Row;
                default:
                    throw Error.ArgumentOutOfRange("accessControlType", accessControlType);
            }
        }

        /// <summary>
        /// Maps the five lock states one to one; an unlisted state throws.
        /// </summary>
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
    }
}
