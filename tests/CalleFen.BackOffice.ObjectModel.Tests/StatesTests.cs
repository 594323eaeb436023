using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.BackOffice.ObjectModel.Mapping;
using CalleFen.Platform.Data.Metadata;
using CalleFen.Platform.Data.Metadata.CardModel;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;
using CalleFen.Platform.ObjectModel.Persistence;
using Xunit;

namespace CalleFen.BackOffice.ObjectModel.Tests
{
	// BackOfficeMapperFactory waits for parts 005, 009 and 014 (NOTES-p006.md), so this factory
	// registers the two first-commit mappers that a state and its names load through.
	public class StatesMapperFactory : ObjectMapperFactory
	{
		public StatesMapperFactory(ObjectContext context) : base(context)
		{
			RegisterObjectMapper(typeof(StatesState), typeof(StatesStateMapper));
			RegisterObjectMapper(typeof(StatesStateName), typeof(StatesStateNameMapper));
		}
	}

	public sealed class StatesTests : IDisposable
	{
		private static readonly Guid Approved = Guid.NewGuid(), Draft = Guid.NewGuid();
		private readonly string dir = Path.Combine(Path.GetTempPath(), "bo-" + Guid.NewGuid().ToString("N"));

		public StatesTests()
		{
			Directory.CreateDirectory(dir);
			var states = Section(RefStates.States.ID, RefStates.States.Alias,
				Field(RefStates.States.DefaultName, FieldType.String), Field(RefStates.States.Dynamic, FieldType.Bool),
				Field(RefStates.States.BuiltInState, FieldType.UniqueId));
			states.Sections.Add(Section(RefStates.StateNames.ID, RefStates.StateNames.Alias,
				Field(RefStates.StateNames.LocaleID, FieldType.Int), Field(RefStates.StateNames.Name, FieldType.String)));
			var card = new Card { Id = RefStates.ID, Name = RefStates.Alias, DisplayName = Text(RefStates.Alias) };
			card.Sections.Add(states);
			var library = new CardLibrary { Id = Guid.NewGuid(), Name = "BackOffice", DisplayName = Text("BackOffice") };
			library.Cards.Add(card);
			using (var writer = XmlWriter.Create(Path.Combine(dir, "Library.xml")))
				library.Save(writer);
			using (var writer = XmlWriter.Create(Path.Combine(dir, card.Name + ".xml")))
				card.Save(writer);

			File.WriteAllText(Path.Combine(dir, RefStates.ID + ".xml"),
				$"<?xml version=\"1.0\" encoding=\"utf-8\"?><CardData><RefStates CardTypeID=\"{RefStates.ID}\"><States>" +
				$"<StatesRow RowID=\"{Approved}\" DefaultName=\"Approved\" Dynamic=\"false\" BuiltInState=\"\"><StateNames>" +
				$"<StateNamesRow RowID=\"{Guid.NewGuid()}\" LocaleID=\"1049\" Name=\"Утверждено\" />" +
				$"<StateNamesRow RowID=\"{Guid.NewGuid()}\" LocaleID=\"1033\" Name=\"Approved (en)\" /></StateNames></StatesRow>" +
				$"<StatesRow RowID=\"{Draft}\" DefaultName=\"Draft\" Dynamic=\"true\" BuiltInState=\"\" />" +
				"</States></RefStates></CardData>", System.Text.Encoding.UTF8);
		}

		public void Dispose()
		{
			Directory.Delete(dir, true);
		}

		[Fact]
		public void StateLoadsWithItsNameForEachLocale()
		{
			var culture = Thread.CurrentThread.CurrentUICulture;
			using (var context = StaticObjectContext.Create())
			{
				context.AddService(XmlObjectFactory.CreateMetadataProvider(Path.Combine(dir, "Library.xml")));
				context.AddService(XmlObjectFactory.CreatePersistentStore(dir));
				context.GetService<IObjectMapperFactoryRegistry>().RegisterFactory(typeof(StatesMapperFactory));
				try
				{
					var approved = context.GetObject<StatesState>(Approved);
					var draft = context.GetObject<StatesState>(Draft);

					Assert.Equal(new[] { "1049:Утверждено", "1033:Approved (en)" }, approved.StateNames.Select(n => n.LocaleID + ":" + n.Name).ToArray());
					Assert.False(approved.Dynamic);
					Assert.True(draft.Dynamic);

					Thread.CurrentThread.CurrentUICulture = new CultureInfo("ru-RU");
					Assert.Equal("Утверждено", approved.ToString());
					Assert.Equal("Draft", draft.LocalizedName);
				}
				finally
				{
					Thread.CurrentThread.CurrentUICulture = culture;
				}
			}
		}

		private static CardSection Section(Guid id, string name, params SectionField[] fields)
		{
			var section = new CardSection { Id = id, Name = name, DisplayName = Text(name), SectionType = SectionType.Table };
			foreach (var field in fields)
				section.Fields.Add(field);
			return section;
		}

		private static SectionField Field(string name, FieldType type)
		{
			return new SectionField { Id = Guid.NewGuid(), Name = name, FieldType = type, DisplayName = Text(name) };
		}

		private static LocalizedString Text(string text)
		{
			var result = new LocalizedString();
			result.AddLocalization(CultureInfo.InvariantCulture, text);
			return result;
		}
	}
}
