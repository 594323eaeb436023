using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

using CalleFen.Platform.ObjectManager.Metadata;

namespace CalleFen.Platform.ObjectManager
{
	/// <summary>
	/// What <see cref="CardData.SaveXml(Stream, ExportFlags)"/> writes beside the card's sections.
	/// Names that stand for the same part have the same value.
	/// </summary>
	[Flags]
	public enum ExportFlags
	{
		None = 0,
		/// <summary>The card's information and its sections (always written).</summary>
		Card = 0x01,
		Cards = Card,
		CardData = Card,
		Properties = Card,
		CardSections = Card,
		IncludeSections = Card,
		StaticRows = Card,
		/// <summary>The sections of the card type only (the card holds no others: nothing to leave out).</summary>
		SkipOtherSections = 0x02,
		/// <summary>A field without a value is left out (else it is written empty).</summary>
		SkipNullFields = 0x04,
		/// <summary>A field whose value is empty text is left out.</summary>
		SkipEmptyValues = 0x08,
		/// <summary>A &lt;File&gt; element with the name and size of each file a field names.</summary>
		IncludeFilesInfo = 0x10,
		Files = IncludeFilesInfo,
		/// <summary>The file elements also hold the file's content (Base64).</summary>
		IncludeFilesBody = 0x20,
		Content = IncludeFilesBody,
		/// <summary>The values as the server stores them (the client writes no other form).</summary>
		RawOutput = 0x40,
		/// <summary>No view state of a card form is written (the client keeps none).</summary>
		IgnoreViewState = 0x80,
	}

	public partial class CardData
	{
		public void SaveXml(Stream stream)
		{
			SaveXml(stream, ExportFlags.Card);
		}

		/// <summary>
		/// Writes the card as UTF-16 XML in the form of the server's card data: &lt;CardData&gt; with the
		/// card's information, a &lt;SectionData ID Alias&gt; of &lt;Data&gt;&lt;row .../&gt;&lt;/Data&gt; for each section.
		/// </summary>
		public void SaveXml(Stream stream, ExportFlags flags)
		{
			if (stream == null)
				throw new ArgumentNullException("stream");

			using (XmlWriter writer = XmlWriter.Create(stream, new XmlWriterSettings { Encoding = Encoding.Unicode, CloseOutput = false }))
			{
				writer.WriteStartElement("CardData");
				foreach (XmlAttribute attribute in Info.Attributes)
					writer.WriteAttributeString(attribute.Name, attribute.Value);
				foreach (SectionData section in Sections)
				{
					writer.WriteStartElement("SectionData");
					writer.WriteAttributeString("ID", ServerXml.GuidText(section.Id));
					writer.WriteAttributeString("Alias", section.Type.Alias);
					writer.WriteStartElement("Data");
					foreach (RowData row in section.GetAllRows())
						WriteRow(writer, row, flags);
					writer.WriteEndElement();
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}
		}

		private void WriteRow(XmlWriter writer, RowData row, ExportFlags flags)
		{
			writer.WriteStartElement("row");
			writer.WriteAttributeString("RowID", ServerXml.GuidText(row.Id));
			if (row.ParentRowId != Guid.Empty)
				writer.WriteAttributeString("ParentRowID", ServerXml.GuidText(row.ParentRowId));
			if (row.ParentTreeRowId != Guid.Empty)
				writer.WriteAttributeString("ParentTreeRowID", ServerXml.GuidText(row.ParentTreeRowId));

			foreach (Field field in row.Section.Type.Fields)
			{
				string text = FieldTypes.Format(row[field.Alias], field.Type);
				if ((text == null && (flags & ExportFlags.SkipNullFields) != 0) || (text == String.Empty && (flags & ExportFlags.SkipEmptyValues) != 0))
					continue;
				writer.WriteAttributeString(field.Alias, text ?? String.Empty);
			}

			if ((flags & (ExportFlags.IncludeFilesInfo | ExportFlags.IncludeFilesBody)) != 0)
			{
				foreach (Field field in row.Section.Type.Fields.Where(f => f.Type == FieldType.FileId))
				{
					Guid? fileId = row.GetGuid(field.Alias);
					if (fileId == null || fileId == Guid.Empty)
						continue;
					FileData file = Session.FileManager.GetFile(fileId.Value);
					writer.WriteStartElement("File");
					writer.WriteAttributeString("Field", field.Alias);
					writer.WriteAttributeString("ID", ServerXml.GuidText(file.Id));
					writer.WriteAttributeString("Name", file.Name);
					writer.WriteAttributeString("Size", file.LongSize.ToString(System.Globalization.CultureInfo.InvariantCulture));
					if ((flags & ExportFlags.IncludeFilesBody) != 0)
					{
						using (MemoryStream content = (MemoryStream)file.OpenReadStream())
							writer.WriteBase64(content.ToArray(), 0, (int)content.Length);
					}
					writer.WriteEndElement();
				}
			}
			writer.WriteEndElement();
		}
	}
}
