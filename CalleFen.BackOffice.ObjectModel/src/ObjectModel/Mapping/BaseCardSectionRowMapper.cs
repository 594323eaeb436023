namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics.CodeAnalysis;
	using System.Linq;

	using CalleFen.BackOffice.Localization;
	using CalleFen.Platform.Data.Metadata.CardModel;
	using CalleFen.Platform.ObjectModel;
	using CalleFen.Platform.ObjectModel.Mapping;
	using CalleFen.Platform.ObjectModel.Persistence;

    /// <summary>
    /// Маппер строки в секции карточки.
    /// </summary>
	/// <typeparam name="T">Тип объекта карточки.</typeparam>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    public abstract class BaseCardSectionRowMapper<T> : CardRowMapper<T>, IDynamicObjectMapper
      where T : BaseCardSectionRow
    {
        /// <summary>
        /// Field names and section ids gathered at run time, shared by every card kind; subclasses
        /// may keep one list per card kind instead by overriding CustomFields and CustomSections.
        /// </summary>
        private List<String> customFields = new List<String>();
        private List<Guid> customSections = new List<Guid>();

		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="context">Контекст объекта.</param>
		public BaseCardSectionRowMapper(ObjectContext context)
			: base(context)
		{
		}

		#region IDynamicObjectMapper members

		/// <summary>
		/// Получить карту представления объекта.
		/// </summary>
		/// <returns>Карта представления объекта.</returns>
		public override ObjectMap Mapping
		{
			get
			{
				// The dynamic entries are rebuilt on each read, under a lock on the map so
				// concurrent readers do not rebuild the same map at once.
				var map = base.Mapping;
				lock (map)
				{
					this.ResetDynamicMapping(map);

					// A field already declared in the static map keeps its declared property and
					// only registers it as the custom property; an undeclared one gets a property
					// created on demand and is mapped as a plain field.
					foreach (var customField in this.CustomFields(map.ObjectTypeId))
					{
						// проверим объявлению ли специальные свойства в классе
						var fieldMap = map.Fields.FirstOrDefault(m => (string.CompareOrdinal(m.FieldName, customField) == 0));
						// References are searched only when no plain field matches, so a name
						// declared as both resolves to the field.
						var referenceMap = fieldMap == null ? map.References.FirstOrDefault(m => string.CompareOrdinal(m.FieldName, customField) == 0) : null;
						if ((fieldMap == null) && (referenceMap == null))
						{
							// если друг не определены - создадим их
							var objectProperty = BaseCardSectionRow.GetCustomProperty(new BaseCardSectionRow.RegisteredPropertyKey(customField, typeof(T)));

							map.Field(objectProperty, customField);
						}
						else
						{
							if (fieldMap != null)
							{
								BaseCardSectionRow.SetCustomProperty(new BaseCardSectionRow.RegisteredPropertyKey(customField, typeof(T)), fieldMap.ObjectProperty);
								continue;
							}

							if (referenceMap != null)
							{
								BaseCardSectionRow.SetCustomProperty(new BaseCardSectionRow.RegisteredPropertyKey(customField, typeof(T)), referenceMap.ObjectProperty);
							}
						}
					}

					// Each nested table found in the card section metadata is mapped as a
					// collection unless the static map already declares it.
					foreach (var sectionId in this.CustomSections(map.ObjectTypeId))
					{
						var collectionMap = map.Collections.FirstOrDefault(m => m.SectionId == sectionId);
						if (collectionMap == null)
						{
							var objectProperty = BaseCardSectionRow.GetCustomPropertyCollection(new BaseCardSectionRow.RegisteredPropertyKey(sectionId, typeof(T)));

							map.Collection(objectProperty, sectionId);
						}
						else
						{
							BaseCardSectionRow.SetCustomProperty(new BaseCardSectionRow.RegisteredPropertyKey(sectionId, typeof(T)), collectionMap.ObjectProperty);
						}
					}
				}

				// The map is read again instead of returning the local, so whatever the base
				// getter hands back after the rebuild is what callers get.
				return base.Mapping;
			}
		}

		/// <summary>
		/// Загрузка данных объекта.
		/// </summary>
		/// <param name="propertyStore">Хранилище данных объекта.</param>
		/// <param name="data">Данные объекта.</param>
		public override void LoadObjectData(PropertyStore propertyStore, ObjectInitializationData data)
		{
			// Custom fields can only be resolved once the row knows its card, so their values are
			// filled in later by the initialization delegate.
			data.InitializationDelegate = this.InitializationCustomFields;
			this.Mapping.ObjectTypeId = propertyStore.TypeId;
			this.BuildMapping(this.Mapping.ObjectTypeId);

			base.LoadObjectData(propertyStore, data);
		}

		/// <summary>
		/// Создание объекта в хранилище.
		/// </summary>
		/// <param name="objectInstance">Исходный объект.</param>
		/// <returns>Созданный объект.</returns>
		public override ObjectRef<T> CreateObject(T objectInstance)
		{
			this.LoadMapperForObjectInt(objectInstance, true);
			// An empty section id means the row's card has no matching section, so nothing is
			// created and null is returned.
			if (this.Mapping.ObjectTypeId == Guid.Empty)
			{
				return null;
			}

			return base.CreateObject(objectInstance);
		}

		/// <summary>
		/// Удаление объекта из хранилища.
		/// </summary>
		/// <param name="objectInstance">Объект, который будет удален.</param>
		public override void DeleteObject(T objectInstance)
		{
			this.LoadMapperForObjectInt(objectInstance, true);
			base.DeleteObject(objectInstance);
		}

		/// <summary>
		/// Получить свойства объекта.
		/// </summary>
		/// <param name="objectInstance">Объект с заполненными свойствами.</param>
		/// <returns>Хранилище свойст объекта.</returns>
		protected override PropertyStore GetStore(T objectInstance)
		{
			// Custom fields are not loaded here, since building them throws when the section
			// cannot be found on the card kind.
			this.LoadMapperForObjectInt(objectInstance, false);
			return base.GetStore(objectInstance);
		}

		/// <summary>
		/// Загрузить маппер в соответствии с типом карточки.
		/// </summary>
		/// <param name="objectInstance">Объект данных карточки.</param>
		public virtual void LoadMapperForObject(ObjectBase objectInstance)
		{
			this.LoadMapperForObjectInt(objectInstance, false);
		}

		/// <summary>
		/// Загрузить маппер в соответствии с типом карточки.
		/// </summary>
		/// <param name="objectInstance">Объект данных карточки.</param>
		/// <param name="withCustomFields">Признак того, что необходимо загрузить кастомизированные поля.</param>
        protected virtual void LoadMapperForObjectInt(ObjectBase objectInstance, bool withCustomFields)
		{
			// The section id must be set before BuildMapping and BuildCustomFields, which both
			// read it from the map.
			this.Mapping.ObjectTypeId = this.BuildSectionKey(objectInstance);
			this.BuildMapping(objectInstance);

			if (withCustomFields && this.Mapping.ObjectTypeId != Guid.Empty)
			{
				this.BuildCustomFields(objectInstance.GetParent<BaseCard>());
			}
		}

		/// <summary>
		/// Получить список идентификаторов типов секций карточек для TableSection типа.
		/// </summary>
		/// <param name="objectTypeId">Идентификатор вида карточки.</param>
		/// <returns>Список идентификаторов типов секций карточек для TableSection типа.</returns>
		protected virtual List<Guid> CustomSections(Guid objectTypeId)
		{
			return this.customSections;
		}

		/// <summary>
		/// Получить идентификатор типа секции карточки.
		/// </summary>
		/// <param name="objectInstance">Объект.</param>
		/// <returns>Идентификатор типа секции карточки.</returns>
		protected virtual Guid BuildSectionKey(ObjectBase objectInstance)
		{
			var card = objectInstance.GetParent<BaseCard>();
			var parent = objectInstance.GetParent<ObjectCollection<T>>();
			// Falls back to the id already on the map when the row has no parent card or the card
			// returns no section id.
			return card?.GetSectionId(parent) ?? this.Mapping.ObjectTypeId;
		}

		/// <summary>
		/// Построить карту представления объекта.
		/// </summary>
		/// <param name="objectInstance">Объект данных карточки.</param>
		protected virtual void BuildMapping(ObjectBase objectInstance)
		{
			this.BuildMapping(this.Mapping.ObjectTypeId);
		}

		/// <summary>
		/// Получить список названий кастомизированных полей.
		/// </summary>
		/// <param name="objectTypeId">Идентификатор вида карточки.</param>
		/// <returns>Список названий кастомизированных полей.</returns>
		protected virtual List<String> CustomFields(Guid objectTypeId)
		{
			return this.customFields;
		}

		/// <summary>
		/// Сбросить динамически заполняемую карту представления объекта.
		/// </summary>
		/// <param name="mapping">Карта представления объекта.</param>
		protected virtual void ResetDynamicMapping(ObjectMap mapping)
		{
		}

		#endregion // IDynamicObjectMapper members

		private void BuildMapping(Guid objectTypeId)
		{
			// An empty id means no section is known yet, so there is no metadata to look up.
			if (objectTypeId == Guid.Empty)
			{
				return;
			}

			lock (this)
			{
				var section = this.ObjectContext.GetService<Platform.Data.Metadata.IMetadataProvider>().GetSection(objectTypeId);
				if (section != null)
				{
					foreach (CardSection item in section.Sections)
					{
						// Lists only grow; repeated builds for the same id add no duplicates.
						if (!this.CustomSections(objectTypeId).Contains(item.Id))
						{
							this.CustomSections(objectTypeId).Add(item.Id);
						}
					}
				}
			}
		}

        private void InitializationCustomFields(ObjectInitializationDelegateArgs e)
        {
            // Both the row and its card get object refs before the card's kind is read.
            this.ObjectContext.GetObjectRef(e.Object);

            var baseCard = e.Object.GetParent<BaseCard>();
            this.ObjectContext.GetObjectRef(baseCard);

            // CORE-10559 Карточка может не иметь связанного вида: из базы получен идентификатор связанного вида, которого нет в метаинформации.
            if (baseCard.CardType != null)
            {
                this.Mapping.ObjectTypeId = this.BuildSectionKey(e.Object);
                this.BuildMapping(e.Object);

                // Custom fields are built only for a known section, since BuildCustomFields throws
                // when it cannot find one.
                if (this.Mapping.ObjectTypeId != Guid.Empty)
                {
                    this.BuildCustomFields(baseCard);
                }
            }

            var initData = new ObjectInitializationData();
            // Values already supplied to the delegate take precedence; those loaded here only fill
            // in names that are missing.
            base.LoadObjectData(this.GetStore((T)e.Object), initData);

            foreach (var objectPropertyValue in initData.Values)
            {
                if (e.Values.FirstOrDefault(v => v.Name == objectPropertyValue.Name) == null)
                {
                    e.Values.Add(objectPropertyValue);
                }
            }
        }

        // Построить динамическое отображение для полей, добавленных на форме карточки (в т.ч. таблиц в этой секции).
        private void BuildCustomFields(BaseCard baseCard)
        {
			// Sections nest, so the search goes through the whole tree of the card kind.
			var section = this.GetSection(baseCard.CardType.Sections, this.Mapping.ObjectTypeId);
            if (section == null)
            {
                throw new ArgumentException(Resources.BaseCardSectionRowMapper_InvalidSectionTypeId);
            }

			lock (this)
			{
				foreach (var sectionField in section.Fields)
				{
					if (!this.CustomFields(this.Mapping.ObjectTypeId).Contains(sectionField.Name))
					{
						// основные поля не нужно загружать динамически, они описаны в маппере
						// (the card definition marks them as system fields).
						if ((sectionField.FieldFlags & FieldFlags.System) != FieldFlags.System)
						{
							this.CustomFields(this.Mapping.ObjectTypeId).Add(sectionField.Name);
						}
					}
				}
			}
        }

		/// <summary>
		/// Breadth first per level: direct children are checked before descending into any of them;
		/// null when the id is absent everywhere.
		/// </summary>
		private CardSection GetSection(CardNamedObjectCollection<CardSection> sections, Guid sectionId)
		{
			foreach (var item in sections)
			{
				if (item.Id == sectionId)
				{
					return item;
				}
			}

			foreach (var item in sections)
			{
				var result = this.GetSection(item.Sections, sectionId);
				if (result != null)
				{
					return result;
				}
			}

			return null;
		}
    }
}
