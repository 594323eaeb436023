/*
 * Builds and caches the ObjectMap that binds card objects of type T to stored data, and sets up
 * each card it creates or loads. The Mapping getter builds the map lazily. LoadObjectData rebuilds
 * it when the stored card's type or System section changes, and RebuildMapping rebuilds it on
 * demand. Each build adds the common fields plus collections for the System, Numbers and Processes
 * sections last resolved from metadata. For a known type it then covers every section of that card
 * type through static methods of T. Section ids and the cached map are shared, guarded by a lock
 * on the mapper.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CalleFen.Platform.Data.Metadata;
using CalleFen.Platform.Data.Metadata.CardModel;
using CalleFen.Platform.ObjectManager;

using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;
using CalleFen.Platform.ObjectModel.Persistence;
using CalleFen.Platform.Tracing;

using CalleFen.BackOffice.CardLib.CardDefs;
using System.Collections;
using System.Collections.ObjectModel;
using System.Reflection;
using Layouts = CalleFen.BackOffice.ObjectModel.Layouts;


namespace CalleFen.BackOffice.ObjectModel.Mapping
{
    /// <summary>
    /// Проекция одной карточки (объекта) на описывающий объект (карточку).
    /// </summary>
    public abstract class BaseCardMapper<T> : CardMapper<T> where T : BaseCard
    {
        /// <summary>
        /// Ids of the card type's sections with the aliases System, Numbers and Processes, or null
        /// when the type has no such section or the lookup failed. LoadObjectData and
        /// RebuildMapping write them and CreateMapping() reads them, so each build reflects the ids
        /// resolved last.
        /// </summary>
        private Guid? systemSectionId;
        private Guid? numbersSectionId;
        private Guid? processesSectionId;
        /// <summary>
        /// Cached map returned by Mapping; null until first built, then replaced whole by each
        /// rebuild.
        /// </summary>
        private ObjectMap mapping;
        /// <summary>
        /// Default list returned by CustomSections for every type id. Because one list serves all
        /// types, LoadCustomSections clears it before filling it; the non-generic BaseCardMapper
        /// overrides CustomSections to keep one list per type id.
        /// </summary>
        private List<Guid> customSections = new List<Guid>();

        /// <summary>
        /// Создает экземпляр маппера.
        /// </summary>
        /// <param name="context">Контекст объектов, в котором работает маппер.</param>
        protected BaseCardMapper(ObjectContext context)
            : base(context)
        {
        }

        /// <summary>
        /// Возвращает описание расположения данных объекта.
        /// </summary>
        /// <see cref="ObjectMap"/>
        public override ObjectMap Mapping
        {
            get
            {
                // Fast path without locking once the map exists; the second null check under the
                // lock keeps two threads from both building it.
                if (mapping != null)
                    return mapping;

                lock (this)
                {
                    // The parameterless overload adds only the common fields and the collections
                    // for already resolved section ids; the type id and the other sections come
                    // only from CreateMapping(Guid).
                    if (mapping == null)
                        mapping = CreateMapping();
                }

                return mapping;
            }
        }

        /// <summary>
        /// Создает экземпляр объекта.
        /// </summary>
        /// <param name="objectInstance">См. <see cref="T"/>.</param>
        /// <returns>См. <see cref="ObjectRef&lt;T&gt;"/>.</returns>
        public override ObjectRef<T> CreateObject(T objectInstance)
        {
            // A new stored record is created for the type the current map names, then wrapped in a
            // reference from the object context.
            PropertyStore properties = PersistentStore.CreateObject(Mapping.ObjectTypeId);
            ObjectRef<T> objectRef = ObjectContext.GetObjectRef<T>(properties);

            InitializeByHacks(objectRef, objectInstance);

            // T derives from BaseCard, so the cast cannot fail; the null-conditional calls skip
            // the copy when no instance was passed. The dates come from the new stored record, so
            // the object shows the values it holds.
            BaseCard card = (BaseCard)objectInstance;
            card?.SetValue(BaseCard.ChangeDateProperty, properties.GetValue("ChangeDate"));
            card?.SetValue(BaseCard.CreateDateProperty, properties.GetValue("CreateDate"));

            return objectRef;
        }

        /// <summary>
        /// Загружает данные объекта.
        /// </summary>
        /// <param name="objectRef">См. <see cref="ObjectRef&lt;T&gt;"/>.</param>
        /// <param name="parameters">См. <see cref="T:IDictionary&lt;String,Object&gt;"/>.</param>
        /// <param name="data">См. <see cref="ObjectInitializationData"/>.</param>
        public override void LoadObjectData(ObjectRef<T> objectRef, IDictionary<string, object> parameters, ObjectInitializationData data)
        {
            base.LoadObjectData(objectRef, parameters, data);

            lock (this)
            {
                // The previous System id is kept to detect a change once the three ids are
                // re-resolved from the loaded card's type; each lookup returns null on failure
                // instead of throwing.
                Guid? temp = systemSectionId;
                systemSectionId = GetSectionId(objectRef.Id, "System", PersistentStore, ObjectContext);
                numbersSectionId = GetSectionId(objectRef.Id, "Numbers", PersistentStore, ObjectContext);
                processesSectionId = GetSectionId(objectRef.Id, "Processes", PersistentStore, ObjectContext);

                Guid currentId = PersistentStore.GetObjectType(objectRef.Id);
                // True when a System section appears (null before, an id now) or its id differs.
                // For example, previous A and now A gives false, and previous A and now null also
                // gives false, so losing the section does not by itself force a rebuild.
                bool compare = (!temp.HasValue && systemSectionId.HasValue) || (temp.HasValue && systemSectionId.HasValue && temp.Value != systemSectionId.Value);
                // The mapping is rebuilt when it does not exist, when it was built for a different
                // card type, or when the System section changed.
                if ((mapping == null || mapping.ObjectTypeId != currentId) || compare)
                {
                    // Building from currentId also refreshes the map's type id and custom
                    // sections; the field is replaced under the lock, so readers of Mapping get
                    // either the old map or the new one.
                    mapping = CreateMapping(currentId);
                }
            }
        }

        /// <summary>
        /// Загружает объект.
        /// </summary>
        /// <param name="objectRef">См. <see cref="ObjectRef&lt;T&gt;"/>.</param>
        /// <param name="parameters">См. <see cref="T:IDictionary&lt;String,Object&gt;"/>.</param>
        /// <returns>См. <see cref="T"/>.</returns>
        public override T LoadObject(ObjectRef<T> objectRef, IDictionary<string, object> parameters)
        {
            // Loaded objects get the same Layouts, CardType and GetMapper setup as created ones.
            T result = base.LoadObject(objectRef, parameters);

            InitializeByHacks(objectRef, result);

            return result;
        }

        /// <summary>
        /// Переопределяет схему отображения для типа.
        /// </summary>
        /// <param name="objectTypeId">Идентификатор типа объекта.</param>
        /// <returns>Описание расположения данных объекта.</returns>
        /// <see cref="ObjectMap"/>
        public override ObjectMap RebuildMapping(Guid objectTypeId)
        {
            // The local shadows the field, so the method returns the map built by this call even
            // if a later call replaces the field.
            ObjectMap mapping = null;
            lock (this)
            {
                try
                {
                    // An empty type id leaves the section ids as they were, and the map built
                    // below then gets no type id and no custom sections.
                    if (objectTypeId != Guid.Empty)
                    {
                        Card card = ObjectContext.GetService<IMetadataProvider>().GetCard(objectTypeId);
                        systemSectionId = GetSectionId(card, "System");
                        numbersSectionId = GetSectionId(card, "Numbers");
                        processesSectionId = GetSectionId(card, "Processes");
                    }
                }
                catch (Exception ex)
                {
                    // A failing lookup is only traced; ids not yet reassigned keep their earlier
                    // values, and the map is still rebuilt from them.
                    Trace.TraceError(ex);
                }
                this.mapping = CreateMapping(objectTypeId);
                mapping = this.mapping;
            }
            return mapping;
        }

        /// <summary>
        /// Возвращает расширенный набор секций для определенного типа объекта.
        /// </summary>
        /// <param name="objectTypeId">Идентификатор типа объекта.</param>
        /// <returns>Набор секций.</returns>
        protected virtual List<Guid> CustomSections(Guid objectTypeId)
        {
            // The same list is returned whatever type id is passed.
            return customSections;
        }

        /// <summary>
        /// Удаляет из схемы отображения данные секций.
        /// </summary>
        /// <param name="mapping">Описание расположения данных объекта.</param>
        /// <see cref="ObjectMap"/>
        protected virtual void ResetMapping(ObjectMap mapping)
        {
        }

        /// <summary>
        /// Возвращает описание отображения объекта.
        /// </summary>
        /// <returns>См. <see cref="ObjectMap"/>.</returns>
        protected virtual ObjectMap CreateMapping()
        {
            // GetObjectMap may return a new map or a shared one, so each addition below first
            // checks whether the field name or section id is already there; repeated builds on the
            // same object add nothing twice.
            ObjectMap mapping = GetObjectMap();

            lock (mapping)
            {
                if (mapping.Fields.FirstOrDefault(m => m.FieldName == BaseCard.DescriptionProperty.Name) == null)
                    mapping.Field(BaseCard.DescriptionProperty, BaseCard.DescriptionProperty.Name);

                if (mapping.Fields.FirstOrDefault(m => m.FieldName == BaseCard.CreateDateProperty.Name) == null)
                    mapping.Field(BaseCard.CreateDateProperty, BaseCard.CreateDateProperty.Name);

                if (mapping.Fields.FirstOrDefault(m => m.FieldName == BaseCard.ChangeDateProperty.Name) == null)
                    mapping.Field(BaseCard.ChangeDateProperty, BaseCard.ChangeDateProperty.Name);
                // A collection is added only for a section resolved to an id; a card type without,
                // say, a Numbers section gets no Numbers collection.
                if (systemSectionId != null 
                    && mapping.Collections.FirstOrDefault(m => m.SectionId == systemSectionId.Value) == null)
                    mapping.Collection(BaseCard.SystemInfoProperty, systemSectionId.Value);
                if (numbersSectionId != null
                    && mapping.Collections.FirstOrDefault(m => m.SectionId == numbersSectionId.Value) == null)
                    mapping.Collection(BaseCard.NumbersProperty, numbersSectionId.Value);
                if (processesSectionId != null
                    && mapping.Collections.FirstOrDefault(m => m.SectionId == processesSectionId.Value) == null)
                    mapping.Collection(BaseCard.ProcessesProperty, processesSectionId.Value);

                if (mapping.Fields.FirstOrDefault(m => m.FieldName == BaseCard.BarcodeProperty.Name) == null)
                    mapping.Field(BaseCard.BarcodeProperty, BaseCard.BarcodeProperty.Name);
            }

            return mapping;
        }

        /// <summary>
        /// Возвращает описание отображения объекта для типа объекта.
        /// </summary>
        /// <param name="objectTypeId">Идентификатор типа объекта.</param>
        /// <returns>См. <see cref="ObjectMap"/>.</returns>
        protected virtual ObjectMap CreateMapping(Guid objectTypeId)
        {
            ObjectMap mapping = CreateMapping();
            if (objectTypeId != Guid.Empty)
            {
                lock (mapping)
                {
                    mapping.ObjectTypeId = objectTypeId;
                    // Refills the section list with every section of the type, including System,
                    // Numbers and Processes.
                    LoadCustomSections(objectTypeId);

                    // Iterates over a copy of the list. A section already present as a collection
                    // has its property passed to T's static SetCustomProperty; any other section
                    // gets a property from T's static GetCustomProperty and a new collection.
                    // FlattenHierarchy lets both methods be found on a base class of T.
                    foreach (Guid sectionId in CustomSections(mapping.ObjectTypeId).ToArray())
                    {
                        if (mapping.Collections.Any(m => m.SectionId == sectionId))
                        {
                            typeof(T).GetMethod("SetCustomProperty", BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.FlattenHierarchy)
                                .Invoke(null, new object[] { sectionId, mapping.Collections.FirstOrDefault(m => m.SectionId == sectionId).ObjectProperty });
                        }
                        else
                        {
                            ObjectProperty property = typeof(T).GetMethod("GetCustomProperty", BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.FlattenHierarchy)
                                .Invoke(null, new object[] { sectionId, typeof(T), true }) as ObjectProperty;
                            mapping.Collection(property, sectionId);
                        }
                    }
                }
            }
            return mapping;
        }


        /// <summary>
        /// Returns null when the card has no section with this alias.
        /// </summary>
        private static Guid? GetSectionId(Card card, string alias)
        {
            CardSection section = card.GetSectionByAlias(alias);
            return section == null ? null : (Guid?)section.Id;
        }

        /// <summary>
        /// Resolves the section through the stored card's type. It returns null when the store
        /// reports an empty type or when any step throws, in which case the error is traced. The
        /// number and process row mappers use it to find their section key.
        /// </summary>
        internal static Guid? GetSectionId(Guid cardId, string alias, IPersistentStore store, ObjectContext context)
        {
            try
            {
                Guid objectType = store.GetObjectType(cardId);
                if (objectType != Guid.Empty)
                    return GetSectionId(context.GetService<IMetadataProvider>().GetCard(objectType), alias);
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex);
            }
            return null;
        }
        private void LoadCustomSections(Guid objectTypeId)
        {
            if (objectTypeId != Guid.Empty)
            {
                // The list is emptied first, so a shared list holds only the sections of this card
                // type and not those of a type loaded before.
                CustomSections(objectTypeId).Clear();
                Card card = ObjectContext.GetService<IMetadataProvider>().GetCard(objectTypeId);
                if (card != null)
                {
                    // Every section of the card type is added once; the Contains check drops
                    // duplicates.
                    foreach (CardSection section in card.Sections)
                    {
                        if (!CustomSections(objectTypeId).Contains(section.Id))
                            CustomSections(objectTypeId).Add(section.Id);
                    }
                }
            }
        }

        private void InitializeByHacks(ObjectRef<T> objectRef, T result)
        {
            // The cast always succeeds for T; the body runs only for a non-null object.
            BaseCard card = (BaseCard)result;
            if (card != null)
            {
                // The layouts object itself is not given a Layouts reference to itself.
                if (objectRef.Id != RefLayouts.ID)
                    card.Layouts = ObjectContext.GetObject<Layouts>(RefLayouts.ID);

                // CardType stays unset when the store reports an empty type for the object.
                Guid id = PersistentStore.GetObjectType(objectRef.Id);
                if (id != Guid.Empty)
                {
                    IMetadataProvider provider = ObjectContext.GetService<IMetadataProvider>();
                    card.CardType = provider.GetCard(id);
                }

                // On each call the delegate looks up the context's non-public
                // GetObjectMapper(Type) by reflection, and it returns null when the result is not
                // an IObjectMapper.
                card.GetMapper = delegate (Type type)
                {
                    return typeof(ObjectContext).GetMethod("GetObjectMapper", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy, null, new Type[] { typeof(Type) }, null)
                            .Invoke(ObjectContext, new object[] { type }) as IObjectMapper;
                };
            }
        }
    }
}
