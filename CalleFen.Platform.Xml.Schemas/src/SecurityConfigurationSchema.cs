/*
 * XmlSerializer classes for a security configuration document. A root configuration element holds
 * SecurityClass elements, each with ID, ParentID and IsContainer attributes and with AccessRight
 * and InheritType children. Those children carry localized names and lists of flags. Every class
 * is partial, so other source files can add members to the same types.
 */
namespace CalleFen.Platform.Xml.Schemas
{
    using System.Xml.Serialization;

    // The security-configuration XSD is not part of the sources; these classes follow the names of
    // the configurationSecurityClass* enums beside them and the members that
    // CalleFen.Platform.Security.Configuration reads and writes.

    [System.Serializable()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public partial class configuration
    {
        /// <summary>
        /// XmlElement on the array puts each SecurityClass directly under the root, with no wrapper
        /// element between them.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("SecurityClass")]
        public configurationSecurityClass[] SecurityClass { get; set; }
    }

    [System.Serializable()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class configurationSecurityClass
    {
        /// <summary>
        /// AccessRight and InheritType are likewise repeated direct children of a SecurityClass,
        /// not wrapped in a list element.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("AccessRight")]
        public configurationSecurityClassAccessRight[] AccessRight { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("InheritType")]
        public configurationSecurityClassInheritType[] InheritType { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ID { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ParentID { get; set; }

        /// <summary>
        /// IsContainer is written only when IsContainerSpecified is true; after reading, a false
        /// IsContainerSpecified means the attribute was absent, not that it said false.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool IsContainer { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IsContainerSpecified { get; set; }
    }

    [System.Serializable()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class configurationSecurityClassAccessRight
    {
        /// <summary>
        /// XmlArrayItem makes Name a wrapper element whose LocalizedString children fill the array;
        /// with IsNullable=false, null entries are left out rather than written as nil elements.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItemAttribute("LocalizedString", IsNullable=false)]
        public LocalizedStringsLocalizedString[] Name { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ID { get; set; }

        /// <summary>
        /// Mask has no Specified partner, so it is always written and reads as 0 when the attribute
        /// is absent.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int Mask { get; set; }

        /// <summary>
        /// An array on XmlAttribute becomes one attribute holding the enum names separated by
        /// spaces, and it is read back by splitting on whitespace.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public configurationSecurityClassAccessRightAccessFlag[] AccessFlags { get; set; }

        /// <summary>
        /// Written the same way as AccessFlags: one attribute with space-separated values.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public configurationSecurityClassAccessRightAccessMapping[] AccessMapping { get; set; }

        /// <summary>
        /// Presence is emitted only when PresenceSpecified is true, as with IsContainer.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool Presence { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PresenceSpecified { get; set; }
    }

    [System.Serializable()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class configurationSecurityClassInheritType
    {
        [System.Xml.Serialization.XmlArrayItemAttribute("LocalizedString", IsNullable=false)]
        public LocalizedStringsLocalizedString[] Name { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ID { get; set; }

        /// <summary>
        /// Flags is one space-separated attribute, like AccessRight.AccessFlags.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public configurationSecurityClassInheritTypeFlag[] Flags { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool Presence { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PresenceSpecified { get; set; }
    }
}
