/*
 * Binds rows of the layout-attributes section of the layouts dictionary to LayoutsLayoutAttribute
 * objects. One static map is built in the static constructor and returned by GetObjectMap for
 * every instance, and CreateObject constructs the object from the base class's initialization
 * data. The map holds display fields such as tab order, fonts, colours, visibility and borders,
 * plus one reference.
 */
namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	#region Using directives


	using CalleFen.Platform.ObjectModel;
	using CalleFen.Platform.ObjectModel.Mapping;

    using CalleFen.BackOffice.CardLib.CardDefs;

    #endregion

    /// <summary>
    /// Преобразует дополнительный атрибут макета
    ///   <see cref="LayoutsLayoutAttribute"/>
    /// </summary>
    [ObjectMapper(typeof(RefLayouts.LayoutAttributes))]
    internal sealed class LayoutsLayoutAttributeMapper : DictionaryRowMapper<LayoutsLayoutAttribute>
    {
        #region Class members

        /// <summary>
        /// Схема преобразования
        /// </summary>
        private static ObjectMap map;

        /// <summary>
        /// Конструктор класса - инициализирует объектную карту по умолчанию
        /// </summary>
        static LayoutsLayoutAttributeMapper()
        {
            // Fills the shared map once, before any instance exists.
            InitializeObjectMap();
        }

        #endregion

        #region Constructor

        /// <summary>
        /// <see cref="LayoutsLayoutAttributeMapper"/>.
        /// </summary>
        public LayoutsLayoutAttributeMapper(ObjectContext context)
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
        protected override LayoutsLayoutAttribute CreateObject(Platform.ObjectModel.ObjectInitializationData data)
        {
            return new LayoutsLayoutAttribute(data);
        }

        /// <summary>
        /// Инициализация схемы 
        /// </summary>
        private static void InitializeObjectMap()
        {
            map = new ObjectMap();
            // The parent id links this section to the layouts dictionary, and the type id matches
            // the section named in the ObjectMapper attribute.
            map.ParentObjectId = RefLayouts.ID;
            map.ObjectTypeId = RefLayouts.LayoutAttributes.ID;

            map.Field(LayoutsLayoutAttribute.TabIndexProperty, "TabIndex");
            map.Field(LayoutsLayoutAttribute.TabStopProperty, "TabStop");
            // Font and colour are mapped separately for the control and for its label, four fields
            // in all.
            map.Field(LayoutsLayoutAttribute.FontProperty, "Font");
            map.Field(LayoutsLayoutAttribute.FontColorProperty, "FontColor");
            map.Field(LayoutsLayoutAttribute.LabelFontProperty, "LabelFont");
            map.Field(LayoutsLayoutAttribute.LabelFontColorProperty, "LabelFontColor");
            map.Field(LayoutsLayoutAttribute.VisibilityProperty, "Visibility");
            map.Field(LayoutsLayoutAttribute.RequiredProperty, "Required");
            map.Field(LayoutsLayoutAttribute.ReadOnlyProperty, "ReadOnly");
            map.Field(LayoutsLayoutAttribute.BackgroundColorProperty, "BackgroundColor");
            map.Field(LayoutsLayoutAttribute.ShowBorderProperty, "ShowBorder");
            // Border display has its own flag for read-only mode, separate from ShowBorder.
            map.Field(LayoutsLayoutAttribute.ShowBorderInReadOnlyModeProperty, "ShowBorderInReadOnlyMode");

            // The property is named LayoutProperty but the stored field is LayoutID, so the string
            // here, not the property name, must match the stored data.
            map.Reference(LayoutsLayoutAttribute.LayoutProperty, "LayoutID");
        }
        #endregion
    }
}
