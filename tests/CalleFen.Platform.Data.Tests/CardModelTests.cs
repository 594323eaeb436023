using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using CalleFen.Platform.Data.Metadata.CardModel;
using Xunit;

namespace CalleFen.Platform.Data.Tests
{
    public class CardModelTests
    {
        [Fact]
        public void CardLibraryLoadsFromXmlAndSavesBack()
        {
            var cards = new TestCards();
            var card = cards.Card;
            Assert.Equal("Tasks", cards.Library.Name);
            Assert.Equal(3, cards.Library.Version);
            Assert.Equal("Task", card.Name);
            Assert.Equal(CardFlags.NonSearchable | CardFlags.Copyable, card.CardFlags);
            var mainInfo = card.Sections[0];
            Assert.Equal(SectionType.Struct, mainInfo.SectionType);
            Assert.Equal(SectionType.Table, card.Sections[1].SectionType);
            Assert.Equal(FieldType.Unistring, mainInfo.Fields[0].FieldType);
            Assert.Equal(256, mainInfo.Fields[0].Max);
            Assert.Equal(new[] { "Low", "High" }, mainInfo.Fields[1].EnumValues.Select(v => v.Name));
            Assert.Equal(FieldType.RefId, card.Sections[1].Fields[0].FieldType);

            string libraryXml = TestCards.ToXml(w => cards.Library.Save(w, cards.Resolve));
            string cardXml = TestCards.ToXml(w => card.Save(w, cards.Resolve));
            Assert.Contains("<Definition>Task.xml</Definition><Definition>Folder.xml</Definition>", libraryXml);
            Assert.Contains("Type=\"unistring\"", cardXml);
            Assert.Contains("Type=\"coll\"", cardXml);

            cards.Files["Task.xml"] = System.Text.Encoding.UTF8.GetBytes(cardXml);
            var reloaded = new CardLibrary();
            reloaded.Load(XmlReader.Create(new StringReader(libraryXml)), cards.Resolve);
            Assert.Equal(cardXml, TestCards.ToXml(w => reloaded.Cards[0].Save(w, cards.Resolve)));
        }

        [Fact]
        public void LogEventDataWithoutEntriesKeepsItsName()
        {
            var reloaded = new LogEventData();
            reloaded.Load(XmlReader.Create(new StringReader(TestCards.ToXml(new LogEventData { Name = "Login" }.Save))));
            Assert.Equal("Login", reloaded.Name);
        }

        [Fact]
        public void XsdGeneratorDescribesTheCardDocument()
        {
            XmlDocument xsd = new XsdGenerator().Generate(new TestCards().Card);
            string ns = xsd.DocumentElement.GetAttribute("targetNamespace");
            var schemas = new XmlSchemaSet();
            schemas.Add(XmlSchema.Read(XmlReader.Create(new StringReader(xsd.OuterXml)), null));

            string Validate(string priority)
            {
                var doc = new XmlDocument { Schemas = schemas };
                doc.LoadXml($"<Task xmlns='{ns}'><MainInfo><MainInfoRow Subject='a' Priority='{priority}' DueDate='2020-01-31T10:00:00' /></MainInfo>" +
                    "<Performers><PerformersRow Hours='8' /><PerformersRow Hours='2' /></Performers></Task>");
                string error = null;
                doc.Validate((s, e) => error = e.Message);
                return error;
            }

            Assert.Null(Validate("1"));
            Assert.NotNull(Validate("7"));
        }
    }
}
