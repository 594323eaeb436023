// XML request and response types of the storage server's group, file, folder, view, card and extension
// methods, in the xsd.exe style of CalleFen.Platform.Xml.Schemas: an optional value has a "Specified" flag
// beside it.
namespace CalleFen.Platform.Xml.Schemas
{
	using System;
	using System.Xml.Serialization;

	/// <summary>Список объектов групповой операции.</summary>
	[Serializable]
	[XmlRoot("GroupOperation", IsNullable = false)]
	public class GroupOperation
	{
		/// <summary>
		/// Serialized as Item elements placed directly under GroupOperation, with no wrapper
		/// element; a null array writes none.
		/// </summary>
		[XmlElement("Item")]
		public GroupOperationItem[] Item { get; set; }
	}

	[Serializable]
	public class GroupOperationItem
	{
		/// <summary>
		/// Kept as text, so deserializing does not check that the value is a GUID.
		/// </summary>
		[XmlAttribute]
		public string ID { get; set; }
	}

	/// <summary>Объекты, на которых групповая операция не удалась, с кодами ошибок.</summary>
	[Serializable]
	[XmlRoot("ErrorInfo", IsNullable = false)]
	public class ErrorInfo
	{
		[XmlElement("Item")]
		public ErrorInfoItem[] Item { get; set; }
	}

	[Serializable]
	public class ErrorInfoItem
	{
		[XmlAttribute]
		public string ID { get; set; }

		/// <summary>
		/// Read as an integer, so non-numeric text makes deserialization fail.
		/// </summary>
		[XmlAttribute]
		public int Code { get; set; }
	}

	/// <summary>Сжатие данных файла.</summary>
	public enum CompressionModeType
	{
		/// <summary>
		/// Enum members are written by name, as NoCompression or Compress.
		/// </summary>
		NoCompression,
		Compress,
	}

	/// <summary>Параметры открытия файла.</summary>
	[Serializable]
	[XmlRoot("OpenFileOptions", IsNullable = false)]
	public class OpenFileOptions
	{
		[XmlAttribute]
		public CompressionModeType CompressionMode { get; set; }

		/// <summary>
		/// While this flag is false, CompressionMode is not written. When the attribute is absent
		/// on reading, the flag stays false and the mode stays at NoCompression, the zero value.
		/// </summary>
		[XmlIgnore]
		public bool CompressionModeSpecified { get; set; }
	}

	/// <summary>Изменяемые свойства файла.</summary>
	[Serializable]
	[XmlRoot("FileInfo", IsNullable = false)]
	public class FileInfo
	{
		/// <summary>
		/// Has no Specified flag, so a null Name is simply omitted.
		/// </summary>
		[XmlAttribute]
		public string Name { get; set; }

		[XmlAttribute]
		public int StandardAttribs { get; set; }

		[XmlIgnore]
		public bool StandardAttribsSpecified { get; set; }

		[XmlAttribute]
		public int ExtendedAttribs { get; set; }

		[XmlIgnore]
		public bool ExtendedAttribsSpecified { get; set; }

		/// <summary>
		/// Written as an xs:dateTime string.
		/// </summary>
		[XmlAttribute]
		public DateTime DataTime { get; set; }

		[XmlIgnore]
		public bool DataTimeSpecified { get; set; }

		/// <summary>
		/// Like Name, has no Specified flag, so null means the attribute is absent.
		/// </summary>
		[XmlAttribute]
		public string OwnerCardID { get; set; }
	}

	/// <summary>Параметры копирования папки.</summary>
	[Serializable]
	[XmlRoot("FolderOptions", IsNullable = false)]
	public class FolderOptions
	{
		[XmlAttribute]
		public string NewFolderName { get; set; }

		/// <summary>
		/// Booleans read as true/false or 1/0, following xs:boolean.
		/// </summary>
		[XmlAttribute]
		public bool IncludeChildFolders { get; set; }

		[XmlIgnore]
		public bool IncludeChildFoldersSpecified { get; set; }
	}

	/// <summary>Параметры получения сведений о папках.</summary>
	[Serializable]
	[XmlRoot("FolderInfoOptions", IsNullable = false)]
	public class FolderInfoOptions
	{
		[XmlAttribute]
		public bool IncludeArchived { get; set; }

		[XmlIgnore]
		public bool IncludeArchivedSpecified { get; set; }

		[XmlAttribute]
		public bool IncludeDeleted { get; set; }

		[XmlIgnore]
		public bool IncludeDeletedSpecified { get; set; }
	}

	/// <summary>Тип курсора чтения представления. KeySet is the same cursor as Keyset.</summary>
	public enum ViewReadRequestCursorType
	{
		/// <summary>
		/// Auto is the zero value, so CursorType reads as Auto when the attribute is absent.
		/// </summary>
		Auto,
		Static,
		Keyset,
		/// <summary>
		/// KeySet takes Keyset's value 2, so FORWARD, which follows it, gets 3.
		/// </summary>
		KeySet = Keyset,
		FORWARD,
	}

	/// <summary>Запрос чтения представления.</summary>
	[Serializable]
	[XmlRoot("ViewReadRequest", IsNullable = false)]
	public class ViewReadRequest
	{
		[XmlAttribute]
		public string ViewID { get; set; }

		/// <summary>
		/// A plain int rather than an enum, so any integer passes deserialization.
		/// </summary>
		[XmlAttribute]
		public int ViewSource { get; set; }

		[XmlAttribute]
		public string SourceID { get; set; }

		[XmlAttribute]
		public ViewReadRequestCursorType CursorType { get; set; }

		[XmlAttribute]
		public int Flags { get; set; }

		[XmlIgnore]
		public bool FlagsSpecified { get; set; }

		[XmlAttribute]
		public int RowLimit { get; set; }

		/// <summary>
		/// Lets a reader tell an absent row limit from an explicit 0, since both leave RowLimit at
		/// 0.
		/// </summary>
		[XmlIgnore]
		public bool RowLimitSpecified { get; set; }

		[XmlAttribute]
		public int PageSize { get; set; }

		[XmlIgnore]
		public bool PageSizeSpecified { get; set; }

		[XmlAttribute]
		public int CurrentPage { get; set; }

		[XmlIgnore]
		public bool CurrentPageSpecified { get; set; }

		/// <summary>
		/// Having no attribute, it is serialized as a child element named SelectionItems.
		/// </summary>
		public ViewReadRequestSelectionItems SelectionItems { get; set; }
	}

	/// <summary>Выбранные строки курсора представления.</summary>
	[Serializable]
	public class ViewReadRequestSelectionItems
	{
		[XmlAttribute]
		public string CursorID { get; set; }

		/// <summary>
		/// SelectionItem elements sit inside SelectionItems, alongside its CursorID attribute.
		/// </summary>
		[XmlElement("SelectionItem")]
		public ViewReadRequestSelectionItemsSelectionItem[] SelectionItem { get; set; }
	}

	[Serializable]
	public class ViewReadRequestSelectionItemsSelectionItem
	{
		/// <summary>
		/// An integer, unlike the string IDs elsewhere in these types.
		/// </summary>
		[XmlAttribute]
		public int ID { get; set; }
	}

	/// <summary>Разделы и строки, метки времени которых запрашиваются.</summary>
	[Serializable]
	[XmlRoot("TimestampRequest", IsNullable = false)]
	public class TimestampRequest
	{
		/// <summary>
		/// The nesting runs from Section to SubSection (by parent row) to TreeSubSection (by parent
		/// tree row).
		/// </summary>
		[XmlElement("Section")]
		public TimestampRequestSection[] Section { get; set; }
	}

	[Serializable]
	public class TimestampRequestSection
	{
		[XmlAttribute]
		public string ID { get; set; }

		[XmlElement("SubSection")]
		public TimestampRequestSectionSubSection[] SubSection { get; set; }
	}

	[Serializable]
	public class TimestampRequestSectionSubSection
	{
		/// <summary>
		/// Held as text, so it is not checked as a GUID when read.
		/// </summary>
		[XmlAttribute]
		public string ParentRowID { get; set; }

		[XmlElement("TreeSubSection")]
		public TimestampRequestSectionSubSectionTreeSubSection[] TreeSubSection { get; set; }
	}

	[Serializable]
	public class TimestampRequestSectionSubSectionTreeSubSection
	{
		[XmlAttribute]
		public string ParentTreeRowID { get; set; }
	}

	/// <summary>Вызов метода расширения: расширение, метод и параметры по порядку.</summary>
	[Serializable]
	[XmlRoot("MethodCall", IsNullable = false)]
	public class MethodCall
	{
		[XmlAttribute]
		public string ObjectName { get; set; }

		[XmlAttribute]
		public string MethodName { get; set; }

		/// <summary>
		/// The array keeps the Parameter elements in document order.
		/// </summary>
		[XmlElement("Parameter")]
		public MethodCallParameter[] Parameter { get; set; }
	}

	/// <summary>Параметр вызова метода расширения; значение записано текстом.</summary>
	[Serializable]
	[XmlRoot("Parameter", IsNullable = false)]
	public class MethodCallParameter
	{
		[XmlAttribute]
		public string Name { get; set; }

		[XmlAttribute]
		public MethodCallParameterType Type { get; set; }

		/// <summary>
		/// The value is the element's text content, not an attribute.
		/// </summary>
		[XmlText]
		public string Value { get; set; }
	}
}
