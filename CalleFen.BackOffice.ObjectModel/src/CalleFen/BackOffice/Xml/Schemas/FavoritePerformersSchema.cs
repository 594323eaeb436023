namespace CalleFen.BackOffice.Xml.Schemas
{
    using System.Xml.Serialization;

    // The XSD of an employee's favourite performers (kept in the user profile by
    // PerformerFavoritesManager) is not part of the sources; these classes follow the members
    // that the manager reads and writes. The type is the value of PerformerType.

    [System.Serializable()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public partial class FavoritePerformers
    {
        [System.Xml.Serialization.XmlElementAttribute("FavoritePerformer")]
        public FavoritePerformer[] FavoritePerformer { get; set; }
    }

    [System.Serializable()]
    public partial class FavoritePerformer
    {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public System.Guid PerformerId { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int PerformerType { get; set; }
    }
}
