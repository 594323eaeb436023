using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;

namespace CalleFen.BackOffice.ObjectModel
{
    /// <summary>
    /// Элемент.
    /// </summary>
    public class BaseUniversalItem : ObjectBase
    {
        /// <summary>
        /// Имя. Атрибут карточки.
        /// </summary>
        public static readonly ObjectProperty NameProperty = ObjectProperty.Register(
            "Name", typeof(string),
            typeof(BaseUniversalItem));
        /// <summary>
        /// Описание. Атрибут карточки.
        /// </summary>
        public static readonly ObjectProperty DescriptionProperty = ObjectProperty.Register(
            "Description", typeof(string),
            typeof(BaseUniversalItem));
        /// <summary>
        /// Недоступно. Атрибут карточки.
        /// </summary>
        public static readonly ObjectProperty NotAvailableProperty = ObjectProperty.Register(
            "NotAvailable", typeof(bool),
            typeof(BaseUniversalItem));
        /// <summary>
        /// Позиция. Атрибут карточки.
        /// </summary>
        public static readonly ObjectProperty OrderProperty = ObjectProperty.Register(
            "Order", typeof(int),
            typeof(BaseUniversalItem));
        /// <summary>
        /// Карточка. Атрибут карточки.
        /// </summary>
        public static readonly ObjectProperty ItemCardProperty = ObjectProperty.Register(
            "ItemCard", typeof(BaseUniversalItemCard),
            typeof(BaseUniversalItem));

        internal BaseUniversalItem()
        {
        }

        internal BaseUniversalItem(ObjectInitializationData data) : base(data)
        {
        }

        /// <summary>
        /// Имя.
        /// </summary>
        public string Name
        {
            get => (string)GetValue(NameProperty);
            set => SetValue(NameProperty, value);
        }
        /// <summary>
        /// Описание.
        /// </summary>
        public string Description
        {
            get => (string)GetValue(DescriptionProperty);
            set => SetValue(DescriptionProperty, value);
        }
        /// <summary>
        /// Недоступно.
        /// </summary>
        public bool NotAvailable
        {
            // The casts to bool and int assume that the store returns a boxed value of that type,
            // never null.
            get => (bool)GetValue(NotAvailableProperty);
            set => SetValue(NotAvailableProperty, value);
        }
        /// <summary>
        /// Позиция.
        /// </summary>
        public int Order
        {
            get => (int)GetValue(OrderProperty);
            set => SetValue(OrderProperty, value);
        }
        /// <summary>
        /// Карточка.
        /// </summary>
        public BaseUniversalItemCard ItemCard
        {
            get => (BaseUniversalItemCard)GetValue(ItemCardProperty);
            set => SetValue(ItemCardProperty, value);
        }

        /// <summary>
        /// Тип элемента.
        /// </summary>
        public BaseUniversalItemType ParentItemType => ObjectHelper.GetParent<BaseUniversalItemType>(this);

        /// <summary>
        /// Возвращает наименование элемента.
        /// </summary>
        /// <returns>Является наименованием элемента, либо, если не задано, вызывает базовый метод.</returns>
        public override string ToString()
        {
            // A name that is null, empty or whitespace falls back to the base ToString, so lists
            // never show a blank entry.
            if (string.IsNullOrWhiteSpace(Name))
                return base.ToString();
            return Name;
        }
    }
}
