using System;
using System.IO;
using System.Xml;

using CalleFen.Platform.ObjectManager.Metadata;

namespace CalleFen.Platform.ObjectManager
{
	public partial class CardData
	{
		/// <summary>Writes the card's XML (see <see cref="SaveXml(Stream, ExportFlags)"/>).</summary>
		public void SaveXml(Stream stream)
		{
			SaveXml(stream, ExportFlags.None);
		}

		/// <summary>
		/// Writes the card's data as the server's card data document, with the values the card has
		/// now: &lt;CardData&gt; holding a &lt;SectionData ID&gt; for each section with its rows
		/// (&lt;Data&gt;&lt;row RowID ParentRowID ParentTreeRowID Field="..."/&gt;), values written
		/// as the server writes them. Unless <see cref="ExportFlags.RawOutput"/> the card element also
		/// carries the card's information (InstanceID, CardTypeID, Description) and each section its
		/// alias. The stream is left open at the end of the document.
		/// </summary>
		public void SaveXml(Stream stream, ExportFlags flags)
		{
			if (stream == null)
				throw new ArgumentNullException("stream");

			bool raw = (flags & ExportFlags.RawOutput) != 0;
			using (XmlWriter writer = XmlWriter.Create(stream, new XmlWriterSettings { CloseOutput = false }))
			{
				writer.WriteStartElement("CardData");
				if (!raw)
				{
					writer.WriteAttributeString("InstanceID", ServerXml.GuidText(Id));
					writer.WriteAttributeString("CardTypeID", ServerXml.GuidText(Type.Id));
					writer.WriteAttributeString("Description", Description);
				}
				foreach (SectionData section in Sections)
				{
					writer.WriteStartElement("SectionData");
					writer.WriteAttributeString("ID", ServerXml.GuidText(section.Id));
					if (!raw)
						writer.WriteAttributeString("Alias", section.Type.Alias);
					writer.WriteStartElement("Data");
					foreach (RowData row in section.GetAllRows())
					{
						writer.WriteStartElement("row");
						writer.WriteAttributeString("RowID", ServerXml.GuidText(row.Id));
						writer.WriteAttributeString("ParentRowID", ServerXml.GuidText(row.ParentRowId));
						writer.WriteAttributeString("ParentTreeRowID", ServerXml.GuidText(row.ParentTreeRowId));
						foreach (Field field in section.Type.Fields)
						{
							string value = FieldTypes.Format(row[field.Alias], field.Type);
							if (value != null)
								writer.WriteAttributeString(field.Alias, value);
						}
						writer.WriteEndElement();
					}
					writer.WriteEndElement();
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}
		}
	}

	/// <summary>How <see cref="CardData.SaveXml(Stream, ExportFlags)"/> writes a card.</summary>
	[Flags]
	public enum ExportFlags
	{
		None = 0,
		/// <summary>The card data document as the server gives it, without the card's information and the sections' aliases.</summary>
		RawOutput = 0x01,
		/// <summary>Leaves out the state of the card's views; this client keeps none, so it changes nothing.</summary>
		IgnoreViewState = 0x02,
	}

	/// <summary>
	/// Names under which callers test a card type's flags (<see cref="CardType.Flags"/>): a
	/// singleton type has one card, whose id is the type's, as a dictionary has.
	/// </summary>
	public static class CardTypeFlag
	{
		public const CardTypeFlags IsSingleton = CardTypeFlags.Dictionary;
	}
}
