using System;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities
{
    /// <summary>
    /// One control's request for view settings; the parameterless constructor is there for
    /// XmlSerializer.
    /// </summary>
    public sealed class ControlViewRequest
    {
        public ControlViewRequest()
        {
        }

        /// <summary>
        /// Информация о запросе настроек для контрола.
        /// </summary>
        /// <param name="name">Имя контрола.</param>
        /// <param name="viewTypeName">Имя файла представления.</param>
        /// <param name="settings">Настройки представления.</param>
        /// <param name="data">Дополнительные данные для получения настроек.</param>
        public ControlViewRequest(string name, string viewTypeName, string settings, string data)
        {
            // The constructor requires a name and view type name; property setters skip this
            // check.
            if (string.IsNullOrEmpty(name))
                throw new ArgumentNullException("name");
            if (string.IsNullOrEmpty(viewTypeName))
                throw new ArgumentNullException("viewTypeName");
            Name = name;
            ViewTypeName = viewTypeName;
            // Settings and data may be null.
            Settings = settings;
            Data = data;
        }

        public string Name { get; set; }
        public string Settings { get; set; }
        public string ViewTypeName { get; set; }
        public string Data { get; set; }
    }
}
