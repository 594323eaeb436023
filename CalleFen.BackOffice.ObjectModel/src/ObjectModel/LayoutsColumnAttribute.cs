/*
 * Describes one column of a layout. It holds the caption, sort settings, width limits, display
 * position and field name, plus an optional jump to a related object through link column, section,
 * field and parent field. Each value lives in the ObjectBase store under a handle registered in
 * the static constructor. Every property is a get/set pair that casts GetValue's result or
 * forwards to SetValue, with no checks in between. The parameterless constructor is public, while
 * the other model types shown here keep theirs internal, so code outside this assembly can create
 * a column directly.
 */
using CalleFen.Platform.ObjectModel;
using System;
using System.ComponentModel;

namespace CalleFen.BackOffice.ObjectModel
{
    public class LayoutsColumnAttribute : ObjectBase
    {
        #region Fields

        public static readonly ObjectProperty CaptionProperty;
        public static readonly ObjectProperty SortDirectionProperty;
        public static readonly ObjectProperty SortIndexProperty;
        public static readonly ObjectProperty MinimumWidthProperty;
        public static readonly ObjectProperty WidthProperty;
        public static readonly ObjectProperty MaximumWidthProperty;
        public static readonly ObjectProperty VisibleIndexProperty;
        public static readonly ObjectProperty ColumnNameProperty;
        public static readonly ObjectProperty FieldAliasProperty;
        public static readonly ObjectProperty LinkColumnProperty;
        public static readonly ObjectProperty LinkSectionProperty;
        public static readonly ObjectProperty LinkFieldProperty;
        public static readonly ObjectProperty ReadOnlyProperty;
        public static readonly ObjectProperty LinkParentFieldProperty;

        #endregion //Fields

        #region Constructors and Initializers

        /// <summary>
        /// Public, so a column can be created without ObjectInitializationData. Every value then
        /// starts as whatever the store returns for a property that was never set.
        /// </summary>
        public LayoutsColumnAttribute()
            : base() { }

        internal LayoutsColumnAttribute(ObjectInitializationData data)
            : base(data) { }

        /// <summary>
        /// Runs before the type is first used, so all fourteen handles exist before any column
        /// reads or writes a value.
        /// </summary>
        static LayoutsColumnAttribute()
        {
            CaptionProperty = ObjectProperty.Register("Caption", typeof(string), typeof(LayoutsColumnAttribute));
            // SortDirection uses System.ComponentModel.ListSortDirection, whose values are
            // Ascending and Descending.
            SortDirectionProperty = ObjectProperty.Register("SortDirection", typeof(ListSortDirection), typeof(LayoutsColumnAttribute));
            // SortIndex and VisibleIndex are plain ints with no range enforced here, so negative
            // or duplicate indexes are stored exactly as given.
            SortIndexProperty = ObjectProperty.Register("SortIndex", typeof(int), typeof(LayoutsColumnAttribute));
            // MinimumWidth, Width and MaximumWidth are stored independently. Nothing here keeps
            // Width between the other two, so Width 50 with MinimumWidth 80 is kept as is.
            MinimumWidthProperty = ObjectProperty.Register("MinimumWidth", typeof(int), typeof(LayoutsColumnAttribute));
            WidthProperty = ObjectProperty.Register("Width", typeof(int), typeof(LayoutsColumnAttribute));
            MaximumWidthProperty = ObjectProperty.Register("MaximumWidth", typeof(int), typeof(LayoutsColumnAttribute));
            VisibleIndexProperty = ObjectProperty.Register("VisibleIndex", typeof(int), typeof(LayoutsColumnAttribute));
            ColumnNameProperty = ObjectProperty.Register("ColumnName", typeof(string), typeof(LayoutsColumnAttribute));
            // Registered under the key "FieldAlis", while the C# property is named FieldAlias.
            // Stored data and any lookup by registered name use "FieldAlis".
            FieldAliasProperty = ObjectProperty.Register("FieldAlis", typeof(string), typeof(LayoutsColumnAttribute));
            LinkColumnProperty = ObjectProperty.Register("LinkColumn", typeof(string), typeof(LayoutsColumnAttribute));
            // LinkSection is the only link value typed as a Guid; LinkColumn, LinkField and
            // LinkParentField are strings.
            LinkSectionProperty = ObjectProperty.Register("LinkSection", typeof(Guid), typeof(LayoutsColumnAttribute));
            LinkFieldProperty = ObjectProperty.Register("LinkField", typeof(string), typeof(LayoutsColumnAttribute));
            ReadOnlyProperty = ObjectProperty.Register("ReadOnly", typeof(bool), typeof(LayoutsColumnAttribute));
            LinkParentFieldProperty = ObjectProperty.Register("LinkParentField", typeof(string), typeof(LayoutsColumnAttribute));
        }

        #endregion //Constructors and Initializers

        #region Properties

        /// <summary>
        /// Заголовок
        /// </summary>
        public string Caption
        {
            get => (string)GetValue(CaptionProperty);
            set => SetValue(CaptionProperty, value);
        }

        /// <summary>
        /// Направление сортировки
        /// </summary>
        public ListSortDirection SortDirection
        {
            // The cast unboxes the stored value as ListSortDirection, so SortDirectionProperty
            // must hold that enum type.
            get => (ListSortDirection)GetValue(SortDirectionProperty);
            set => SetValue(SortDirectionProperty, value);
        }

        /// <summary>
        /// Индекс сортировки
        /// </summary>
        public int SortIndex
        {
            // No ordering rule is checked here. Two columns may carry the same SortIndex.
            get => (int)GetValue(SortIndexProperty);
            set => SetValue(SortIndexProperty, value);
        }

        /// <summary>
        /// Минимальная ширина
        /// </summary>
        public int MinimumWidth
        {
            get => (int)GetValue(MinimumWidthProperty);
            set => SetValue(MinimumWidthProperty, value);
        }

        /// <summary>
        /// Ширина колонки
        /// </summary>
        public int Width
        {
            // Any int is accepted, including zero and negative values.
            get => (int)GetValue(WidthProperty);
            set => SetValue(WidthProperty, value);
        }

        /// <summary>
        /// Максимальная ширина
        /// </summary>
        public int MaximumWidth
        {
            get => (int)GetValue(MaximumWidthProperty);
            set => SetValue(MaximumWidthProperty, value);
        }

        /// <summary>
        /// Индекс видимости
        /// </summary>
        public int VisibleIndex
        {
            get => (int)GetValue(VisibleIndexProperty);
            set => SetValue(VisibleIndexProperty, value);
        }

        /// <summary>
        /// Имя колонки
        /// </summary>
        public string ColumnName
        {
            get => (string)GetValue(ColumnNameProperty);
            set => SetValue(ColumnNameProperty, value);
        }

        /// <summary>
        /// Псевдоним поля
        /// </summary>
        public string FieldAlias
        {
            // Reads and writes through FieldAliasProperty, so the value ends up under the
            // "FieldAlis" key.
            get => (string)GetValue(FieldAliasProperty);
            set => SetValue(FieldAliasProperty, value);
        }

        /// <summary>
        /// Колонка, по которой будет осуществлён переход на связанный объект
        /// </summary>
        public string LinkColumn
        {
            get => (string)GetValue(LinkColumnProperty);
            set => SetValue(LinkColumnProperty, value);
        }

        /// <summary>
        /// Идентификатор секции
        /// </summary>
        public Guid LinkSection
        {
            // Unboxed as a Guid, so the store must hold a Guid under LinkSectionProperty.
            get => (Guid)GetValue(LinkSectionProperty);
            set => SetValue(LinkSectionProperty, value);
        }

        /// <summary>
        /// Связанный атрибут
        /// </summary>
        public string LinkField
        {
            get => (string)GetValue(LinkFieldProperty);
            set => SetValue(LinkFieldProperty, value);
        }

        /// <summary>
        /// Признак того, что колонка только для чтения
        /// </summary>
        public bool ReadOnly
        {
            // A plain flag with no coupling to the link values.
            get => (bool)GetValue(ReadOnlyProperty);
            set => SetValue(ReadOnlyProperty, value);
        }

        /// <summary>
        /// Родительский атрибут
        /// </summary>
        public string LinkParentField
        {
            get => (string)GetValue(LinkParentFieldProperty);
            set => SetValue(LinkParentFieldProperty, value);
        }

        #endregion //Properties
    }
}
