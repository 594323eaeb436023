/*
 * Maps a command-table document onto plain classes for XmlSerializer: the root holds a Commands
 * block and a Symbols list of GuidSymbol elements, each with its IDSymbol children. Each Button,
 * Menu and Group carries guid and id attributes, plus a Parent that names its container by the
 * same pair of attributes. Every attribute is kept as the raw text of the file, so priority, type,
 * resID and icon index are neither parsed nor checked here. Lists missing from the file come back
 * as null arrays.
 */
using System.Xml.Serialization;

namespace CalleFen.Platform.Xml.Schemas
{
    // XmlSerializer classes of the command-table document (the VSCT schema,
    // http://schemas.microsoft.com/VisualStudio/2005-10-18/CommandTable) that
    // ExtensionMenuCommandService reads, beside CommandTableCommands, UsedCommandList, annotated and
    // AppInfo. Elements and attributes the tool does not read are skipped by the serializer; the
    // classes those files name but whose content the tool never reads (Combo, Placement,
    // Visibility, KeyBinding, UsedCommand, Documentation) are left empty.

    /// <remarks/>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.microsoft.com/VisualStudio/2005-10-18/CommandTable")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://schemas.microsoft.com/VisualStudio/2005-10-18/CommandTable", IsNullable=false)]
    public class CommandTable {

        /// <summary>
        /// Set from the Commands child element; it stays null when the document has none, because
        /// the serializer sets only the properties whose elements it meets.
        /// </summary>
        public CommandTableCommands Commands { get; set; }

        /// <summary>
        /// Symbols is a wrapper element whose GuidSymbol children fill this array; a missing
        /// Symbols element leaves null, while an empty one gives a zero-length array.
        /// </summary>
        [XmlArrayItem("GuidSymbol", IsNullable=false)]
        public GuidSymbol[] Symbols { get; set; }
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/VisualStudio/2005-10-18/CommandTable")]
    public class GuidSymbol {

        /// <summary>
        /// IDSymbol elements sit directly under GuidSymbol with no wrapper, so XmlElement rather
        /// than XmlArrayItem maps them; a GuidSymbol without any leaves this null.
        /// </summary>
        [XmlElement("IDSymbol")]
        public IDSymbol[] IDSymbol { get; set; }

        /// <summary>
        /// The lower-case names match the attribute names in the file, because XmlAttribute with no
        /// name given uses the property name exactly as written.
        /// </summary>
        [XmlAttribute]
        public string name { get; set; }

        [XmlAttribute]
        public string value { get; set; }
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/VisualStudio/2005-10-18/CommandTable")]
    public class IDSymbol {

        /// <summary>
        /// name and value stay text as in the file; no number conversion happens in these classes.
        /// </summary>
        [XmlAttribute]
        public string name { get; set; }

        [XmlAttribute]
        public string value { get; set; }
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/VisualStudio/2005-10-18/CommandTable")]
    public class ButtonList {

        /// <summary>
        /// Button elements lie directly in the list element, so each one lands in this array in
        /// document order; a list without buttons leaves null.
        /// </summary>
        [XmlElement("Button")]
        public Button[] Button { get; set; }
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/VisualStudio/2005-10-18/CommandTable")]
    public class ComboList {

        /// <summary>
        /// Combo declares no members of its own, so each entry carries only what its base type
        /// maps.
        /// </summary>
        [XmlElement("Combo")]
        public Combo[] Combo { get; set; }
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/VisualStudio/2005-10-18/CommandTable")]
    public class MenuList {

        /// <summary>
        /// Same flat mapping as the button list, keeping the order of the file.
        /// </summary>
        [XmlElement("Menu")]
        public Menu[] Menu { get; set; }
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/VisualStudio/2005-10-18/CommandTable")]
    public class GroupList {

        /// <summary>
        /// Groups map the same way; a group's container comes from its Parent element, not from
        /// where the group sits in this list.
        /// </summary>
        [XmlElement("Group")]
        public Group[] Group { get; set; }
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/VisualStudio/2005-10-18/CommandTable")]
    public class BitmapList {

        /// <summary>
        /// Flat list of Bitmap elements in document order; null when the list element holds none.
        /// </summary>
        [XmlElement("Bitmap")]
        public Bitmap[] Bitmap { get; set; }
    }

    /// <summary>
    /// An image strip: its guid names the strip, href the resource that holds it.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/VisualStudio/2005-10-18/CommandTable")]
    public class Bitmap {

        [XmlAttribute]
        public string guid { get; set; }

        [XmlAttribute]
        public string href { get; set; }

        /// <summary>
        /// Read as text like href; an element may carry either, both or neither, and any one that
        /// is missing stays null.
        /// </summary>
        [XmlAttribute]
        public string resID { get; set; }
    }

    /// <summary>
    /// The group, menu or toolbar that holds an item, or the item that a binding names.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/VisualStudio/2005-10-18/CommandTable")]
    public class Parent {

        /// <summary>
        /// guid and id are separate optional attributes, so a Parent with only one of them is still
        /// created with the other null.
        /// </summary>
        [XmlAttribute]
        public string guid { get; set; }

        [XmlAttribute]
        public string id { get; set; }
    }

    /// <summary>
    /// The image of a button: the strip's guid and the 1-based index of the image in it.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/VisualStudio/2005-10-18/CommandTable")]
    public class Icon {

        [XmlAttribute]
        public string guid { get; set; }

        /// <summary>
        /// The index stays as written in the file; a value that is not a number is kept as it is,
        /// not rejected.
        /// </summary>
        [XmlAttribute]
        public string id { get; set; }
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/VisualStudio/2005-10-18/CommandTable")]
    public class Strings {

        /// <summary>
        /// These texts are child elements, not attributes, since the properties carry no
        /// XmlAttribute; any that is missing stays null.
        /// </summary>
        public string ButtonText { get; set; }

        public string MenuText { get; set; }

        public string ToolTipText { get; set; }
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/VisualStudio/2005-10-18/CommandTable")]
    public class Button : annotated {

        /// <summary>
        /// Parent, Icon and Strings are child elements; each is null when the Button has no such
        /// child.
        /// </summary>
        public Parent Parent { get; set; }

        public Icon Icon { get; set; }

        public Strings Strings { get; set; }

        [XmlAttribute]
        public string guid { get; set; }

        [XmlAttribute]
        public string id { get; set; }

        /// <summary>
        /// priority stays text, so ordering items by it needs a numeric parse first.
        /// </summary>
        [XmlAttribute]
        public string priority { get; set; }
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/VisualStudio/2005-10-18/CommandTable")]
    public class Combo : annotated {
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/VisualStudio/2005-10-18/CommandTable")]
    public class Menu : annotated {

        public Parent Parent { get; set; }

        public Strings Strings { get; set; }

        [XmlAttribute]
        public string guid { get; set; }

        [XmlAttribute]
        public string id { get; set; }

        [XmlAttribute]
        public string priority { get; set; }

        /// <summary>
        /// type is kept as the raw attribute text; no check against known menu kinds is made here.
        /// </summary>
        [XmlAttribute]
        public string type { get; set; }
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/VisualStudio/2005-10-18/CommandTable")]
    public class Group : annotated {

        /// <summary>
        /// Null when the Group has no Parent element.
        /// </summary>
        public Parent Parent { get; set; }

        [XmlAttribute]
        public string guid { get; set; }

        [XmlAttribute]
        public string id { get; set; }

        [XmlAttribute]
        public string priority { get; set; }
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/VisualStudio/2005-10-18/CommandTable")]
    public class Placement : annotated {
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/VisualStudio/2005-10-18/CommandTable")]
    public class Visibility : annotated {
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/VisualStudio/2005-10-18/CommandTable")]
    public class KeyBinding : annotated {
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/VisualStudio/2005-10-18/CommandTable")]
    public class UsedCommand : annotated {
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.microsoft.com/VisualStudio/2005-10-18/CommandTable")]
    public class Documentation {
    }
}
