/*
 * Binds rows of the column-attributes section of the layouts dictionary to LayoutsColumnAttribute
 * objects. A static constructor fills one shared ObjectMap, GetObjectMap returns it, and
 * CreateObject builds the object from the data the base class passes in. Every mapped member is a
 * plain field, and the map declares no references or collections.
 */
namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	#region Using directives


	using CalleFen.Platform.ObjectModel;
	using CalleFen.Platform.ObjectModel.Mapping;

    using CalleFen.BackOffice.CardLib.CardDefs;

    #endregion

    /// <summary>
    /// Преобразует дополнительный атрибут столбца
    ///   <see cref="LayoutsColumnAttribute"/>
    /// </summary>
    [ObjectMapper(typeof(RefLayouts.ColumnAttributes))]
    internal sealed class LayoutsColumnAttributeMapper : DictionaryRowMapper<LayoutsColumnAttribute>
    {
        #region Class members

        /// <summary>
        /// Схема преобразования
        /// </summary>
        private static ObjectMap map;

        /// <summary>
        /// Конструктор класса - инициализирует объектную карту по умолчанию
        /// </summary>
        static LayoutsColumnAttributeMapper()
        {
            // Static initialization makes sure the map is filled before GetObjectMap can run on
            // any instance.
            InitializeObjectMap();
        }


        #endregion

        #region Constructor

        /// <summary>
        /// <see cref="LayoutsColumnAttributeMapper"/>.
        /// </summary>
        public LayoutsColumnAttributeMapper(ObjectContext context)
            : base(context)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Возвращает схему объектной модели для динамического отображения
        /// </summary>
        protected override ObjectMap GetObjectMap()
        {
            return map;
        }

        /// <summary>
        /// Создаёт экземпляр типа
        /// </summary>
        protected override LayoutsColumnAttribute CreateObject(Platform.ObjectModel.ObjectInitializationData data)
        {
            return new LayoutsColumnAttribute(data);
        }

        /// <summary>
        /// Инициализация схемы 
        /// </summary>
        private static void InitializeObjectMap()
        {
            map = new ObjectMap();
            // The type id equals the section named in the ObjectMapper attribute, and the parent
            // id is the layouts dictionary that owns that section.
            map.ParentObjectId = RefLayouts.ID;
            map.ObjectTypeId = RefLayouts.ColumnAttributes.ID;

            // Each string is the stored field name bound to the property, so renaming either side
            // without the other breaks the binding.
            map.Field(LayoutsColumnAttribute.CaptionProperty, "Caption");
            // Sort direction and sort index are separate fields, as are the three widths that
            // follow, and the mapper does not check that minimum, width and maximum are in order.
            map.Field(LayoutsColumnAttribute.SortDirectionProperty, "SortDirection");
            map.Field(LayoutsColumnAttribute.SortIndexProperty, "SortIndex");
            map.Field(LayoutsColumnAttribute.MinimumWidthProperty, "MinimumWidth");
            map.Field(LayoutsColumnAttribute.WidthProperty, "Width");
            map.Field(LayoutsColumnAttribute.MaximumWidthProperty, "MaximumWidth");
            map.Field(LayoutsColumnAttribute.VisibleIndexProperty, "VisibleIndex");
            map.Field(LayoutsColumnAttribute.FieldAliasProperty, "FieldAlias");
            map.Field(LayoutsColumnAttribute.ColumnNameProperty, "ColumnName");
            // The four Link values are bound with Field rather than Reference, unlike the
            // reference members in sibling mappers.
            map.Field(LayoutsColumnAttribute.LinkFieldProperty, "LinkField");
            map.Field(LayoutsColumnAttribute.LinkColumnProperty, "LinkColumn");
            map.Field(LayoutsColumnAttribute.LinkSectionProperty, "LinkSection");
            map.Field(LayoutsColumnAttribute.ReadOnlyProperty, "ReadOnly");
            map.Field(LayoutsColumnAttribute.LinkParentFieldProperty, "LinkParentField");
        }
        #endregion
    }
}
