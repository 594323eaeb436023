/*
 * Wraps the rows of one card section as an editable, sortable binding list of DataItem objects for
 * a RowDataSource, and exposes them as a tree through IHierarchyList. Additions and removals are
 * written back to the underlying RowDataCollection or, when the source follows a parent binding
 * source, to the section itself. The column schema is read from the section's field metadata on
 * each request. Sorting reorders the inner list in place and keeps the earlier order in
 * originalList for RemoveSortCore.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using CalleFen.Platform.WinForms.DataSource.Design;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectManager.Metadata;
using CardSection = CalleFen.Platform.ObjectManager.Metadata.Section;

namespace CalleFen.Platform.WinForms.DataSource
{
    internal sealed class RowDataItemList : BindingList<DataItem>, ITypedList, IHierarchyList
    {
        /// <summary>
        /// These are field aliases read from each DataItem as strings and converted to Guids: the
        /// row's own id, and the id of its parent in the section's row tree.
        /// </summary>
        private const string RowId = "RowID";
        private const string ParentTreeRowId = "ParentTreeRowID";

        private RowDataSource dataSource;
        /// <summary>
        /// Holds the collection last passed to Rebind, which is the target of adds, removes and
        /// hierarchy lookups; Reset sets it to null.
        /// </summary>
        private RowDataCollection items;
        private bool sorted;
        private ListSortDirection sortDirection;
        private PropertyDescriptor sortPropDescr;
        private readonly List<DataItem> originalList = new List<DataItem>();

        public RowDataItemList(RowDataSource dataSource)
        {
            if (dataSource == null)
                throw Error.ArgumentNull("dataSource");

            this.dataSource = dataSource;
            AllowEdit = true;
            // Adding and removing rows is allowed only for a plain section listing: a search query
            // or the all-rows mode disables both, while editing stays on.
            AllowNew = AllowRemove = string.IsNullOrEmpty(dataSource.SearchQuery) && !dataSource.GetAllRows;
        }

        public RowDataItemList(RowDataSource dataSource, RowDataCollection items)
            : this(dataSource)
        {
            Rebind(items);
        }

        protected override bool SupportsSearchingCore
        {
            get
            {
                return true;
            }
        }

        protected override bool SupportsSortingCore
        {
            get
            {
                return true;
            }
        }

        protected override bool IsSortedCore
        {
            get
            {
                return sorted;
            }
        }

        protected override ListSortDirection SortDirectionCore
        {
            get
            {
                return sortDirection;
            }
        }

        protected override PropertyDescriptor SortPropertyCore
        {
            get
            {
                return sortPropDescr;
            }
        }

        protected override object AddNewCore()
        {
            // With a parent binding source, the new row is created in the section under the
            // current ParentTreeRowId and ParentRowId with a fresh Guid; otherwise the collection
            // adds it. Either way it is appended after the last visible row.
            DataItem newItem = DataItem.FromRowData(dataSource.ParentRelation != null ? items.Section.CreateRow(dataSource.ParentTreeRowId, dataSource.ParentRowId, Guid.NewGuid()) : items.AddNew());
            InsertItem(Items.Count, newItem);
            // While the list is sorted, the new row is also recorded in the saved order, so
            // removing the sort keeps it at the end.
            if (sorted)
                originalList.Add(newItem);
            return newItem;
        }

        protected override void RemoveItem(int index)
        {
            // With a parent binding source, the row's RowID value is converted from its string
            // form to a Guid and the row is deleted from the section by that id.
            if (dataSource.ParentRelation != null)
            {
                Guid rowId = ConvertHelper.StringToGuid((string)Items[index].GetValue(RowId));
                items.Section.DeleteRow(rowId);
            }
            else
            {
                // The visible order may differ from the collection order after a sort, so the row is
                // deleted by its own id.
                items.Remove(((RowData)Items[index].InnerObj).Id);
            }
            // The item is also dropped from the saved pre-sort order, otherwise RemoveSortCore
            // would bring a deleted row back. This must run before base.RemoveItem, while
            // Items[index] still refers to it.
            originalList.Remove(Items[index]);
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            // Mirrors RemoveItem for every row. Under a parent binding source each row is deleted
            // from the section by its RowID; otherwise the whole collection is cleared. Only then
            // are the wrappers removed.
            if (dataSource.ParentRelation != null)
            {
                foreach (DataItem item in Items)
                {
                    Guid rowId = ConvertHelper.StringToGuid((string)item.GetValue(RowId));
                    items.Section.DeleteRow(rowId);
                }
            }
            else
                items.Clear();
            base.ClearItems();
        }

        /// <summary>
        /// Uses the same linear first-match search as the info-row list: object.Equals against each
        /// row in its current order, and -1 when nothing matches.
        /// </summary>
        protected override int FindCore(PropertyDescriptor prop, object key)
        {
            for (int i = 0; i < Count; i++)
            {
                if (object.Equals(prop.GetValue(this[i]), key))
                    return i;
            }
            return -1;
        }

        protected override void ApplySortCore(PropertyDescriptor property, ListSortDirection direction)
        {
            sortDirection = direction;
            sortPropDescr = property;
            DataItemSorter sorter = new DataItemSorter(property, direction);
            // originalList is filled only when it is empty, so repeated sorts keep the order from
            // before the first one. The in-place sort raises no item events, which is why the
            // Reset below is needed.
            if (originalList.Count == 0)
                originalList.AddRange(this);
            ((List<DataItem>)Items).Sort(sorter);
            sorted = true;
            OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

        protected override void RemoveSortCore()
        {
            // Does nothing when the list is unsorted. Otherwise the rows are rebuilt from the
            // saved order, the snapshot is emptied and bound controls are reset.
            if (!sorted)
                return;
            Items.Clear();
            foreach (DataItem item in originalList)
                Items.Add(item);
            originalList.Clear();
            sortPropDescr = null;
            sorted = false;
            OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

        string ITypedList.GetListName(PropertyDescriptor[] listAccessors)
        {
            // The top-level list is named after the section, looked up in the session's card
            // metadata through card type CardTypeId and section SectionTypeId. Nested lists get an
            // empty name.
            if (listAccessors == null || listAccessors.Length == 0)
                return dataSource.SessionSource.Session.CardManager.CardTypes[dataSource.CardTypeId].AllSections[dataSource.SectionTypeId].Name;
            return string.Empty;
        }

        PropertyDescriptorCollection ITypedList.GetItemProperties(PropertyDescriptor[] listAccessors)
        {
            if (listAccessors == null || listAccessors.Length == 0)
            {
                // Creates one descriptor per section field, keyed by alias and shown by name; the
                // fourth argument is true exactly when the data source has a search query.
                CardSection section = dataSource.SessionSource.Session.CardManager.CardTypes[dataSource.CardTypeId].AllSections[dataSource.SectionTypeId];
                List<PropertyDescriptor> properties = new List<PropertyDescriptor>();
                foreach (Field field in section.Fields)
                    properties.Add(new DataItemPropertyDescriptor(field.Alias, field.Name, field.ValueType, !string.IsNullOrEmpty(dataSource.SearchQuery)));
                return new PropertyDescriptorCollection(properties.ToArray());
            }
            return new PropertyDescriptorCollection(null);
        }

        public void Rebind(RowDataCollection items)
        {
            if (items == null)
                throw Error.ArgumentNull("items");

            // The new collection becomes the write-back target before its rows are wrapped, and
            // any sort state that belonged to the old rows is discarded.
            this.items = items;
            originalList.Clear();
            sortPropDescr = null;
            sorted = false;
            // Items is cleared directly, so ClearItems does not run and no rows are deleted from
            // the card data.
            Items.Clear();
            foreach (RowData rowData in items)
                Items.Add(DataItem.FromRowData(rowData));
            ResetBindings();
        }

        /// <summary>
        /// Empties the list and detaches it from its collection without deleting anything from the
        /// card data; a later Rebind has to supply a new collection.
        /// </summary>
        public void Reset()
        {
            items = null;
            originalList.Clear();
            sortPropDescr = null;
            sorted = false;
            Items.Clear();
            ResetBindings();
        }

        #region IHierarchyList Members

        public object GetParent(object item)
        {
            DataItem dataItem = item as DataItem;
            if (dataItem != null)
            {
                // A row whose ParentTreeRowID converts to Guid.Empty is top-level and has no
                // parent.
                Guid parentRowId = ConvertHelper.StringToGuid((string)dataItem.GetValue(ParentTreeRowId));
                if (parentRowId != Guid.Empty)
                {
                    // The parent's RowData is fetched from the collection by id and matched by
                    // reference against each wrapper's inner object. Null is returned when the
                    // parent is not among the listed rows.
                    RowData parent = items[parentRowId];
                    foreach (DataItem i in Items)
                    {
                        if ((object)parent == (RowData)i.InnerObj)
                            return i;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Answers from the underlying row's HasChildRows flag, finding the row in the current
        /// collection by the item's RowID; an argument that is not a DataItem gives false.
        /// </summary>
        public bool HasChildren(object item)
        {
            DataItem dataItem = item as DataItem;
            if (dataItem != null)
            {
                Guid rowId = ConvertHelper.StringToGuid((string)dataItem.GetValue(RowId));
                return items[rowId].HasChildRows;
            }
            return false;
        }

        public IHierarchyList GetChildren(object item)
        {
            DataItem dataItem = item as DataItem;
            if (dataItem != null)
            {
                Guid rowId = ConvertHelper.StringToGuid((string)dataItem.GetValue(RowId));
                RowData rowData = items[rowId];
                if (rowData.HasChildRows)
                {
                    // Child rows are exposed through a new RowDataSource that copies this source's
                    // settings, with this row as ParentTreeRowId and its ChildRows as
                    // CustomSource. If ParentRowId differs from Guid.Empty, its setter runs while
                    // the new source's SessionSource is still null and only creates an empty list;
                    // the final CustomSource assignment then binds the child rows to the list
                    // returned here.
                    return (IHierarchyList)new RowDataSource
                    {
                        CardTypeId = dataSource.CardTypeId,
                        FromDictionary = dataSource.FromDictionary,
                        ParentRowId = dataSource.ParentRowId,
                        ParentTreeRowId = rowData.Id,
                        SearchQuery = dataSource.SearchQuery,
                        SectionTypeId = dataSource.SectionTypeId,
                        SessionSource = dataSource.SessionSource,
                        UseRuntimeCard = dataSource.UseRuntimeCard,
                        CustomSource = rowData.ChildRows
                    }.GetList();
                }
            }
            // Returns null for arguments that are not a DataItem and for rows without children.
            return null;
        }

        #endregion
    }
}
