// XML request and response types of the storage server's session methods (settings, login response
// and the library, card type, installer and dictionary lists it carries), in the xsd.exe style of
// CalleFen.Platform.Xml.Schemas: an optional value has a "Specified" flag beside it.
namespace CalleFen.Platform.Xml.Schemas
{
	using System;
	using System.Xml.Serialization;

	/// <summary>Настройки сессии.</summary>
	[Serializable]
	[XmlRoot("Settings", IsNullable = false)]
	public class Settings
	{
		/// <summary>
		/// Without a wrapper element, each entry becomes a Setting element directly under the
		/// Settings root; a null array writes no Setting element at all.
		/// </summary>
		[XmlElement("Setting")]
		public SettingType[] Setting { get; set; }
	}

	/// <summary>Настройка сессии: имя, значение, тип значения и признак только для чтения.</summary>
	[Serializable]
	public class SettingType
	{
		[XmlAttribute]
		public string Name { get; set; }

		[XmlAttribute]
		public string Value { get; set; }

		[XmlAttribute]
		public string Type { get; set; }

		[XmlAttribute]
		public bool ReadOnly { get; set; }

		/// <summary>
		/// XmlSerializer writes ReadOnly only while this flag is true, and sets it on reading when
		/// the attribute is present, so ReadOnly false with the flag false means the attribute is
		/// absent rather than false.
		/// </summary>
		[XmlIgnore]
		public bool ReadOnlySpecified { get; set; }
	}

	/// <summary>Что, кроме настроек, возвращает расширенный вход.</summary>
	[Flags]
	public enum SessionLoginFlags
	{
		None = 0,
		/// <summary>
		/// Each value is its own bit, so they combine: CardLibraries | Installers is 0x05, which
		/// asks for libraries and installers but not card types or dictionaries.
		/// </summary>
		CardLibraries = 0x01,
		CardTypes = 0x02,
		Installers = 0x04,
		Dictionaries = 0x08,
	}

	/// <summary>Ответ расширенного входа.</summary>
	[Serializable]
	[XmlRoot("SessionLoginResponse", IsNullable = false)]
	public class SessionLoginResponse
	{
		/// <summary>
		/// With no XmlArray name, each array sits in a wrapper element named after its property
		/// (here Settings, holding Setting items); a null array leaves its wrapper out.
		/// </summary>
		[XmlArrayItem("Setting", IsNullable = false)]
		public SettingType[] Settings { get; set; }

		[XmlArrayItem("CardLibrary", IsNullable = false)]
		public CardLibraryInfoType[] CardLibraries { get; set; }

		[XmlArrayItem("CardType", IsNullable = false)]
		public CardTypeInfoType[] CardTypes { get; set; }

		[XmlArrayItem("Installer", IsNullable = false)]
		public InstallerInfoType[] Installers { get; set; }

		/// <summary>
		/// A dictionary is given only by its card instance id and the id of its card type.
		/// </summary>
		[XmlArrayItem("Dictionary", IsNullable = false)]
		public CardInfoType[] Dictionaries { get; set; }
	}

	/// <summary>Библиотека карточек.</summary>
	[Serializable]
	public class CardLibraryInfoType
	{
		/// <summary>
		/// A Guid attribute with no Specified flag beside it is written on every serialization.
		/// </summary>
		[XmlAttribute]
		public Guid ID { get; set; }

		[XmlAttribute]
		public string Alias { get; set; }

		[XmlAttribute]
		public string Name { get; set; }

		[XmlAttribute]
		public int Version { get; set; }

		/// <summary>
		/// Version, MsiProductCode and MsiPatchCode appear in the XML only while their flags are
		/// true; the name strings are simply left out while null.
		/// </summary>
		[XmlIgnore]
		public bool VersionSpecified { get; set; }

		[XmlAttribute]
		public string MsiPackageName { get; set; }

		[XmlAttribute]
		public Guid MsiProductCode { get; set; }

		[XmlIgnore]
		public bool MsiProductCodeSpecified { get; set; }

		[XmlAttribute]
		public string MsiPatchName { get; set; }

		[XmlAttribute]
		public Guid MsiPatchCode { get; set; }

		[XmlIgnore]
		public bool MsiPatchCodeSpecified { get; set; }

		[XmlAttribute]
		public string MsiTransformName { get; set; }

		/// <summary>
		/// Without XmlAttribute these strings become child elements, so their text may hold markup,
		/// which the serializer escapes; a null one writes no element.
		/// </summary>
		public string ControlInfo { get; set; }

		public string Definition { get; set; }

		public string Icon { get; set; }
	}

	/// <summary>Тип карточки.</summary>
	[Serializable]
	public class CardTypeInfoType
	{
		[XmlAttribute]
		public Guid CardTypeID { get; set; }

		[XmlAttribute]
		public Guid LibraryID { get; set; }

		[XmlAttribute]
		public string Alias { get; set; }

		[XmlAttribute]
		public string Name { get; set; }

		[XmlAttribute]
		public int Options { get; set; }

		/// <summary>
		/// Options and FetchMode are plain integers, each written only while its flag is true and
		/// left at its default on reading when absent.
		/// </summary>
		[XmlIgnore]
		public bool OptionsSpecified { get; set; }

		[XmlAttribute]
		public int FetchMode { get; set; }

		[XmlIgnore]
		public bool FetchModeSpecified { get; set; }

		public string ControlInfo { get; set; }

		public string XMLSchema { get; set; }

		public string XSDSchema { get; set; }
	}

	/// <summary>Установщик библиотеки карточек.</summary>
	[Serializable]
	public class InstallerInfoType
	{
		[XmlAttribute]
		public Guid ID { get; set; }

		[XmlAttribute]
		public Guid LibraryID { get; set; }

		[XmlAttribute]
		public string MsiPackageName { get; set; }

		[XmlAttribute]
		public Guid MsiProductCode { get; set; }

		[XmlIgnore]
		public bool MsiProductCodeSpecified { get; set; }

		[XmlAttribute]
		public string MsiPatchName { get; set; }

		[XmlAttribute]
		public Guid MsiPatchCode { get; set; }

		[XmlIgnore]
		public bool MsiPatchCodeSpecified { get; set; }

		[XmlAttribute]
		public string MsiTransformName { get; set; }

		[XmlAttribute]
		public bool AllUsers { get; set; }

		/// <summary>
		/// AllUsers, Flags and AccessID follow the same rule: with the flag false the attribute is
		/// omitted and the property's value is ignored on writing.
		/// </summary>
		[XmlIgnore]
		public bool AllUsersSpecified { get; set; }

		[XmlAttribute]
		public int Flags { get; set; }

		[XmlIgnore]
		public bool FlagsSpecified { get; set; }

		[XmlAttribute]
		public Guid AccessID { get; set; }

		[XmlIgnore]
		public bool AccessIDSpecified { get; set; }
	}

	/// <summary>Экземпляр карточки и его тип.</summary>
	[Serializable]
	public class CardInfoType
	{
		/// <summary>
		/// Both ids are attributes with no Specified flags, so they are written every time.
		/// </summary>
		[XmlAttribute]
		public Guid InstanceID { get; set; }

		[XmlAttribute]
		public Guid CardTypeID { get; set; }
	}
}
