/*
 * Presents a batch of InfoRow results as a read-only, sortable and searchable binding list of
 * DataItem wrappers. Its column schema comes from ITypedList: a fixed set of digest columns when
 * the data source names no view, otherwise the columns of a saved or parsed view. Sorting reorders
 * the inner list in place, while originalList keeps the order from before the sort so
 * RemoveSortCore can restore it. Rebind replaces every row, drops any sort state and then signals
 * a full reset to bound controls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using CalleFen.Platform.WinForms.DataSource.Design;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectManager.Metadata;
using CalleFen.Platform.ObjectManager.SystemCards;
using CalleFen.Platform.ObjectManager.ViewModel;

namespace CalleFen.Platform.WinForms.DataSource
{
    internal sealed class InfoRowItemList : BindingList<DataItem>, ITypedList
    {
        /// <summary>
        /// Holds the internal field names and the column names shown to bound controls for the
        /// digest schema, each paired with the value type the column reports; GetDigestProperties
        /// combines them as one triple per column.
        /// </summary>
        private static class DigestInfo
        {
            public const string InstanceIdFieldName = "_InstanceID";
            public const string InstanceIdDisplayName = "InstanceID";
            public const string CardTypeIdFieldName = "_CardTypeID";
            public const string CardTypeDisplayName = "CardTypeID";
            public const string DescriptionFieldName = "_Description";
            public const string DescriptionDisplayName = "Description";
            public const string CreationDateTimeFieldName = "_CreationDateTime";
            public const string CreationDateTimeDisplayName = "CreationDateTime";
            public const string ChangeDateTimeFieldName = "_ChangeDataTime";
            public const string ChangeDateTimeDisplayName = "ChangeDataTime";
            public const string DeletedCardFiledName = "_DeletedCard";
            public const string DeletedCardDisplayName = "DeletedCard";
            public const string TemplateCardFiledName = "_TemplatCard";
            public const string TemplateCardDisplayName = "TemplatCard";
            public const string ArchieveStateFiledName = "_ArchievedState";
            public const string ArchieveStateDisplayName = "ArchievedState";
            public const string WasReadFiledName = "_WasRead";
            public const string WasReadDisplayName = "WasRead";

            public static readonly Type InstanceIdType = typeof(Guid);
            public static readonly Type CardTypeIdType = typeof(Guid);
            public static readonly Type DescriptionType = typeof(string);
            public static readonly Type CreationDateTimeType = typeof(DateTime);
            public static readonly Type ChangeDateTimeType = typeof(DateTime);
            public static readonly Type DeletedCardType = typeof(bool);
            public static readonly Type TemplateCardType = typeof(bool);
            public static readonly Type ArchieveStateType = typeof(int);
            public static readonly Type WasReadType = typeof(bool);
        }

        private InfoRowDataSource dataSource;
        private bool sorted;
        private ListSortDirection sortDirection;
        private PropertyDescriptor sortPropDescr;
        /// <summary>
        /// Holds the row order from before the first sort. It stays empty while the list is
        /// unsorted and is filled again only by the next ApplySortCore after a restore or a rebind.
        /// </summary>
        private readonly List<DataItem> originalList = new List<DataItem>();

        public InfoRowItemList(InfoRowDataSource dataSource)
        {
            if (dataSource == null)
                throw Error.ArgumentNull("dataSource");

            this.dataSource = dataSource;

            // Adding, removing and editing are all switched off. AddNewCore, RemoveItem and
            // ClearItems below are matching no-ops, so only Rebind changes the contents.
            AllowEdit = AllowNew = AllowRemove = false;
        }

        public InfoRowItemList(InfoRowDataSource dataSource, InfoRowCollection items)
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

        /// <summary>
        /// Returns no object, so no row is ever created through the binding list.
        /// </summary>
        protected override object AddNewCore()
        {
            return null;
        }

        /// <summary>
        /// Does nothing, so removals requested through IList or a bound control leave the rows in
        /// place.
        /// </summary>
        protected override void RemoveItem(int index)
        {
        }

        /// <summary>
        /// Does nothing; Rebind and RemoveSortCore clear the inner Items collection directly and so
        /// bypass this override.
        /// </summary>
        protected override void ClearItems()
        {
        }

        /// <summary>
        /// Scans the rows linearly in their current, possibly sorted, order and returns the first
        /// index whose property value equals key by object.Equals, so a null key matches a null
        /// value. Returns -1 when nothing matches, including on an empty list.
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

        /// <summary>
        /// Each call sorts the whole list again by the given property. Because originalList is
        /// captured only while it is empty, sorting twice in a row still keeps the order from
        /// before the first sort.
        /// </summary>
        protected override void ApplySortCore(PropertyDescriptor property, ListSortDirection direction)
        {
            sortDirection = direction;
            sortPropDescr = property;
            DataItemSorter sorter = new DataItemSorter(property, direction);
            if (originalList.Count == 0)
                originalList.AddRange(this);
            ((List<DataItem>)Items).Sort(sorter);
            // The inner List is sorted in place, which raises no per-item events, so a single
            // Reset notification follows to make bound controls redraw everything.
            sorted = true;
            OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

        protected override void RemoveSortCore()
        {
            // Calling this while unsorted does nothing, which also keeps the rows from being
            // replaced by an empty originalList.
            if (!sorted)
                return;
            // Rebuilds the rows from the saved order, then empties originalList so the next sort
            // captures a fresh snapshot.
            Items.Clear();
            foreach (DataItem item in originalList)
                Items.Add(item);
            originalList.Clear();
            sortPropDescr = null;
            sorted = false;
            OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

        /// <summary>
        /// Only the top-level list has a name: the data source's ViewSourceType converted to text
        /// by its TypeConverter. Requests for nested lists get an empty string.
        /// </summary>
        string ITypedList.GetListName(PropertyDescriptor[] listAccessors)
        {
            if (listAccessors == null || listAccessors.Length == 0)
                return (string)TypeDescriptor.GetConverter(typeof(ViewSourceType)).ConvertTo(dataSource.ViewSourceType, typeof(string));
            return string.Empty;
        }

        PropertyDescriptorCollection ITypedList.GetItemProperties(PropertyDescriptor[] listAccessors)
        {
            // A null or empty accessor path asks for the row schema; any deeper path yields an
            // empty collection, since the rows expose no child lists.
            if (listAccessors == null || listAccessors.Length == 0)
            {
                // With neither a view id nor a query text, the fixed digest columns are used. When
                // both are set, the saved view id wins over the query.
                if (dataSource.ViewId == Guid.Empty && string.IsNullOrEmpty(dataSource.ViewQuery))
                    return GetDigestProperties();
                else
                {
                    View view = null;
                    UserSession session = dataSource.SessionSource.Session;
                    List<PropertyDescriptor> properties = new List<PropertyDescriptor>();
                    // A saved view is looked up by ViewId in the card whose id is
                    // InfoRowDataSource.savedViewsCardId and exported to a View. Otherwise a new
                    // view is created from the session and filled by parsing the ViewQuery XML.
                    if (dataSource.ViewId != Guid.Empty)
                        view = ((ViewCard)session.CardManager.GetCard(InfoRowDataSource.savedViewsCardId)).Views[dataSource.ViewId].Export();
                    else
                    {
                        view = session.CreateView();
                        view.ParseXml(dataSource.ViewQuery);
                    }
                    // Each view column becomes one descriptor keyed by its alias, shown with its
                    // caption and typed through GetValueType; for example, a column of
                    // DataType.DateTime reports typeof(DateTime).
                    foreach (ViewColumn column in view.Columns)
                        properties.Add(new DataItemPropertyDescriptor(column.Alias, column.Caption, GetValueType(column.DataType), true));
                    return new PropertyDescriptorCollection(properties.ToArray());
                }
            }
            return new PropertyDescriptorCollection(null);
        }

        /// <summary>
        /// Replaces the current rows with the given batch.
        /// </summary>
        public void Rebind(InfoRowCollection items)
        {
            // A null batch throws before anything is cleared, so the current rows survive the
            // call.
            if (items == null)
                throw Error.ArgumentNull("items");

            // Clearing Items directly skips the no-op ClearItems override. The sort snapshot and
            // sort state are dropped with it because they describe the old rows.
            Items.Clear();
            originalList.Clear();
            sortPropDescr = null;
            sorted = false;
            foreach (InfoRow infoRow in items)
                Items.Add(DataItem.FromInfoRow(infoRow));
            // Rows are added to the inner collection without events, so one Reset notification
            // covers the whole replacement.
            ResetBindings();
        }

        /// <summary>
        /// Builds the nine digest columns in a fixed order; every call returns a new collection.
        /// </summary>
        private static PropertyDescriptorCollection GetDigestProperties()
        {
            PropertyDescriptor[] props = new DataItemPropertyDescriptor[]
            {
                new DataItemPropertyDescriptor(DigestInfo.InstanceIdFieldName, DigestInfo.InstanceIdDisplayName, DigestInfo.InstanceIdType, true),
                new DataItemPropertyDescriptor(DigestInfo.CardTypeIdFieldName, DigestInfo.CardTypeDisplayName, DigestInfo.CardTypeIdType, true),
                new DataItemPropertyDescriptor(DigestInfo.DescriptionFieldName, DigestInfo.DescriptionDisplayName, DigestInfo.DescriptionType, true),
                new DataItemPropertyDescriptor(DigestInfo.CreationDateTimeFieldName, DigestInfo.CreationDateTimeDisplayName, DigestInfo.CreationDateTimeType, true),
                new DataItemPropertyDescriptor(DigestInfo.ChangeDateTimeFieldName, DigestInfo.ChangeDateTimeDisplayName, DigestInfo.ChangeDateTimeType, true),
                new DataItemPropertyDescriptor(DigestInfo.DeletedCardFiledName, DigestInfo.DeletedCardDisplayName, DigestInfo.DeletedCardType, true),
                new DataItemPropertyDescriptor(DigestInfo.TemplateCardFiledName, DigestInfo.TemplateCardDisplayName, DigestInfo.TemplateCardType, true),
                new DataItemPropertyDescriptor(DigestInfo.ArchieveStateFiledName, DigestInfo.ArchieveStateDisplayName, DigestInfo.ArchieveStateType, true),
                new DataItemPropertyDescriptor(DigestInfo.WasReadFiledName, DigestInfo.WasReadDisplayName, DigestInfo.WasReadType, true)
            };
            return new PropertyDescriptorCollection(props);
        }

        /// <summary>
        /// Maps a view column's DataType to the CLR type reported to bound controls. Guid and
        /// Unknown columns are reported as string, and any enum value not listed falls back to
        /// object.
        /// </summary>
        private static Type GetValueType(DataType dataType)
        {
            switch (dataType)
            {
                case DataType.Binary: return typeof(byte[]);
                case DataType.Boolean: return typeof(bool);
                case DataType.DateTime: return typeof(DateTime);
                case DataType.Decimal: return typeof(decimal);
                case DataType.Double: return typeof(float);
                case DataType.Int32: return typeof(int);
                case DataType.String:
                case DataType.Guid:
                case DataType.Unknown: return typeof(string);
                default: return typeof(object);
            }
        }
    }
}
