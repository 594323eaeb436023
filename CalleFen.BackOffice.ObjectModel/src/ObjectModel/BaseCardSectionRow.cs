/*
 * Lets card section rows read and write values by a string alias instead of a declared property.
 * The indexer, SetGuid and GetGuid build a key from the alias and the row's runtime type and pass
 * it to GetCustomPropertyInt. That method reuses a property already registered on exactly that
 * type with a case-insensitively equal name, or registers a new one. It caches the result in a
 * static dictionary shared by all rows, under a lock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform;

namespace CalleFen.BackOffice.ObjectModel
{
    /// <summary>
    /// Представляет строку раздела в карточке. Для системных разделов является
    /// базовым классом для всех строк, представляющих данные в разделах и
    /// обеспечивающих работу с системными данными.
    /// </summary>
    /// <see cref="BaseCardSection">BaseCardSection</see>
    public class BaseCardSectionRow : ObjectBase
    {
        #region Поля

        /// <summary>
        /// Список зарегистрированных свойств
        /// </summary>
        private static readonly Dictionary<RegisteredPropertyKey, ObjectProperty> registeredProperties = new Dictionary<RegisteredPropertyKey,ObjectProperty>();

        #endregion

        #region Конструкторы

        /// <summary>
        /// Инициализация класса
        /// </summary>
        public BaseCardSectionRow() : base() { }

        /// <summary>
        /// Инициализация класса
        /// </summary>
        /// <param name="data">Данные для инициализации</param>
        protected internal BaseCardSectionRow(ObjectInitializationData data) : base(data) { }

        #endregion

        #region Методы

        /// <summary>
        /// Индексатор свойств
        /// </summary>
        /// <param name="alias">Псевдоним свойства</param>
        /// <returns></returns>
        public object this[string alias]
        {
            get
            {
                // GetType() makes the key follow the runtime type, so one alias on two row types
                // resolves to two separate properties.
                var prop = GetCustomProperty(new RegisteredPropertyKey(alias, GetType()));
                return GetValue(prop);
            }
            set
            {
                var prop = GetCustomProperty(new RegisteredPropertyKey(alias, GetType()));
                SetValue(prop, value);
            }
        }

        /// <summary>
        /// Отдать секцию (раздел) для строки карточки
        /// </summary>
        /// <param name="sectionId">ID секции</param>
        /// <returns></returns>
        public IList GetSection(Guid sectionId)
        {
            // Guid.Empty is rejected with an out-of-range error.
            if (sectionId == Guid.Empty)
                throw Error.ArgumentOutOfRange("sectionId", sectionId);

            return null;
        }

        public void SetGuid(string alias, Guid objectId)
        {
            var prop = GetCustomProperty(new RegisteredPropertyKey(alias, GetType()));
            SetValue(prop, objectId);
        }

        /// <summary>
        /// Null or unparsable text gives Guid.Empty, since TryParse leaves the out value empty on
        /// failure; a stored Guid round-trips through its ToString form.
        /// </summary>
        public Guid GetGuid(string alias)
        {
            var prop = GetCustomProperty(new RegisteredPropertyKey(alias, GetType()));
            var result = GetValue(prop);
            Guid guid = Guid.Empty;
            if (result != null)
            {
                Guid.TryParse(result.ToString(), out guid);
            }
            return guid;
        }

        internal static ObjectProperty GetCustomProperty(RegisteredPropertyKey key)
        {
            return GetCustomPropertyInt(key, typeof(object));
        }

        /// <summary>
        /// Shares the cache with GetCustomProperty, so whichever is called first for a key fixes
        /// the registered type, object or a row collection.
        /// </summary>
        internal static ObjectProperty GetCustomPropertyCollection(RegisteredPropertyKey key)
        {
            return GetCustomPropertyInt(key, typeof(ObjectCollection<BaseCardSectionRow>));
        }

        private static ObjectProperty GetCustomPropertyInt(RegisteredPropertyKey key, Type propertyType)
        {
            // The check, lookup and Add run under one lock, so two threads cannot both register a
            // property for the same key.
            lock (registeredProperties)
            {
                if (!registeredProperties.ContainsKey(key))
                {
                    // Only properties whose OwnerType is exactly the key's type qualify, so ones
                    // registered on a base class are not reused.
                    IEnumerable<ObjectProperty> registered = ObjectProperty.GetRegistered(key.OwnerType).Where(p => p.OwnerType == key.OwnerType);
                    // Names match case-insensitively here, but cache keys compare ordinally, so
                    // "processid" and "ProcessId" become two entries pointing to one property. Two
                    // registered names that differ only by case make SingleOrDefault throw.
                    ObjectProperty property = registered.SingleOrDefault(p => p.Name.Equals(key.PropertyName, StringComparison.OrdinalIgnoreCase))
                        ?? ObjectProperty.Register(key.PropertyName, propertyType, key.OwnerType);
                    registeredProperties.Add(key, property);
                }
                return registeredProperties[key];
            }
        }

        /// <summary>
        /// An existing entry for the key is kept and the given property is ignored.
        /// </summary>
        internal static void SetCustomProperty(RegisteredPropertyKey key, ObjectProperty objectProperty)
        {
            lock (registeredProperties)
            {
                if (!registeredProperties.ContainsKey(key))
                {
                    registeredProperties.Add(key, objectProperty);
                }
            }
        }

        #endregion

        #region Вспомогательные классы

        internal sealed class RegisteredPropertyKey
        {
            #region Поля

            private string propertyName;
            private Type ownerType;

            #endregion

            #region Конструкторы

            public RegisteredPropertyKey(string propertyName, Type ownerType)
            {
                if (propertyName == null)
                    throw Error.ArgumentNull("propertyName");
                if (ownerType == null)
                    throw Error.ArgumentNull("ownerType");

                this.propertyName = propertyName;
                this.ownerType = ownerType;
            }

            /// <summary>
            /// The "B" format wraps the hyphenated hex digits in braces, so this key equals a
            /// name-based one only for that exact braced alias.
            /// </summary>
            public RegisteredPropertyKey(Guid propertyId, Type ownerType)
            {
                if (ownerType == null)
                    throw Error.ArgumentNull("ownerType");

                propertyName = propertyId.ToString("B");
                this.ownerType = ownerType;
            }

            #endregion

            #region Свойства

            public string PropertyName
            {
                get { return propertyName; }
            }

            public Type OwnerType
            {
                get { return ownerType; }
            }

            #endregion

            #region Методы

            /// <summary>
            /// Names are compared case-sensitively and owner types with ==; null or another type is
            /// unequal.
            /// </summary>
            public override bool Equals(object obj)
            {
                RegisteredPropertyKey key = obj as RegisteredPropertyKey;
                return key != null && string.CompareOrdinal(key.PropertyName, PropertyName) == 0 && key.OwnerType == OwnerType;
            }

            /// <summary>
            /// Consistent with Equals, as Dictionary requires, since equal keys share name and
            /// type.
            /// </summary>
            public override int GetHashCode()
            {
                return PropertyName.GetHashCode() ^ OwnerType.GetHashCode();
            }

            #endregion
        }

        #endregion
    }
}
