using System;
using System.Xml;
using System.Xml.Serialization;
using CalleFen.Platform.Xml.Schemas;

namespace CalleFen.Platform.Data
{
    /// <summary>
    /// Записи журнала событий
    /// </summary>
    public sealed class LogEventDataEntry
    {
	    /// <summary>
	    /// The serializer is built once per process because constructing an XmlSerializer is
	    /// expensive.
	    /// </summary>
	    private static readonly XmlSerializer serializer = new XmlSerializer(typeof(EventDataElement));

        /// <summary>
        /// Конструктор записи журнала событий
        /// </summary>
	    public LogEventDataEntry()
	    {
	    }

        /// <summary>
        /// Получает или устанавливает имя пользовательских данных
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Получает или устанавливает тип данных в событии
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Получает или устанавливает значение пользовательских данных
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// A missing schema type leaves Type unchanged rather than clearing it.
        /// </summary>
        internal void LoadSchema(EventDataElement schema)
        {
            Name = schema.Name;
            // Only the local name of the qualified type is kept, and its namespace is dropped.
            if (schema.Type != null)
                Type = schema.Type.Name;
            Value = schema.Value;
        }

        internal EventDataElement SaveSchema()
        {
            EventDataElement schema = new EventDataElement();
            schema.Name = Name;
            // A null or empty Type leaves the schema type unset, so the entry is written without a
            // type.
            if (!String.IsNullOrEmpty(Type))
                schema.Type = new XmlQualifiedName(Type);
            schema.Value = Value;
            return schema;
        }
    }
}
