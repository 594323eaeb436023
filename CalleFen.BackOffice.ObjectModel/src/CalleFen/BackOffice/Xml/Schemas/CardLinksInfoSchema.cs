namespace CalleFen.BackOffice.Xml.Schemas
{
    using System.Xml.Serialization;

    // The card-links XSD is not part of the sources. CardLinksInfo is the root of the view data
    // that the server extension's GetCardLinksInfo gives the card-links control
    // (CardLinksControlView.DeserializeViewData); no code of the sources reads a member of it.

    [System.Serializable()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public partial class CardLinksInfo
    {
    }
}
