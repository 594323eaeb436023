namespace CalleFen.BackOffice.Xml.Schemas
{
    using System.Xml.Serialization;

    // The XSD of the log items that the log service sends to the server extension's LogAddMessages
    // method is not part of the sources; these classes follow the members that LogService sets on
    // each item (ToLogItem) and that ServerExtensionProxy serializes.

    [System.Serializable()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public partial class LogItems
    {
        [System.Xml.Serialization.XmlElementAttribute("LogItem")]
        public LogItem[] LogItem { get; set; }
    }

    [System.Serializable()]
    public partial class LogItem
    {
        /// <summary>The message data: the serialized details of the entry, or its plain text.</summary>
        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public System.Guid EventOperation { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int EventType { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public System.Guid ParentId { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public System.Guid ResourceId { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ResourceName { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public System.Guid TypeId { get; set; }
    }
}
