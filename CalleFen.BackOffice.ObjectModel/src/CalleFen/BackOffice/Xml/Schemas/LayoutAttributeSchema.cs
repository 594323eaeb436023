/*
 * Maps two small XML documents to objects through XmlSerializer. FontInfo holds a font's family
 * name, size, unit and style flags as attributes of its root. ColorInfo holds a colour either as a
 * known-colour number (Name with Wellknown) or as ARGB bytes. Each optional colour attribute is
 * paired with a Specified flag that decides whether it is written.
 */
namespace CalleFen.BackOffice.Xml.Schemas
{
    using System.Xml.Serialization;

    // The font and colour XSD of the layout attributes is not part of the sources; these classes
    // follow the members that CalleFen.BackOffice.ObjectModel.LayoutsLayoutAttribute reads and writes.

    [System.Serializable()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public partial class FontInfo
    {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Name { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public float Size { get; set; }

        /// <summary>
        /// The unit is stored as a number rather than as an enumeration name, so its values must
        /// keep their numbering.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int GraphicsUnit { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool Bold { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool Italic { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool Underline { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool Strikeout { get; set; }
    }

    [System.Serializable()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public partial class ColorInfo
    {
        /// <summary>A System.Drawing.KnownColor value, written when Wellknown is set.</summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int Name { get; set; }

        /// <summary>
        /// XmlSerializer writes Name only when this flag is true, and sets the flag to true when
        /// reading finds the attribute.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool NameSpecified { get; set; }

        /// <summary>
        /// With false as the default, the attribute is left out for an ARGB colour, and an absent
        /// attribute reads as false.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool Wellknown { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte A { get; set; }

        /// <summary>
        /// This flag and the ones after R, G and B decide, like NameSpecified, whether each channel
        /// byte is written; a false flag omits that byte.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ASpecified { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte R { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RSpecified { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte G { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool GSpecified { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte B { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BSpecified { get; set; }
    }
}
