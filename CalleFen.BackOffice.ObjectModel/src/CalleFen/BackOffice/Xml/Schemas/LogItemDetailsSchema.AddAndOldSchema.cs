namespace CalleFen.BackOffice.Xml.Schemas
{
    using System.Linq;

    public partial class LogItemDetailsCollection
    {
        /// <summary>
        /// Adds the details of one message: the library that holds its text, the message alias
        /// (its resource is "Message_" plus the alias) and the parameters of its format string.
        /// </summary>
        public void Add(System.Guid libraryId, string alias, params string[] parameters)
        {
            var item = new LogItemDetails { LibraryId = libraryId, Alias = alias, Parameters = parameters };
            this.LogItemDetails = (this.LogItemDetails ?? new LogItemDetails[0]).Concat(new[] { item }).ToArray();
        }
    }
}

namespace CalleFen.BackOffice.Xml.Schemas.Old
{
    using System.Xml.Serialization;

    // The details of log entries written by the earlier BackOffice, which the log service still
    // reads (LogService.DeserializeOldLogItemDetails): the same members as the current classes,
    // written as elements instead of attributes.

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
        public System.Guid LibraryId { get; set; }

        public string Alias { get; set; }

        [System.Xml.Serialization.XmlArrayItemAttribute("Parameter", IsNullable=false)]
        public string[] Parameters { get; set; }
    }
}
