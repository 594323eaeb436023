using System;

namespace CalleFen.BackOffice.ObjectModel.Controls
{
    /// <summary>
    /// Объект для представления данных об объекте в объектной прокисии
    /// </summary>
    public class MultiChooseBoxItemData
    {
        /// <summary>
        /// Объект
        /// </summary>
        public Guid ObjectId { get; set; }

        /// <summary>
        /// Секция объекта
        /// </summary>
        public Guid SectionTypeId { get; set; }

        /// <summary>
        /// Экземпляр карточки, в которой находится секция с объектом
        /// </summary>
        public Guid InstanceId { get; set; }

        /// <summary>
        /// Отображаемое значение объекта
        /// Будем отображать его вместо ID, если оно задано
        /// </summary>
        public string DisplayValue { get; set; }
    }
}
