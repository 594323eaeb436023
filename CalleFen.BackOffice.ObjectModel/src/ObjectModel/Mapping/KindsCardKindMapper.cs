/*
 * Binds rows of the card-kinds section of the kinds dictionary to KindsCardKind objects. The
 * static constructor builds one ObjectMap before the type is first used, and GetObjectMap hands
 * that same instance to every mapper instance. CreateObject wraps the initialization data the base
 * class supplies. The map lists plain fields, four child collections, a script reference and
 * row-level security.
 */
namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	#region Using directives


	using CalleFen.Platform.ObjectModel;
	using CalleFen.Platform.ObjectModel.Mapping;

    using CalleFen.BackOffice.CardLib.CardDefs;

    #endregion

    /// <summary>
    /// Преобразовывает Вид карточки
    /// </summary>
    [ObjectMapper(typeof(RefKinds.CardKinds))]
    internal sealed class KindsCardKindMapper : DictionaryRowMapper<KindsCardKind>
    {
        
        #region Class members
        
        /// <summary>
        /// Схема преобразования
        /// </summary>
        private static ObjectMap map;

        /// <summary>
        /// Конструктор класса - инициализирует объектную карту по умолчанию
        /// </summary>
        static KindsCardKindMapper()
        {
            // A static constructor runs once per AppDomain, so the map exists before any instance
            // can call GetObjectMap.
            InitializeObjectMap();
        }

        #endregion

        #region Constructor

        /// <summary>
        /// <see cref="KindsCardKindMapper"/>.
        /// </summary>
        public KindsCardKindMapper(CalleFen.Platform.ObjectModel.ObjectContext context)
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
            // Returns the shared static map, so a change made to it through one mapper would be
            // seen by every KindsCardKindMapper.
            return map;
        }

        /// <summary>
        /// Создаёт экземпляр типа
        /// </summary>
        protected override KindsCardKind CreateObject(Platform.ObjectModel.ObjectInitializationData data)
        {
            return new KindsCardKind(data);
        }

        /// <summary>
        /// Инициализация схемы 
        /// </summary>
        private static void InitializeObjectMap()
        {
            map = new ObjectMap();
            // The parent id ties this row section to the kinds dictionary, and the type id below
            // matches the section named in the ObjectMapper attribute.
            map.ParentObjectId = RefKinds.ID;
            map.ObjectTypeId = RefKinds.CardKinds.ID;

            map.Field(KindsCardKind.NameProperty, "Name");
            map.Field(KindsCardKind.NotAvailableProperty, "NotAvailable");
            map.Field(KindsCardKind.NotCreatableProperty, "NotCreatable");
            map.Field(KindsCardKind.UseOwnLayoutsProperty, "UseOwnLayouts");
            map.Field(KindsCardKind.UseOwnSettingsProperty, "UseOwnSettings");
            map.Field(KindsCardKind.ScriptProtectProperty, "ScriptProtect");
            map.Field(KindsCardKind.UseOwnExtendedSettingsProperty, "UseOwnExtendedSettings");
            map.Field(KindsCardKind.DigestProperty, "Digest");
            map.Field(KindsCardKind.UniqueAttributesSearchQueryProperty, "UniqueAttributesSearchQuery");

            map.Collection(KindsCardKind.ProcessesProperty, RefKinds.Processes.ID);
            // Points at the same section this map describes, so a kind can hold nested kinds of
            // the same type, as deep as the data goes.
            map.Collection(KindsCardKind.KindsProperty, RefKinds.CardKinds.ID);
            map.Collection(KindsCardKind.ExtendedSettingsProperty, RefKinds.ExtendedSettings.ID);
            map.Collection(KindsCardKind.CreationSettingsProperty, RefKinds.CreationSettings.ID);

            map.Reference(KindsCardKind.ScriptProperty, "Script");

            // Binds SecurityProperty with the Row access-control type, giving each kind row its
            // own security entry.
            map.Security(KindsCardKind.SecurityProperty, ObjectAccessControlType.Row);
        }
        #endregion
    }
}
