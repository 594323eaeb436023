/*
 * Binds rows of the layouts section of the layouts dictionary to LayoutsLayout objects. Unlike its
 * sibling mappers, it finishes each loaded object by giving it the user session and the object
 * context. The static constructor builds one shared map that GetObjectMap returns, and
 * CreateObject only constructs the object. Both LoadObject overloads call the base load first and
 * then attach the session and context, so objects loaded by reference or from a property store get
 * the same setup.
 */
namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	#region Using directives

    using System.Collections.Generic;

	using CalleFen.Platform.ObjectManager;
	using CalleFen.Platform.ObjectModel;
	using CalleFen.Platform.ObjectModel.Mapping;
	using CalleFen.Platform.ObjectModel.Persistence;

    using CalleFen.BackOffice.CardLib.CardDefs;

    #endregion

    /// <summary>
    /// Преобразует макет
    ///   <see cref="LayoutsLayout"/>
    /// </summary>
    [ObjectMapper(typeof(RefLayouts.Layouts))]
    internal sealed class LayoutsLayoutMapper : DictionaryRowMapper<LayoutsLayout>
    {
        #region Class members

        /// <summary>
        /// Схема преобразования
        /// </summary>
        private static ObjectMap map;

        /// <summary>
        /// Конструктор класса - инициализирует объектную карту по умолчанию
        /// </summary>
        static LayoutsLayoutMapper()
        {
            // Runs once, before the first instance, so the shared map is ready for GetObjectMap.
            InitializeObjectMap();
        }

        #endregion

        #region Constructor

        /// <summary>
        /// <see cref="LayoutsLayoutMapper"/>.
        /// </summary>
        public LayoutsLayoutMapper(ObjectContext context)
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
        protected override LayoutsLayout CreateObject(Platform.ObjectModel.ObjectInitializationData data)
        {
            return new LayoutsLayout(data);
        }

        /// <summary>
        /// Инициализация схемы 
        /// </summary>
        private static void InitializeObjectMap()
        {
            map = new ObjectMap();
            map.ParentObjectId = RefLayouts.ID;
            map.ObjectTypeId = RefLayouts.Layouts.ID;

            // Several properties are bound to stored fields with different names: LayoutXml to
            // Layout, ToolbarLayoutXml to ToolbarLayout, and RibbonLayoutXml to RibbonLayout.
            map.Field(LayoutsLayout.LayoutXmlProperty, "Layout");
            map.Field(LayoutsLayout.LayoutFileIdProperty, "LayoutFileID");
            map.Field(LayoutsLayout.ToolbarLayoutXmlProperty, "ToolbarLayout");
            map.Field(LayoutsLayout.RibbonLayoutXmlProperty, "RibbonLayout");
            map.Field(LayoutsLayout.RibbonLayoutFileIDProperty, "RibbonLayoutFileID");

            map.Field(LayoutsLayout.NameProperty, "Name");
            map.Field(LayoutsLayout.ControlWidthProperty, "ControlWidth");
            map.Field(LayoutsLayout.ControlHeightProperty, "ControlHeight");
            map.Field(LayoutsLayout.MinimumWidthProperty, "MinimumWidth");
            map.Field(LayoutsLayout.MinimumHeightProperty, "MinimumHeight");
            map.Field(LayoutsLayout.UseDefaultTabOrderProperty, "UseDefaultTabOrder");
            map.Field(LayoutsLayout.HideMenuProperty, "HideMenu");
            // The stored name differs in case from the property (HideToolBar), and the binding
            // uses this string.
            map.Field(LayoutsLayout.HideToolbarProperty, "HideToolBar");
            map.Field(LayoutsLayout.SurveyListInfoProperty, "SurveyListInfo");
            map.Field(LayoutsLayout.NoReuseProperty, "NoReuse");

            map.Collection(LayoutsLayout.LocalizationsProperty, RefLayouts.Localizations.ID);
        }

        /// <summary>
        /// Loads through the base mapper and then sets session and context, because the object must
        /// exist before either setter can run, so this order cannot change.
        /// </summary>
        public override LayoutsLayout LoadObject( ObjectRef<LayoutsLayout> objectRef, IDictionary<string, object> parameters )
        {
            LayoutsLayout obj = base.LoadObject(objectRef, parameters );
            obj.SetSession( ObjectContext.GetService< UserSession >() );
            obj.SetContext( ObjectContext );

            return obj;
        }

        /// <summary>
        /// Does the same finishing steps as the reference-based overload, for objects built from a
        /// property store.
        /// </summary>
        public override LayoutsLayout LoadObject(PropertyStore propertyStore)
        {
            LayoutsLayout obj = base.LoadObject(propertyStore);
            obj.SetSession(ObjectContext.GetService<UserSession>());
            obj.SetContext(ObjectContext);

            return obj;
        }

        #endregion
    }
}
