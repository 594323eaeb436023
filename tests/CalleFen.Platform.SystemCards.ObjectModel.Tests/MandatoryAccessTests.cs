using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using CalleFen.Platform.Cards.Constants;
using CalleFen.Platform.Data.Metadata.CardModel;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;
using CalleFen.Platform.ObjectModel.Persistence;
using CalleFen.Platform.Security.AccessControl;
using CalleFen.Platform.SystemCards.ObjectModel.Mapping;
using CalleFen.Platform.SystemCards.ObjectModel.Services;
using Xunit;

namespace CalleFen.Platform.SystemCards.ObjectModel.Tests
{
	// The mandatory access card on part 005's XML store. SystemCardsMapperFactory and
	// SystemCardsServiceFactory name types that wait for the ObjectManager part, so these two
	// factories register the mandatory access lines of theirs; they give way to the real ones then.
	public class MandatoryAccessMappers : ObjectMapperFactory
	{
		public MandatoryAccessMappers(ObjectContext context) : base(context)
		{
			RegisterObjectMapper(typeof(MandatoryAccess), typeof(MandatoryAccessMapper));
			RegisterObjectMapper(typeof(MandatoryAccessAccessLevel), typeof(MandatoryAccessAccessLevelMapper));
			RegisterObjectMapper(typeof(MandatoryAccessEmployeeAccess), typeof(MandatoryAccessEmployeeAccessMapper));
		}
	}

	public class MandatoryAccessServices : ServiceFactory
	{
		protected override object GetService(Type serviceType)
		{
			return serviceType == typeof(IMandatoryAccessService) ? new MandatoryAccessService() : null;
		}
	}

	public sealed class MandatoryAccessTests : IDisposable
	{
		private static readonly Guid LevelRow = Guid.NewGuid(), AnnRow = Guid.NewGuid();
		private readonly string dir = Path.Combine(Path.GetTempPath(), "sc-" + Guid.NewGuid().ToString("N"));
		private ObjectContext context;

		public MandatoryAccessTests()
		{
			Directory.CreateDirectory(dir);
			WriteStore();
			context = Open();
		}

		public void Dispose()
		{
			context.Dispose();
			Directory.Delete(dir, true);
		}

		[Fact]
		public void LevelsAndEmployeeAccessAreReadChangedAndSaved()
		{
			var access = context.GetObject<MandatoryAccess>(MandatoryAccessCard.ID);
			var level = access.AccessLevels.Single();
			var ann = access.EmployeesAccess.Single();
			Assert.Equal(new object[] { (int)MandatoryAccessLevel.Medium, "Secret", true, false }, new object[] { level.Level, level.Name, level.NoReadUp, level.NoWriteUp });
			Assert.Equal(MandatoryAccessLevel.Medium, ann.AccessLevel);

			level.Level = (int)MandatoryAccessLevel.High;
			level.NoWriteUp = true;
			ann.AccessLevel = MandatoryAccessLevel.High;
			context.SaveObject(access);

			access = Reopen();
			level = access.AccessLevels.Single();
			Assert.Equal(new object[] { (int)MandatoryAccessLevel.High, "Secret", true, true }, new object[] { level.Level, level.Name, level.NoReadUp, level.NoWriteUp });
			Assert.Equal(MandatoryAccessLevel.High, access.EmployeesAccess.Single().AccessLevel);
		}

		[Fact]
		public void AddsEmployeeAccessThroughTheService()
		{
			var added = context.GetService<IMandatoryAccessService>().AddNewEmployeeAccess(@"CORP\bob");
			added.AccessLevel = MandatoryAccessLevel.Low;
			context.SaveObject(context.GetObject<MandatoryAccess>(MandatoryAccessCard.ID));

			Assert.Equal(new[] { @"CORP\ann:Medium", @"CORP\bob:Low" }, Reopen().EmployeesAccess.Select(e => e.AccountName + ":" + e.AccessLevel).OrderBy(s => s));
		}

		private MandatoryAccess Reopen()
		{
			context.Dispose();
			context = Open();
			return context.GetObject<MandatoryAccess>(MandatoryAccessCard.ID);
		}

		private ObjectContext Open()
		{
			var result = StaticObjectContext.Create();
			result.AddService(XmlObjectFactory.CreateMetadataProvider(Path.Combine(dir, "Library.xml")));
			result.AddService(XmlObjectFactory.CreatePersistentStore(dir));
			result.GetService<IObjectMapperFactoryRegistry>().RegisterFactory(typeof(MandatoryAccessMappers));
			result.GetService<IServiceFactoryRegistry>().RegisterFactory(typeof(MandatoryAccessServices));
			return result;
		}

		// The card as the mappers name it, with one level and one employee.
		private void WriteStore()
		{
			var card = new Card { Id = MandatoryAccessCard.ID, Name = "MandatoryAccess", DisplayName = Text("Mandatory access") };
			card.Sections.Add(Section(MandatoryAccessCard.AccessLevels.ID, "AccessLevels", ("Level", FieldType.Int), ("Name", FieldType.String),
				("Comments", FieldType.String), ("NoReadUp", FieldType.Bool), ("NoWriteUp", FieldType.Bool), ("NoExecuteUp", FieldType.Bool)));
			card.Sections.Add(Section(MandatoryAccessCard.EmployeesAccess.ID, "EmployeesAccess", ("AccountName", FieldType.String), ("AccessLevel", FieldType.Int)));
			var library = new CardLibrary { Id = Guid.NewGuid(), Name = "System", DisplayName = Text("System") };
			library.Cards.Add(card);

			using (var writer = XmlWriter.Create(Path.Combine(dir, "Library.xml")))
				library.Save(writer);
			using (var writer = XmlWriter.Create(Path.Combine(dir, card.Name + ".xml")))
				card.Save(writer);
			File.WriteAllText(Path.Combine(dir, MandatoryAccessCard.ID + ".xml"),
				$"<?xml version=\"1.0\" encoding=\"utf-8\"?><CardData><MandatoryAccess CardTypeID=\"{MandatoryAccessCard.ID}\">" +
				$"<AccessLevels><AccessLevelsRow RowID=\"{LevelRow}\" Level=\"{(int)MandatoryAccessLevel.Medium}\" Name=\"Secret\" Comments=\"\" NoReadUp=\"1\" NoWriteUp=\"0\" NoExecuteUp=\"0\" /></AccessLevels>" +
				$"<EmployeesAccess><EmployeesAccessRow RowID=\"{AnnRow}\" AccountName=\"CORP\\ann\" AccessLevel=\"{(int)MandatoryAccessLevel.Medium}\" /></EmployeesAccess>" +
				"</MandatoryAccess></CardData>");
		}

		private static CardSection Section(Guid id, string name, params (string Name, FieldType Type)[] fields)
		{
			var section = new CardSection { Id = id, Name = name, DisplayName = Text(name), SectionType = SectionType.Table };
			foreach (var field in fields)
				section.Fields.Add(new SectionField { Id = Guid.NewGuid(), Name = field.Name, FieldType = field.Type, DisplayName = Text(field.Name) });
			return section;
		}

		private static LocalizedString Text(string text)
		{
			var result = new LocalizedString();
			result.AddLocalization(CultureInfo.CurrentUICulture, text);
			return result;
		}
	}
}
