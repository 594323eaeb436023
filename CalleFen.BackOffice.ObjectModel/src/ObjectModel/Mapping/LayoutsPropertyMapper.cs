/*
 * Binds rows of the properties section of the layouts dictionary to LayoutsProperty objects. The
 * static constructor fills one map that every instance shares and GetObjectMap returns, and
 * CreateObject builds the object from the base class's initialization data. Each property row maps
 * plain fields, collections of column and layout attributes from sibling sections, and two
 * references.
 */
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;

using CalleFen.BackOffice.CardLib.CardDefs;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
    /// <summary>
    /// Преобразует дополнительный фрагмент макета
    ///   <see cref="LayoutsProperty"/>
    /// </summary>
    [ObjectMapper(typeof(RefLayouts.Properties))]
    internal sealed class LayoutsPropertyMapper : DictionaryRowMapper<LayoutsProperty>
    {
        #region Class members

        /// <summary>
        /// Схема преобразования
        /// </summary>
        private static ObjectMap map;

        /// <summary>
        /// Конструктор класса - инициализирует объектную карту по умолчанию
        /// </summary>
        static LayoutsPropertyMapper()
        {
            // Runs once before first use, so every instance reads a filled map.
            InitializeObjectMap();
        }

        #endregion

        #region Constructor

        /// <summary>
        /// <see cref="LayoutsPropertyMapper"/>.
        /// </summary>
        public LayoutsPropertyMapper(ObjectContext context)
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
        protected override LayoutsProperty CreateObject(Platform.ObjectModel.ObjectInitializationData data)
        {
            return new LayoutsProperty(data);
        }

        /// <summary>
        /// Инициализация схемы 
        /// </summary>
        private static void InitializeObjectMap()
        {
            map = new ObjectMap();
            map.ParentObjectId = RefLayouts.ID;
            map.ObjectTypeId = RefLayouts.Properties.ID;

            // NameProperty reads the stored field PropertyName, not Name, and SectionIdProperty
            // reads SectionID, so the strings decide the binding.
            map.Field(LayoutsProperty.NameProperty, "PropertyName");
            map.Field(LayoutsProperty.PropertyTypeProperty, "PropertyType");
            map.Field(LayoutsProperty.ItemTypeProperty, "ItemType");
            map.Field(LayoutsProperty.DefaultValueProperty, "DefaultValue");
            map.Field(LayoutsProperty.ToolTipProperty, "ToolTip");
            map.Field(LayoutsProperty.FieldAliasProperty, "FieldAlias");
            map.Field(LayoutsProperty.SectionIdProperty, "SectionID");
            map.Field(LayoutsProperty.LinkFieldProperty, "LinkField");

            // Column and layout attributes are child rows of the ColumnAttributes and
            // LayoutAttributes sections, whose rows are mapped by their own mappers.
            map.Collection ( LayoutsProperty.ColumnAttributesProperty, RefLayouts.ColumnAttributes.ID );
            map.Collection ( LayoutsProperty.LayoutAttributesProperty, RefLayouts.LayoutAttributes.ID );
            // EditOperation is bound as a reference under its stored field name.
            map.Reference ( LayoutsProperty.EditOperationProperty, "EditOperation" );
            // LinkProperty goes through Reference, whereas LinkField above is bound with Field.
            map.Reference ( LayoutsProperty.LinkPropertyProperty, "LinkProperty" );
        }
        #endregion
    }
}
