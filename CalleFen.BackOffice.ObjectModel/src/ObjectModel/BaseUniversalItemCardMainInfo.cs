/*
 * A row of the item card's main-information section with one attribute, Item, which links the card
 * to its universal-dictionary item. The value is kept through GetValue and SetValue under
 * ItemProperty.
 */
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;

namespace CalleFen.BackOffice.ObjectModel
{
    /// <summary>
    /// Секция основной информации карточки элемента универсального справочника.
    /// </summary>
    public class BaseUniversalItemCardMainInfo : BaseCardSectionRow
    {
        /// <summary>
        /// Элемент. Атрибут карточки.
        /// </summary>
        public static readonly ObjectProperty ItemProperty =
            ObjectProperty.Register("Item", typeof(BaseUniversalItem), typeof(BaseUniversalItemCardMainInfo));

        /// <summary>
        /// BaseUniversalItemCard.MainInfo uses this parameterless constructor to create the row
        /// when the section is empty.
        /// </summary>
        internal BaseUniversalItemCardMainInfo()
        {
        }

        internal BaseUniversalItemCardMainInfo(ObjectInitializationData data) : base(data)
        {
        }

        /// <summary>
        /// Элемент.
        /// </summary>
        public BaseUniversalItem Item
        {
            get => (BaseUniversalItem)GetValue(ItemProperty);
            set => SetValue(ItemProperty, value);
        }
    }
}
