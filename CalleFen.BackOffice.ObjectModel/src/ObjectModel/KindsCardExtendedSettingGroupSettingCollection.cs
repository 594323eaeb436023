using System;
using System.Linq;

using CalleFen.Platform.Data.Metadata.CardModel;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
    /// <summary>
    /// Коллекция настроек группы расширенных настроек видов карточек.
    /// </summary>
    public class KindsCardExtendedSettingGroupSettingCollection : ObjectCollection<KindsCardExtendedSettingGroupSetting>
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="KindsCardExtendedSettingGroupSettingCollection" />.
        /// </summary>
        public KindsCardExtendedSettingGroupSettingCollection()
        {
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="KindsCardExtendedSettingGroupSettingCollection" />, используя <see cref="ObjectCollectionInitializationData"/>.
        /// </summary>
        /// <param name="initialData">Объект <see cref="ObjectCollectionInitializationData"/>.</param>
        public KindsCardExtendedSettingGroupSettingCollection(ObjectCollectionInitializationData initialData)
            : base(initialData)
        {
        }

        /// <summary>
        /// Контекст объекта.
        /// </summary>
        internal ObjectContext Context { get; set; }

        /// <summary>
        /// Возвращает настройку с заданным именем.
        /// </summary>
        /// <param name="name">Имя настройки.</param>
        /// <returns>Значение настройки.</returns>
        public object GetSetting(string name)
        {
            // Names are compared with ordinal equality, so lookup is case-sensitive, and when
            // names repeat only the first match is read.
            KindsCardExtendedSettingGroupSetting setting = this.FirstOrDefault(g => g.Name == name);
            // Missing settings, database nulls and CLR nulls all come back as null, so callers
            // cannot tell an absent setting from an empty one.
            if (setting == null || setting.Value is DBNull || setting.Value == null)
                return null;

            // Reference-like data types are stored as text and are parsed back to Guid here. Every
            // other type is returned as stored.
            switch (setting.DataType)
            {
                case KindsCardExtendedSettingDataType.CardReference:
                case KindsCardExtendedSettingDataType.CardType:
                case KindsCardExtendedSettingDataType.Catalog:
                case KindsCardExtendedSettingDataType.FileVersion:
                case KindsCardExtendedSettingDataType.Section:
                    // An empty stored string gives Guid.Empty instead of throwing. Text that is
                    // not a valid Guid makes the Guid constructor throw FormatException.
                    return string.IsNullOrEmpty(setting.Value.ToString()) ? Guid.Empty : new Guid(setting.Value.ToString());

                default:
                    return setting.Value;
            }
        }

        /// <summary>
        /// Устанавливает или изменяет настройку.
        /// </summary>
        /// <param name="name">Имя настройки.</param>
        /// <param name="value">Значение настройки.</param>
        /// <returns>Настройка.</returns>
        public KindsCardExtendedSettingGroupSetting SetSetting(string name, object value)
        {
            // The first setting with an equal name is updated, so repeated names never get a
            // second entry from this method.
            var setting = this.FirstOrDefault(g => g.Name == name);
            // A null value is typed as text, so a new setting created with null gets
            // KindsCardExtendedSettingDataType.Text.
            var dataType = value != null ? GetSettingType(value.GetType()) : GetSettingType(typeof(string));
            
            // A new setting is added to the collection before its value is assigned, so it stays
            // in the collection even when value is null.
            if (setting == null)
            {
                setting = new KindsCardExtendedSettingGroupSetting {Name = name, DataType = dataType};
                this.Add(setting);
            }
            else if(value != null && setting.DataType != dataType)
            {
                // The stored data type follows the last non-null value. A null value leaves both
                // the type and the old value unchanged.
                setting.DataType = dataType;
            }

            // Passing null never clears an existing value; the previous value stays.
            if (value != null)
            {
                // Enum values are stored as their int value.
                if (value is Enum)
                    setting.Value = Convert.ToInt32(value);
                else if (value.GetType() == typeof(Guid))
                    setting.Value = ((Guid)value).ToString("B");
                else
                    setting.Value = value;
            }

            return setting;
        }

        /// <summary>
        /// Возвращает тип данных.
        /// </summary>
        /// <param name="type">Тип CLR.</param>
        /// <returns>Тип данных.</returns>
        private KindsCardExtendedSettingDataType GetSettingType(Type type)
        {
            KindsCardExtendedSettingDataType result;

            // Exact type matches only, besides enum types, which map to Int: long, double, decimal
            // and DateTime all map to KindsCardExtendedSettingDataType.Unknown.
            if (type == typeof(int))
                result = KindsCardExtendedSettingDataType.Int;
            else if (type == typeof(bool))
                result = KindsCardExtendedSettingDataType.Bool;
            else if (type == typeof(float))
                result = KindsCardExtendedSettingDataType.Real;
            else if (type == typeof(string))
                result = KindsCardExtendedSettingDataType.Text;
            else if (type.IsEnum)
                result = KindsCardExtendedSettingDataType.Int;
            else if (type == typeof(Guid))
                result = KindsCardExtendedSettingDataType.Catalog;
            else
                result = KindsCardExtendedSettingDataType.Unknown;

            return result;
        }
    }
}
