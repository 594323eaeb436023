/*
 * Provides a component, placeable in the designer, that turns the rows of one section of a card
 * into a bindable list. CardData picks the card from the session settings, CustomSource picks and
 * caches which rows of the section to show, and GetList wraps them once in a RowDataItemList that
 * is then reused. When ParentRelation is set, each change of that binding source's current item
 * updates ParentRowId, whose setter drops the cached rows and rebinds the list. ResetData and
 * ReleaseData reload or empty the existing list in place.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using CalleFen.Platform.WinForms.DataSource.Design;
using CalleFen.Platform.ObjectManager;

namespace CalleFen.Platform.WinForms.DataSource
{
    [ResDescription("RowDataSource")]
    [ToolboxBitmap(typeof(RowDataSource), "RowDataSource.png")]
    [ToolboxItem(typeof(RowDataSourceToolboxItem))]
    [Editor(typeof(RowDataSourceEditor), typeof(ComponentEditor))]
    [Designer(typeof(RowDataSourceDesigner))]
    public sealed class RowDataSource : Component, IListSource
    {
        /// <summary>
        /// This is the property name read from the items of the parent binding source to find the
        /// current parent row id.
        /// </summary>
        private const string RelationRowId = "RowID";

        /// <summary>
        /// Created lazily by GetList or by the ParentRowId setter, and then kept; outside design
        /// mode every later GetList call returns this instance.
        /// </summary>
        private RowDataItemList rowDataList;
        /// <summary>
        /// Caches the rows chosen by CustomSource; null means they are recomputed on the next read.
        /// </summary>
        private RowDataCollection customSource;
        private SessionSource sessionSource;
        private Guid parentRowId;
        private BindingSource parentRelation;

        public RowDataSource()
        { }

        public RowDataSource(IContainer container)
        {
            if (container == null)
                throw Error.ArgumentNull("container");
            
            // Registering with the container lets the container own and dispose the component.
            container.Add(this);
        }

        [Editor(typeof(SessionSourceEditor), typeof(UITypeEditor))]
        [ResCategoryAttribute("Data")]
        [ResDescription("RowDataSource_SessionSource")]
        public SessionSource SessionSource
        {
            get
            {
                return sessionSource;
            }

            set
            {
                sessionSource = value;
            }
        }

        [ResCategoryAttribute("Behavior")]
        [ResDescription("RowDataSource_CardTypeId")]
        public Guid CardTypeId
        {
            get;
            set;
        }

        [ResCategoryAttribute("Behavior")]
        [ResDescription("RowDataSource_SectionTypeId")]
        public Guid SectionTypeId
        {
            get;
            set;
        }

        [ResCategoryAttribute("Behavior")]
        [ResDescription("RowDataSource_ParentRowId")]
        public Guid ParentRowId
        {
            get
            {
                return parentRowId;
            }

            set
            {
                // Only a real change does anything. The row cache is dropped and recomputed; if
                // rows are available the list is rebound to them, otherwise the list, created if
                // needed, is emptied.
                if (parentRowId != value)
                {
                    parentRowId = value;
                    customSource = null;
                    if (CustomSource != null)
                    {
                        rowDataList = (RowDataItemList)GetList();
                        rowDataList.Rebind(customSource);
                    }
                    else
                    {
                        if (rowDataList == null)
                            rowDataList = new RowDataItemList(this);
                        rowDataList.Reset();
                    }
                }
            }
        }

        [ResCategoryAttribute("Behavior")]
        [ResDescription("RowDataSource_ParentTreeRowId")]
        public Guid ParentTreeRowId
        {
            get;
            set;
        }

        [ResCategoryAttribute("Behavior")]
        [ResDescription("RowDataSource_SearchQuery")]
        public string SearchQuery
        {
            get;
            set;
        }

        [ResCategoryAttribute("Behavior")]
        [ResDescription("RowDataSource_CardInstanceId")]
        public Guid CardInstanceId
        {
            get;
            set;
        }

        [ResCategoryAttribute("Data")]
        [ResDescription("RowDataSource_RelationBindingSource")]
        [DefaultValue(null)]
        [AttributeProvider(typeof(BindingSource))]
        public BindingSource ParentRelation
        {
            get
            {
                return parentRelation;
            }

            set
            {
                // The handler moves from the old binding source to the new one, so only the
                // current parent raises relation_CurrentItemChanged; assigning the same instance
                // again does not subscribe twice.
                if (parentRelation != value)
                {
                    if (parentRelation != null)
                        parentRelation.CurrentItemChanged -= new EventHandler(relation_CurrentItemChanged);
                    parentRelation = value;
                    if (parentRelation != null)
                        parentRelation.CurrentItemChanged += new EventHandler(relation_CurrentItemChanged);
                }
            }
        }

        [ResCategoryAttribute("Behavior")]
        [ResDescription("RowDataSource_GetAllRows")]
        public bool GetAllRows
        {
            get;
            set;
        }

        [ResCategoryAttribute("Behavior")]
        [ResDescription("RowDataSource_UseRuntimeCard")]
        public bool UseRuntimeCard
        {
            get;
            set;
        }

        [Browsable(false)]
        public bool FromDictionary
        {
            get;
            set;
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CardData CardData
        {
            get
            {
                CardData cardData = null;
                if (SessionSource != null)
                {
                    UserSession session = SessionSource.Session;
                    // Card data is chosen in priority order: the session source's runtime card,
                    // then the dictionary data of CardTypeId, then the card instance
                    // CardInstanceId. With none of these, or with no session source, null is
                    // returned.
                    if (UseRuntimeCard)
                        cardData = SessionSource.CardData;
                    else if (FromDictionary)
                        cardData = session.CardManager.GetDictionaryData(CardTypeId);
                    else if (CardInstanceId != Guid.Empty)
                        cardData = session.CardManager.GetCardData(CardInstanceId);
                }
                return cardData;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RowDataCollection CustomSource
        {
            get
            {
                // Rows are computed only when nothing is cached and a session source exists. The
                // result stays cached until ParentRowId changes, ResetData runs or a value is
                // assigned.
                if (customSource == null && SessionSource != null)
                {
                    CardData cardData = CardData;
                    if (cardData != null)
                    {
                        SectionData section = cardData.Sections[SectionTypeId];
                        // Rows are selected in priority order: a search query; then all rows; then
                        // GetAllRows for ParentRowId, or all rows when only ParentRelation is set
                        // and no parent id is current; then the children of ParentTreeRowId; and
                        // otherwise the section's own rows.
                        if (!string.IsNullOrEmpty(SearchQuery))
                            customSource = section.FindRows(SearchQuery);
                        else if (GetAllRows)
                            customSource = section.GetAllRows();
                        else if (ParentRelation != null || ParentRowId != Guid.Empty)
                            customSource = ParentRowId != Guid.Empty ? section.GetAllRows(ParentRowId, false) : section.GetAllRows();
                        else if (ParentTreeRowId != Guid.Empty)
                        {
                            RowData parentRow = section.GetRow(ParentTreeRowId);
                            customSource = parentRow.ChildRows;
                        }
                        else
                            customSource = section.Rows;
                    }
                }
                return customSource;
            }

            set
            {
                // A null assignment throws. Otherwise the value replaces the cache, and the list
                // is created if needed and rebound to it at once.
                if (value == null)
                    throw Error.ArgumentNull("value");

                customSource = value;
                rowDataList = (RowDataItemList)GetList();
                rowDataList.Rebind(customSource);
            }
        }

        public void ResetData()
        {
            // Forces a reload: the cache is dropped, the list is emptied and then rebound to
            // freshly computed rows. The list must already exist, as created by GetList or
            // ParentRowId.
            customSource = null;
            ReleaseData();
            rowDataList.Rebind(CustomSource);
        }

        public void ReleaseData()
        {
            // Empties the list and detaches it from its collection without deleting card data; the
            // cached rows in customSource remain.
            rowDataList.Reset();
        }

        [Browsable(false)]
        public bool ContainsListCollection
        {
            get
            {
                return true;
            }
        }

        public System.Collections.IList GetList()
        {
            if (rowDataList == null)
            {
                // In design mode a new, empty and uncached list is returned on each call, so no
                // rows are loaded.
                if (DesignMode)
                    return new RowDataItemList(this);
                // At run time the list is built once from CustomSource and reused by every later
                // call.
                rowDataList = new RowDataItemList(this, CustomSource);
            }
            return rowDataList;
        }

        private void relation_CurrentItemChanged(object sender, EventArgs e)
        {
            // Looks up the RowID property on the parent list's items; with no current item or no
            // such property, the parent id becomes Guid.Empty.
            PropertyDescriptor rowIdProp = ListBindingHelper.GetListItemProperties(ParentRelation.List)[RelationRowId];
            // Assigning ParentRowId triggers its setter, which rebinds this list only when the id
            // actually changed.
            ParentRowId = ParentRelation.Current != null && rowIdProp != null ? ConvertHelper.StringToGuid((string)rowIdProp.GetValue(ParentRelation.Current)) : Guid.Empty;
        }
    }
}
