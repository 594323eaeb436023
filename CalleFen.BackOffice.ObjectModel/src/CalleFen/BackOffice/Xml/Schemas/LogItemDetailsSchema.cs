namespace CalleFen.BackOffice.Xml.Schemas
{
    using System.Xml.Serialization;

    // The XSD of a log message's details is not part of the sources; these classes follow the
    // members that the log service reads and writes (a message alias of a resource library, and
    // the parameters of its format string).

    [System.Serializable()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public partial class LogItemDetailsCollection
    {
        [System.Xml.Serialization.XmlElementAttribute("LogItemDetails")]
        public LogItemDetails[] LogItemDetails { get; set; }
    }

    [System.Serializable()]
    public partial class LogItemDetails
    {
        [System.Xml.Serialization.XmlArrayItemAttribute("Parameter", IsNullable=false)]
        public string[] Parameters { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public System.Guid LibraryId { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Alias { get; set; }
    }
}
