namespace CalleFen.Platform.Xml.Schemas
{
    using System.Xml;
    using System.Xml.Serialization;

    /// <summary>
    /// The data of a log event: named values, each with an optional XML type.
    /// </summary>
    [System.Serializable()]
    [XmlRoot("EventData", IsNullable = false)]
    public class EventData
    {
        [XmlElement("Data")]
        public EventDataElement[] Data { get; set; }

        [XmlAttribute]
        public string Name { get; set; }
    }

    /// <summary>
    /// One value of the event data; the text is the value.
    /// </summary>
    [System.Serializable()]
    [XmlRoot("Data", IsNullable = false)]
    public class EventDataElement
    {
        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public XmlQualifiedName Type { get; set; }

        [XmlText]
        public string Value { get; set; }
    }
}
