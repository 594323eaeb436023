namespace CalleFen.BackOffice.Xml.Schemas
{
    using System.Xml.Serialization;

    // The XSD of the parameters of a uniqueness search (the server extension's
    // FindCardsByUniqueAttributes method) is not part of the sources; these classes follow a
    // kind's unique-attribute settings (DocumentUniqueAttributesSetting): how the fields are
    // joined (And, Or) and, for each field, its section path, alias and the value looked for.

    [System.Serializable()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public partial class SearchParametersInfo
    {
        [System.Xml.Serialization.XmlElementAttribute("SearchParameter")]
        public SearchParameterInfo[] SearchParameters { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string UnionType { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public System.Guid CardId { get; set; }
    }

    [System.Serializable()]
    public partial class SearchParameterInfo
    {
        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string SectionPath { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public System.Guid FieldId { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string FieldAlias { get; set; }
    }
}
