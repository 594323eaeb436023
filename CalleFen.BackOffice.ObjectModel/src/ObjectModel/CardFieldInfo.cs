using System;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel;
using CalleFen.BackOffice.Localization;

namespace CalleFen.BackOffice.ObjectModel
{
    /// <summary>
    /// Сведения о поле карточки.
    /// </summary>
    public class CardFieldInfo
    {
    
        /// <summary>
        /// The position is not validated. Negative values and duplicates are accepted as given.
        /// </summary>
        public CardFieldInfo(int order, Guid fieldId)
        {
            Order = order;
            FieldId = fieldId;        
        }

        /// <summary>
        /// Позиция поля в структуре карточки.
        /// </summary>
        public int Order { get; private set; }
        /// <summary>
        /// Идентификатор поля есущности сохраниения.
        /// </summary>
        public Guid FieldId { get; private set; }
    }    
}
