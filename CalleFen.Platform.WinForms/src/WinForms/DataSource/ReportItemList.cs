/*
 * A read-only binding list of DataItem rows built from report rows. It supports sorting and
 * searching in memory, and its property descriptors come from the report's field names. Rebind
 * replaces the rows and drops any sort. ApplySortCore saves the unsorted order, which
 * RemoveSortCore restores. Removing, clearing and adding through the public list API do nothing,
 * so only Rebind and the sort methods change the contents; they work on Items directly and then
 * raise one reset notification.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using CalleFen.Platform.ObjectManager;

namespace CalleFen.Platform.WinForms.DataSource
{
    internal sealed class ReportItemList : BindingList<DataItem>, ITypedList
    {
        private ReportDataSource dataSource;
        private bool sorted;
        private ListSortDirection sortDirection;
        private PropertyDescriptor sortPropDescr;
        /// <summary>
        /// The unsorted order, captured on the first sort and emptied again when the sort is
        /// removed or the rows are rebound.
        /// </summary>
        private List<DataItem> originalList = new List<DataItem>();
        
        public ReportItemList(ReportDataSource dataSource)
        {
            if (dataSource == null)
                throw Error.ArgumentNull("dataSource");
            this.dataSource = dataSource;
            // Bound controls may not edit, remove or add rows.
            this.AllowEdit = this.AllowRemove = this.AllowNew = false;
        }

        public ReportItemList(ReportDataSource dataSource, InfoRowCollection items)
            : this(dataSource)
        {
            this.Rebind(items);
        }

        protected override bool SupportsSearchingCore
        {
            get { return true; }
        }

        protected override bool SupportsSortingCore
        {
            get { return true; }
        }

        protected override bool IsSortedCore
        {
            get { return sorted; }
        }

        protected override ListSortDirection SortDirectionCore
        {
            get { return sortDirection; }
        }

        protected override PropertyDescriptor SortPropertyCore
        {
            get { return sortPropDescr; }
        }

        protected override object AddNewCore()
        {
            return null;
        }

        /// <summary>
        /// Ignoring removal keeps the rows fixed. Rebind and RemoveSortCore call Items.Clear
        /// directly, because the list's own Clear would reach ClearItems and do nothing.
        /// </summary>
        protected override void RemoveItem(int index)
        {
            // do nothing
        }

        protected override void ClearItems()
        {
            // do nothing
        }

        /// <summary>
        /// Linear search by value; a null property value matches only a null key.
        /// </summary>
        protected override int FindCore(PropertyDescriptor prop, object key)
        {
            for (int i = 0; i < this.Count; i++)
            {
                if (object.Equals(prop.GetValue(this[i]), key))
                {
                    return i;
                }
            }

            return -1;
        }

        protected override void ApplySortCore(PropertyDescriptor property, ListSortDirection direction)
        {
            this.sortDirection = direction;
            this.sortPropDescr = property;

            DataItemSorter itemSorter = new DataItemSorter(property, direction);

            // The order is captured only on the first sort. After sorting by A and then by B,
            // removing the sort still restores the original order, not the A order. The cast on
            // the sort line relies on the parameterless BindingList constructor keeping items in a
            // List<DataItem>.
            if (originalList.Count == 0)
            {
                originalList.AddRange(this);
            }
            ((List<DataItem>)this.Items).Sort(itemSorter);

            // Sorting Items in place raises no per-item notifications, so a single Reset tells
            // bound controls to reread everything.
            sorted = true;
            this.OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

        protected override void RemoveSortCore()
        {
            // Does nothing when the list is not sorted. Otherwise it refills Items from the saved
            // order, clears the saved copy and the sort state, and resets bindings.
            if (sorted == false)
                return;
            this.Items.Clear();
            foreach (DataItem item in this.originalList)
                this.Items.Add(item);
            this.originalList.Clear();
            this.sortPropDescr = null;
            this.sorted = false;
            this.ResetBindings();
        }

        #region ITypedList Members

        string ITypedList.GetListName(PropertyDescriptor[] listAccessors)
        {
            // Only the top-level list has a name, the report's Name. Any nested accessor path gets
            // an empty string.
            if (listAccessors == null || listAccessors.Length == 0)
                return dataSource.SessionSource.Session.ReportManager.Reports[dataSource.ReportId].Name;
            return string.Empty;
        }

        PropertyDescriptorCollection ITypedList.GetItemProperties(PropertyDescriptor[] listAccessors)
        {
            if (listAccessors == null || listAccessors.Length == 0)
            {
                // The columns come from a new GetData call on the report, not from the rows
                // already bound, so every call asks the report for its data again.
                InfoRowCollection data = dataSource.SessionSource.Session.ReportManager.Reports[dataSource.ReportId].GetData();

                List<PropertyDescriptor> descriptors = new List<PropertyDescriptor>();
                foreach (string field in data.Fields)
                {
                    // One descriptor per field name, each typed as object.
                    descriptors.Add(new DataItemPropertyDescriptor(field, field, typeof(object), true));
                }
                return new PropertyDescriptorCollection(descriptors.ToArray());
            }
            
            return new PropertyDescriptorCollection(null);
        }

        #endregion

        public void Rebind(InfoRowCollection items)
        {
            // The sort state is reset because the old order no longer applies. Rows go straight
            // into Items, and ResetBindings then raises one Reset for the whole batch.
            if (items == null)
                throw Error.ArgumentNull("items");
            
            this.Items.Clear();
            this.originalList.Clear();
            this.sortPropDescr = null;
            this.sorted = false;

            // добавляем новые элементы
            foreach (InfoRow infoRow in items)
                this.Items.Add(DataItem.FromInfoRow(infoRow));

            this.ResetBindings();
        }
    }
}
