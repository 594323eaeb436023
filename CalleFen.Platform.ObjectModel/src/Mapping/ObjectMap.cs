using System;
using System.Collections.Generic;

namespace CalleFen.Platform.ObjectModel.Mapping
{
    /// <summary>
    /// Структура таблицы с помощью которой описываются настройки загрузки и выгрузки объекта.
    /// </summary>
    public class ObjectMap
    {
        /// <summary>
        /// Создает новый экземпляр класса <see cref="ObjectMap"/>.
        /// </summary>
        public ObjectMap()
        {
            // All four lists start empty and are never replaced, so callers can add to them
            // without a null check; SecurityMap, by contrast, stays null until Security is called.
            References = new List<ReferenceMap>();
            Fields = new List<FieldMap>();
            Collections = new List<CollectionMap>();
            Ones = new List<HasOneMap>();
        }

        /// <summary>
        /// Возвращает или задает идентификатор типа родительского объекта, который содержит текущий объект.
        /// </summary>
        public Guid ParentObjectId { get; set; }

        /// <summary>
        /// Возвращает или задает идентификатор типа объекта.
        /// </summary>
        public Guid ObjectTypeId { get; set; }

        /// <summary>
        /// Возвращает список, который содержит настройки загрузки и выгрузки для объектов-ссылок.
        /// </summary>
        public List<ReferenceMap> References { get; private set; }

        /// <summary>
        /// Возвращает список, который содержит настройки загрузки и выгрузки для простых полей, таких как строка, дата и т.д.
        /// </summary>
        public List<FieldMap> Fields { get; private set; }

        /// <summary>
        /// Возвращает список, который содержит настройки загрузки и выгрузки для секций.
        /// </summary>
        public List<CollectionMap> Collections { get; private set; }

        /// <summary>
        /// Возвращает список, который содержит настройки загрузки и выгрузки для полей похожих по принципу работы на поля <see cref="Reference"/>.
        /// </summary>
        public List<HasOneMap> Ones { get; private set; }

        /// <summary>
        /// Возвращает настройки списка доступа объекта.
        /// </summary>
        public SecurityMap SecurityMap { get; private set; }

        /// <summary>
        /// Создает и добавляет в список <see cref="References"/> новый экземпляр объекта <see cref="ReferenceMap"/>.
        /// </summary>
        /// <param name="objectProperty">Свойство объекта, в которое следует проецировать данные.</param>
        /// <param name="fieldName">Имя поля таблицы, данные из которого следует проецировать на загрузку.</param>
        /// <returns>Созданный экземпляр объекта <see cref="ReferenceMap"/>.</returns>
        public ReferenceMap Reference(ObjectProperty objectProperty, string fieldName)
        {
            // Each call appends a new entry, so mapping the same property twice leaves two entries
            // that both get processed; no duplicate check is made.
            var map = new ReferenceMap(objectProperty, fieldName);
            References.Add(map);
            return map;
        }

        /// <summary>
        /// Создает и добавляет в список <see cref="Fields"/> новый экземпляр объекта <see cref="FieldMap"/>.
        /// </summary>
        /// <param name="objectProperty">Свойство объекта, в которое следует проецировать данные.</param>
        /// <param name="fieldName">Имя поля таблицы, данные из которого следует проецировать на загрузку.</param>
        /// <returns>Созданный экземпляр объекта <see cref="FieldMap"/>.</returns>
        public FieldMap Field(ObjectProperty objectProperty, string fieldName)
        {
            // Appends without checking for an existing entry for the same property or field name;
            // order of calls is the order kept in Fields.
            var map = new FieldMap(objectProperty, fieldName);
            Fields.Add(map);
            return map;
        }

        /// <summary>
        /// Создает и добавляет в список <see cref="Collections"/> новый экземпляр объекта <see cref="CollectionMap"/>.
        /// </summary>
        /// <param name="objectProperty">Свойство объекта, в которое следует проецировать данные.</param>
        /// <param name="sectionId">Идентификатор секции, данные из которого следует проецировать на загрузку.</param>
        /// <returns>Созданный экземпляр объекта <see cref="CollectionMap"/>.</returns>
        public CollectionMap Collection(ObjectProperty objectProperty, Guid sectionId)
        {
            // Appends a new collection entry on every call; duplicates of the same section
            // identifier are kept as separate entries.
            var map = new CollectionMap(objectProperty, sectionId);
            Collections.Add(map);
            return map;
        }

        /// <summary>
        /// Создает и добавляет в список <see cref="Ones"/> новый экземпляр объекта <see cref="HasOneMap"/>.
        /// </summary>
        /// <param name="objectProperty">Свойство объекта, в которое следует проецировать данные.</param>
        /// <param name="sectionId">Идентификатор секции, данные из которого следует проецировать на загрузку.</param>
        /// <returns>Созданный экземпляр объекта <see cref="HasOneMap"/>.</returns>
        public HasOneMap HasOne(ObjectProperty objectProperty, Guid sectionId)
        {
            // Appends a new entry on every call, in call order, with no check for an earlier map
            // of the same property.
            var map = new HasOneMap(objectProperty, sectionId);
            Ones.Add(map);
            return map;
        }

        /// <summary>
        /// Создает новый экземпляр объекта <see cref="SecurityMap"/>.
        /// </summary>
        /// <param name="objectProperty">Свойство объекта, в которое следует проецировать данные для сохранения в базу.</param>
        /// <returns>Созданный экземпляр объекта <see cref="SecurityMap"/>.</returns>
        public SecurityMap Security(ObjectProperty objectProperty, ObjectAccessControlType accessControlType)
        {
            // The one-name overload passes an empty name, so both overloads go through the same
            // constructor path.
            return Security(objectProperty, accessControlType, string.Empty);
        }

        /// <summary>
        /// Создает новый экземпляр объекта <see cref="SecurityMap"/>.
        /// </summary>
        /// <param name="objectProperty">Свойство объекта, в которое следует проецировать данные для сохранения в базу.</param>
        /// <returns>Созданный экземпляр объекта <see cref="SecurityMap"/>.</returns>
        public SecurityMap Security(ObjectProperty objectProperty, ObjectAccessControlType accessControlType, string name)
        {
            // Unlike the list builders, this replaces any earlier security map, so only the last
            // call to Security takes effect.
            SecurityMap = new SecurityMap(objectProperty, accessControlType, name);
            return SecurityMap;
        }
    }
}
