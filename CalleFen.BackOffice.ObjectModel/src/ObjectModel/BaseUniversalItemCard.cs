/*
 * A card for an item of the universal dictionary, whose MainInfo property always yields a
 * main-information row. If the section collection is empty on read, the row is created in it. The
 * row is stored through GetValue under MainInfoProperty like any other card attribute.
 */
using System.Linq;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;

namespace CalleFen.BackOffice.ObjectModel
{
    /// <summary>
    /// Карточка элемента универсального справочника.
    /// </summary>
    public class BaseUniversalItemCard : BaseCard
    {
        /// <summary>
        /// Основная информация. Атрибут карточки.
        /// </summary>
        public static readonly ObjectProperty MainInfoProperty =
            ObjectProperty.Register("MainInfo", typeof(ObjectCollection<BaseUniversalItemCardMainInfo>), typeof(BaseUniversalItemCard));

        internal BaseUniversalItemCard()
        {
        }

        internal BaseUniversalItemCard(ObjectInitializationData data) : base(data)
        {
        }

        /// <summary>
        /// Основная информация.
        /// </summary>
        /// <remarks>
        /// Секция создается автоматически, поэтому она всегда реализована.
        /// </remarks>
        public BaseUniversalItemCardMainInfo MainInfo
        {
            get
            {
                // When the collection is empty, a new BaseUniversalItemCardMainInfo is added, so
                // even a read of MainInfo changes the card; later reads find Count 1 and return
                // that same row.
                if (((ObjectCollection<BaseUniversalItemCardMainInfo>)GetValue(MainInfoProperty)).Count == 0)
                {
                    ((ObjectCollection<BaseUniversalItemCardMainInfo>)GetValue(MainInfoProperty)).Add(new BaseUniversalItemCardMainInfo());
                }

                // If the collection holds several rows, only the first one is returned.
                return ((ObjectCollection<BaseUniversalItemCardMainInfo>)GetValue(MainInfoProperty)).First();
            }
        }
    }
}
