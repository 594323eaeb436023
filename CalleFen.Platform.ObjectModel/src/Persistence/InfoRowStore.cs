/*
 * Exposes one search result row as a read-only property store. Values are read from the row by
 * name, and writes throw ObjectReadOnly. The row has no identity or place in a tree, so TypeId is
 * Guid.Empty, and ObjectId, IsRoot and every child or parent operation throw
 * NotSupportedException.
 */
using System;
using CalleFen.Platform.ObjectManager;

namespace CalleFen.Platform.ObjectModel.Persistence
{
    internal sealed class InfoRowStore : PropertyStore
    {
        private readonly InfoRow rowData;

        #region Constructors

        public InfoRowStore(InfoRow rowData)
        {
            this.rowData = rowData;
        }

        #endregion //Constructors

        public override Guid TypeId
        {
            // Unlike ObjectId, which throws, this returns Guid.Empty.
            get { return Guid.Empty; }
        }

        public override Guid ObjectId
        {
            get { throw new NotSupportedException(); }
        }

        public override bool IsRoot
        {
            get { throw new NotSupportedException(); }
        }

        public override object GetValue(string name)
        {
            // Lookup is left entirely to the row's indexer, so an unknown name behaves however
            // InfoRow's indexer handles it.
            return rowData[name];
        }

        public override void SetValue(string name, object value)
        {
            throw OMError.ObjectReadOnly();
        }

        public override bool ChildObjectExists(Guid objectId, Guid objectTypeId, bool checkCache)
        {
            throw new NotSupportedException();
        }

        public override PropertyStore GetChildObject(Guid objectId, Guid objectTypeId)
        {
            throw new NotSupportedException();
        }

        public override PropertyStore GetFirstChild(Guid typeId)
        {
            throw new NotSupportedException();
        }

        public override PropertyStore[] GetChildObjects(Guid typeId)
        {
            throw new NotSupportedException();
        }

        public override PropertyStore[] GetChildObjects()
        {
            throw new NotSupportedException();
        }

        public override PropertyStore CreateChildObject(Guid objectTypeId, Guid objectId)
        {
            throw new NotSupportedException();
        }

        public override void RemoveChildObject(Guid objectTypeId, Guid objectId)
        {
            throw new NotSupportedException();
        }

        public override PropertyStore GetParentObject(bool treeParent)
        {
            throw new NotSupportedException();
        }

        public override void ChangeParent(Guid objectId)
        {
            throw new NotSupportedException();
        }
    }
}
