namespace CalleFen.Platform.Xml.Schemas
{
    using System.Xml.Serialization;

    // XmlSerializer classes of the card-library document (CardLibrary) and of the parts of a
    // card definition file (CardDefinition). Simple values are attributes, children and
    // collections are elements; each optional value type has its XSpecified flag.

    /// <summary>
    /// One text of a localized name, in the language given by its culture name.
    /// </summary>
    [System.Serializable()]
    public class LocalizedStringsLocalizedString
    {
        [XmlAttribute]
        public string Language { get; set; }

        [XmlText]
        public string Value { get; set; }
    }

    /// <summary>
    /// The card library: its card definition files, reports and installers.
    /// </summary>
    [System.Serializable()]
    [XmlRoot("CardLibrary", IsNullable = false)]
    public class CardLibrary
    {
        [XmlArrayItem("LocalizedString", IsNullable = false)]
        public LocalizedStringsLocalizedString[] Name { get; set; }

        [XmlArrayItem("Definition", IsNullable = false)]
        public string[] Definitions { get; set; }

        [XmlArrayItem("Report", IsNullable = false)]
        public ReportType[] Reports { get; set; }

        [XmlArrayItem("Installer", IsNullable = false)]
        public InstallersTypeInstaller[] Installers { get; set; }

        [XmlAttribute]
        public string ID { get; set; }

        [XmlAttribute]
        public string Alias { get; set; }

        [XmlAttribute]
        public string ControlInfo { get; set; }

        [XmlAttribute]
        public int Version { get; set; }

        [XmlIgnore]
        public bool VersionSpecified { get; set; }

        [XmlAttribute]
        public string MsiPackageName { get; set; }

        [XmlAttribute]
        public string MsiProductCode { get; set; }

        [XmlAttribute]
        public string IconFile { get; set; }
    }

    [System.Serializable()]
    public class ReportType
    {
        [XmlArrayItem("LocalizedString", IsNullable = false)]
        public LocalizedStringsLocalizedString[] Name { get; set; }

        [XmlElement("Parameter")]
        public ReportTypeParameter[] Parameter { get; set; }

        [XmlAttribute]
        public string ID { get; set; }

        [XmlAttribute]
        public string Alias { get; set; }

        [XmlAttribute]
        public string DefaultSecurity { get; set; }

        /// <summary>
        /// The name of the report's SQL file.
        /// </summary>
        [XmlAttribute]
        public string SQLFile { get; set; }
    }

    [System.Serializable()]
    public class ReportTypeParameter
    {
        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public ReportTypeParameterType Type { get; set; }
    }

    [System.Serializable()]
    public class InstallersTypeInstaller
    {
        [XmlAttribute]
        public string PackageID { get; set; }

        [XmlAttribute]
        public string MsiPackageCode { get; set; }

        [XmlAttribute]
        public string MsiPackageName { get; set; }

        [XmlAttribute]
        public int Order { get; set; }

        [XmlAttribute]
        public int Version { get; set; }

        [XmlAttribute]
        public bool AllUsers { get; set; }

        [XmlIgnore]
        public bool AllUsersSpecified { get; set; }
    }
}
