/*
 * Builds an in-memory card library for the tests and serves it as an IMetadataProvider. The
 * constructor stores the card definition files as UTF-8 bytes in Files, then loads LibraryXml,
 * whose Definition names Resolve turns into streams over those bytes, so Files must be filled
 * before Load. The lookups search the loaded cards linearly, and ToXml is a shared helper that
 * captures what a save action writes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using CalleFen.Platform.Data.Metadata;
using CalleFen.Platform.Data.Metadata.CardModel;

namespace CalleFen.Platform.Data.Tests
{
    /// <summary>
    /// A small card library made by the tests: library "Tasks" with card "Task", whose struct
    /// section "MainInfo" has a subject, an enum priority and a due date, and whose table section
    /// "Performers" has an employee reference.
    /// </summary>
    internal sealed class TestCards : IMetadataProvider
    {
        /// <summary>
        /// These IDs match the ID attributes in CardXml, so tests can name the card and its two
        /// sections without parsing it.
        /// </summary>
        public static readonly Guid CardId = new Guid("22222222-0000-0000-0000-000000000001");
        public static readonly Guid MainInfoId = new Guid("33333333-0000-0000-0000-000000000001");
        public static readonly Guid PerformersId = new Guid("33333333-0000-0000-0000-000000000002");

        /// <summary>
        /// The Definition names here are the keys the constructor puts in Files; a name missing
        /// from Files resolves to null.
        /// </summary>
        public const string LibraryXml =
            "<CardLibrary ID='{11111111-0000-0000-0000-000000000001}' Alias='Tasks' Version='3'>" +
            "<Name><LocalizedString Language='en'>Tasks</LocalizedString></Name>" +
            "<Definitions><Definition>Task.xml</Definition><Definition>Folder.xml</Definition></Definitions>" +
            "</CardLibrary>";

        public const string CardXml =
            "<CardDefinition ID='{22222222-0000-0000-0000-000000000001}' Alias='Task' Version='1' NonSearchable='true' Copyable='true'>" +
            "<Name><LocalizedString Language='en'>Task</LocalizedString></Name>" +
            "<Sections>" +
            "<Section ID='{33333333-0000-0000-0000-000000000001}' Alias='MainInfo' Type='struct'>" +
            "<Name><LocalizedString Language='en'>Main info</LocalizedString></Name>" +
            "<Field ID='{44444444-0000-0000-0000-000000000001}' Alias='Subject' Type='unistring' Max='256' NotNull='true' />" +
            "<Field ID='{44444444-0000-0000-0000-000000000002}' Alias='Priority' Type='enum'>" +
            "<Enum Alias='Low' Value='0'><Name><LocalizedString Language='en'>Low</LocalizedString></Name></Enum>" +
            "<Enum Alias='High' Value='1'><Name><LocalizedString Language='en'>High</LocalizedString></Name></Enum>" +
            "</Field>" +
            "<Field ID='{44444444-0000-0000-0000-000000000003}' Alias='DueDate' Type='datetime' />" +
            "</Section>" +
            "<Section ID='{33333333-0000-0000-0000-000000000002}' Alias='Performers' Type='coll'>" +
            "<Field ID='{44444444-0000-0000-0000-000000000004}' Alias='Employee' Type='refid' RefSection='{33333333-0000-0000-0000-000000000001}' />" +
            "<Field ID='{44444444-0000-0000-0000-000000000005}' Alias='Hours' Type='int' />" +
            "</Section>" +
            "</Sections>" +
            "</CardDefinition>";

        /// <summary>The system folder card's shortcuts section, which every view reads.</summary>
        public const string FolderXml =
            "<CardDefinition ID='{22222222-0000-0000-0000-000000000002}' Alias='Folder' AlwaysRead='true'><Sections>" +
            "<Section ID='{EB1D77DD-45BD-4A5E-82A7-A0E3B1EB1D74}' Alias='Shortcuts' Type='coll'>" +
            "<Field ID='{44444444-0000-0000-0000-000000000011}' Alias='Deleted' Type='bool' />" +
            "<Field ID='{44444444-0000-0000-0000-000000000012}' Alias='HardLink' Type='bool' />" +
            "</Section></Sections></CardDefinition>";

        /// <summary>
        /// Keyed by the file names the library lists; only the constructor reads these bytes into
        /// Library.
        /// </summary>
        public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
        public readonly CardLibrary Library = new CardLibrary();

        /// <summary>
        /// A test can pass other card XML to load a changed Task definition, while Folder.xml is
        /// always FolderXml.
        /// </summary>
        public TestCards(string cardXml = CardXml)
        {
            Files["Task.xml"] = Encoding.UTF8.GetBytes(cardXml);
            Files["Folder.xml"] = Encoding.UTF8.GetBytes(FolderXml);
            using (var reader = XmlReader.Create(new StringReader(LibraryXml)))
                Library.Load(reader, Resolve);
        }

        /// <summary>Reads the library's files from memory; the test cards have no files to write.</summary>
        public Stream Resolve(string fileName, FileAccess access) =>
            Files.TryGetValue(fileName, out var bytes) ? new MemoryStream(bytes) : null;

        public Card Card => Library.Cards[0];

        /// <summary>
        /// Each call wraps the one library in a new read-only collection.
        /// </summary>
        public ReadOnlyCollection<CardLibrary> Libraries => new ReadOnlyCollection<CardLibrary>(new[] { Library });

        /// <summary>
        /// ToList copies the card list, so the result does not follow later changes to
        /// Library.Cards.
        /// </summary>
        public ReadOnlyCollection<Card> Cards => new ReadOnlyCollection<Card>(Library.Cards.ToList());

        /// <summary>
        /// Only this library's id matches; any other id yields null.
        /// </summary>
        public CardLibrary GetLibrary(Guid libraryId) => Library.Id == libraryId ? Library : null;

        /// <summary>
        /// The lookups walk every card, then its sections and fields, in order and return the first
        /// id match, or null when none matches.
        /// </summary>
        public Card GetCard(Guid cardTypeId) => Library.Cards.FirstOrDefault(c => c.Id == cardTypeId);

        public CardSection GetSection(Guid sectionId) => Library.Cards.SelectMany(c => c.Sections).FirstOrDefault(s => s.Id == sectionId);

        public SectionField GetField(Guid fieldId) => Library.Cards.SelectMany(c => c.Sections).SelectMany(s => s.Fields).FirstOrDefault(f => f.Id == fieldId);

        /// <summary>
        /// Runs the save action against a writer over a StringBuilder; the writer is disposed
        /// before the text is read so its buffered output is flushed, and the XML declaration is
        /// left out so saved text can be compared or loaded again.
        /// </summary>
        public static string ToXml(Action<XmlWriter> save)
        {
            var text = new StringBuilder();
            using (var writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
                save(writer);
            return text.ToString();
        }
    }
}
