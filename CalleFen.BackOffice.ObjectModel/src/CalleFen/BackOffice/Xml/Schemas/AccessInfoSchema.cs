/*
 * Maps an access-info XML document to objects through XmlSerializer. The root AccessInfo element
 * holds a list of operations, each with a Guid and an integer result, and a list of roles, each
 * identified by a Guid.
 */
namespace CalleFen.BackOffice.Xml.Schemas
{
    using System.Xml.Serialization;

    // The access-info XSD is not part of the sources; these classes follow the members that
    // CalleFen.BackOffice.ObjectModel.AccessInfo, AccessInfoOperation and AccessInfoRole read and write.

    [System.Serializable()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public partial class AccessInfo
    {
        /// <summary>
        /// The array is written inside an Operations element with one Operation element per entry.
        /// Each entry's fields are attributes of that element.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItemAttribute("Operation", IsNullable=false)]
        public Operation[] Operations { get; set; }

        [System.Xml.Serialization.XmlArrayItemAttribute("Role", IsNullable=false)]
        public Role[] Roles { get; set; }
    }

    [System.Serializable()]
    public partial class Operation
    {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public System.Guid ID { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int Result { get; set; }
    }

    [System.Serializable()]
    public partial class Role
    {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public System.Guid ID { get; set; }
    }
}
