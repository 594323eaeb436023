using System;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities
{
    /// <summary>
    /// One control's view data; the parameterless constructor is for XmlSerializer.
    /// </summary>
    public sealed class ControlViewResponse
    {
        public ControlViewResponse()
        {
        }

        /// <summary>
        /// Структура, описывающая полученную информацию о настройках контрола.
        /// </summary>
        /// <param name="name">Имя контрола.</param>
        /// <param name="viewData">Данные.</param>
        public ControlViewResponse(string name, string viewData)
        {
            // Name is required; viewData may be null.
            if (string.IsNullOrEmpty(name))
                throw new ArgumentNullException("name");
            Name = name;
            ViewData = viewData;
        }

        public string Name { get; set; }
        public string ViewData { get; set; }
    }
}
