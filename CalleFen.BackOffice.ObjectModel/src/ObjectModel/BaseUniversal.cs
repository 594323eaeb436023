using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;

namespace CalleFen.BackOffice.ObjectModel
{
    /// <summary>
    /// Карточка "Универсальный справочник" предназначена для хранения универсальных пользовательских справочников.
    /// </summary>
    public class BaseUniversal : BaseDictionaryCard
    {
        /// <summary>
        /// Типы элементов. Атрибут карточки.
        /// </summary>
        public static readonly ObjectProperty ItemTypesProperty = ObjectProperty.Register(
            "ItemTypes", typeof(ObjectCollection<BaseUniversalItemType>),
            typeof(BaseUniversal));

        internal BaseUniversal()
        {
        }

        internal BaseUniversal(ObjectInitializationData data) : base(data)
        {
        }

        /// <summary>
        /// Типы элементов.
        /// </summary>
        public ObjectCollection<BaseUniversalItemType> ItemTypes
        {
            // This property is read-only. Items are added to the collection it returns, rather
            // than by assigning a new collection.
            get => (ObjectCollection<BaseUniversalItemType>)GetValue(ItemTypesProperty);
        }
    }
}
