/*
 * Runs system-card objects and services against a logged server session. Each test reads a card
 * through typed objects or a service, changes and saves it, then checks the text of the procedure
 * calls the session logged. Values kept in files (view definitions, query and layout texts,
 * component libraries) only work after HoldFile has written the answers for the file procedures,
 * so a HoldFile call comes before each read or write of file content. xUnit makes a new instance
 * per test, so each test gets its own context, session and deploy folder, which Dispose releases.
 */
using System;
using System.ComponentModel.Design;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Text;
using CalleFen.Platform.Cards.Constants;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectManager.Metadata;
using CalleFen.Platform.ObjectManager.SearchModel;
using CalleFen.Platform.ObjectManager.SystemCards;
using CalleFen.Platform.ObjectManager.Tests;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;
using CalleFen.Platform.ObjectModel.Persistence;
using CalleFen.Platform.Security.AccessControl;
using CalleFen.Platform.SystemCards.ObjectModel.Mapping;
using CalleFen.Platform.SystemCards.ObjectModel.Services;
using Xunit;

namespace CalleFen.Platform.SystemCards.ObjectModel.Tests
{
	/// <summary>
	/// Part 009's jobs on an object context over a session of the storage server, right behind the
	/// licence check, against the SQL Server stand-in's database SystemCardsDB (SystemDB's folders,
	/// saved views and navigator cards, and the saved searches, mandatory access, folder types and
	/// components cards). The context is made as a caller makes it: the session as a service of its
	/// parent provider, the server's metadata and store, the two factories of part 009.
	/// </summary>
	public sealed class ServerJobTests : IDisposable
	{
		private static readonly Guid Contracts = new Guid("E0F1A2B3-0000-4000-8000-000000000011");
		private static readonly Guid ContractsByDate = new Guid("E0F1A2B3-0000-4000-8000-000000000021");

		/// <summary>
		/// Session over SystemCardsDB; its Calls(name) gives the logged texts for one procedure,
		/// which is what every save test asserts on.
		/// </summary>
		private readonly ServerSession server = new ServerSession("SystemCardsDB");
		private readonly ObjectContext context;
		/// <summary>
		/// A unique folder per test, so deployed components never collide; Dispose deletes it only
		/// if a deploy created it.
		/// </summary>
		private readonly string deployPath = Path.Combine(Path.GetTempPath(), "deploy-" + Guid.NewGuid().ToString("N"));

		public ServerJobTests()
		{
			// The session is offered under UserSession by a plain provider, so the context finds
			// it the way a caller's context does.
			ServiceContainer services = new ServiceContainer();
			services.AddService(typeof(UserSession), server.Session);
			context = StaticObjectContext.Create(services);
			// Metadata and store are built on the same session, so objects read and saved through
			// the context reach the session whose calls the tests inspect.
			context.AddService(CalleFenObjectFactory.CreateMetadataProvider(server.Session));
			context.AddService(CalleFenObjectFactory.CreatePersistentStore(server.Session));
			// Registered by type; the tests' GetObject calls for system cards and GetService calls
			// for their services rely on these two factories.
			context.GetService<IObjectMapperFactoryRegistry>().RegisterFactory(typeof(SystemCardsMapperFactory));
			context.GetService<IServiceFactoryRegistry>().RegisterFactory(typeof(SystemCardsServiceFactory));
		}

		public void Dispose()
		{
			// The context goes first, before the session it works over; the deploy folder is
			// removed recursively because deploying makes group and version subfolders.
			context.Dispose();
			server.Dispose();
			if (Directory.Exists(deployPath))
				Directory.Delete(deployPath, true);
		}

		private static Guid Id(int number)
		{
			// The number fills the last twelve hex digits, zero-padded: Id(0x21) ends in
			// 000000000021 and Id(0xF) in 00000000000F.
			return new Guid("C0F1A2B3-0000-4000-8000-" + number.ToString("X12"));
		}

		private static string Hex(byte[] bytes)
		{
			// BitConverter gives "3C-00-2F"; removing the dashes and adding the prefix gives
			// "0x3C002F", the form matched against @Data in logged calls.
			return "0x" + BitConverter.ToString(bytes).Replace("-", "");
		}

		private static string Section(Guid id)
		{
			// Braced, upper-cased id text; appended to dvsp_row_set_data_ and dvtable_ it names
			// the procedure or table of one section.
			return id.ToString("B").ToUpperInvariant();
		}

		[Fact]
		public void FolderIsReadAndChanged()
		{
			// Single throws if the data holds more than one root or child folder, so the test
			// fails on the data, not on a later assert.
			FoldersFolder root = context.GetObject<Folders>(FoldersCard.ID).FoldersList.Single();
			FoldersFolder folder = root.Folders.Single();

			Assert.Equal(new object[] { "Folders", "Contracts", FolderType.Regular, FoldersFolderFlags.NoAutoRefresh, @"TEST\clerk", root },
				new object[] { root.Name, folder.Name, folder.FolderType, folder.FolderFlags, folder.CreatedBy, folder.Parent });
			Assert.Equal("Contracts by date", folder.DefaultView.Name);

			folder.Name = "Agreements";
			folder.FolderFlags = FoldersFolderFlags.None;
			// Saving only the folder must make exactly one row update on the folders section, with
			// the new name and FoldersFolderFlags.None written as 0.
			context.SaveObject(folder);

			// Assert.Single both checks that exactly one call was logged and returns its text for
			// the Contains checks.
			string call = Assert.Single(server.Calls("dvsp_row_set_data_" + Section(FoldersCard.Folders.ID)));
			Assert.Contains("@RowID=" + Contracts, call);
			Assert.Contains("@Name=Agreements", call);
			Assert.Contains("@Flags=0", call);
		}

		[Fact]
		public void SavedViewIsReadAndItsDefinitionMovedToAFile()
		{
			SavedViewsGroup group = context.GetObject<SavedViews>(SavedViewCard.ID).Groups.Single();
			SavedViewsView view = group.Views.Single();
			// An empty ViewFileID means the definition is still inline in the row, yet Text
			// already returns it.
			Assert.Equal(new object[] { "Documents", "Contracts by date", false, Guid.Empty }, new object[] { group.Name, view.Name, view.Hidden, view.ViewFileID });
			Assert.StartsWith("<ViewRequest Version=\"1\"><Columns>", view.Text);

			// An empty content with a write cursor lets the save create the file and write the new
			// definition into it.
			HoldFile(new byte[0], true);
			view.Text = "<ViewRequest Version=\"1\" />";
			context.SaveObject(view);

			// The save gives the view a new file id; reading it back lets the asserts tie file
			// creation, data write and row update to the same file.
			Guid file = view.ViewFileID;
			Assert.Contains("@FileID=" + file + ", @Name=Contracts by date", Assert.Single(server.Calls("dvsys_file_create")));
			// The definition is stored as UTF-16 bytes, hence Encoding.Unicode when building the
			// expected @Data.
			Assert.Contains("@Data=" + Hex(Encoding.Unicode.GetBytes("<ViewRequest Version=\"1\" />")), Assert.Single(server.Calls("dvsys_binary_write_data")));
			string call = Assert.Single(server.Calls("dvsp_row_set_data_" + Section(SavedViewCard.Views.ID)));
			Assert.Contains("@RowID=" + ContractsByDate, call);
			Assert.Contains("@ViewFileID=" + file, call);
			// Text still returns the new definition after it has moved to a file.
			Assert.Equal("<ViewRequest Version=\"1\" />", view.Text);
		}

		[Fact]
		public void SavedSearchGivesItsQueryTextFromItsFileAndItsLayoutTakesANewText()
		{
			SavedSearchesGroup group = context.GetObject<SavedSearches>(SavedSearchCard.ID).Groups.Single();
			SavedSearchesQuery query = group.Queries.Single();
			SavedSearchesQueryLayout layout = query.Layouts.Single();
			// The query points at file Id(0xF) while the layout has no file, so the layout's text
			// comes from its row.
			Assert.Equal(new object[] { "Contracts", "Unsigned contracts", Id(0xF), "Table", Guid.Empty },
				new object[] { group.Name, query.Name, query.QueryFileId, layout.Name, layout.LayoutFileId });

			// A read cursor over this content is what query.Text reads from its file.
			HoldFile(Encoding.Unicode.GetBytes("<SearchQuery />"), false);
			Assert.Equal("<SearchQuery />", query.Text);
			Assert.Equal("<Layout Columns=\"Number;Created\" />", layout.Text);

			// A write cursor is set before saving; saving the query also saves its layout, so one
			// call is expected for each of the two sections.
			HoldFile(new byte[0], true);
			layout.Text = "<Layout Columns=\"Number\" />";
			query.Hidden = true;
			context.SaveObject(query);

			// The created file takes the layout's name, "Table".
			Assert.Contains("@Name=Table", Assert.Single(server.Calls("dvsys_file_create")));
			Assert.Contains("@Data=" + Hex(Encoding.Unicode.GetBytes("<Layout Columns=\"Number\" />")), Assert.Single(server.Calls("dvsys_binary_write_data")));
			Assert.Contains("@LayoutFileID=" + layout.LayoutFileId, Assert.Single(server.Calls("dvsp_row_set_data_" + Section(SavedSearchCard.Layouts.ID))));
			Assert.Contains("@Hidden=1", Assert.Single(server.Calls("dvsp_row_set_data_" + Section(SavedSearchCard.Queries.ID))));
		}

		[Fact]
		public void AccessLevelAndEmployeeAccessAreReadAndChanged()
		{
			MandatoryAccess access = context.GetObject<MandatoryAccess>(MandatoryAccessCard.ID);
			MandatoryAccessAccessLevel level = access.AccessLevels.Single();
			MandatoryAccessEmployeeAccess ann = access.EmployeesAccess.Single();
			// Level is an int on the level row but an enum on the employee row, hence the cast on
			// one side only.
			Assert.Equal(new object[] { (int)MandatoryAccessLevel.Medium, "Secret", true, false, @"CORP\ann", MandatoryAccessLevel.Medium },
				new object[] { level.Level, level.Name, level.NoReadUp, level.NoWriteUp, ann.AccountName, ann.AccessLevel });

			level.Level = (int)MandatoryAccessLevel.High;
			level.NoWriteUp = true;
			ann.AccessLevel = MandatoryAccessLevel.High;
			// Saving the whole card writes both changed rows, each as one call listing its changed
			// fields after @RowID: Id(0x11) for the level, Id(0x12) for ann.
			context.SaveObject(access);

			string changed = Assert.Single(server.Calls("dvsp_row_set_data_" + Section(MandatoryAccessCard.AccessLevels.ID)));
			Assert.Contains("@RowID=" + Id(0x11) + ", @Level=" + (int)MandatoryAccessLevel.High + ", @NoWriteUp=1", changed);
			Assert.Contains("@RowID=" + Id(0x12) + ", @AccessLevel=" + (int)MandatoryAccessLevel.High,
				Assert.Single(server.Calls("dvsp_row_set_data_" + Section(MandatoryAccessCard.EmployeesAccess.ID))));
		}

		[Fact]
		public void EmployeeAccessIsAddedAndSearchedForByAccountName()
		{
			IMandatoryAccessService service = context.GetService<IMandatoryAccessService>();
			// The new row is added to the card, so saving the card object writes it with a single
			// set_data call carrying the account and level.
			MandatoryAccessEmployeeAccess bob = service.AddNewEmployeeAccess(@"CORP\bob");
			bob.AccessLevel = MandatoryAccessLevel.Low;
			context.SaveObject(context.GetObject<MandatoryAccess>(MandatoryAccessCard.ID));

			string created = Assert.Single(server.Calls("dvsp_row_set_data_" + Section(MandatoryAccessCard.EmployeesAccess.ID)));
			Assert.Contains(@"@AccountName=CORP\bob", created);
			Assert.Contains("@AccessLevel=" + (int)MandatoryAccessLevel.Low, created);

			// The stand-in interprets no T-SQL, so the search finds nothing; the log shows what was asked.
			Assert.Null(service.FindEmployeeAccess(@"CORP\ann"));
			// The logged query names the employee-access section's table and AccountName column
			// and passes the account as @p0.
			Assert.Contains(server.Calls("sp_executesql"), c => c.Contains("[dvtable_" + Section(MandatoryAccessCard.EmployeesAccess.ID) + "]") &&
				c.Contains("tSec.[AccountName]") && c.Contains(@"@p0=CORP\ann"));
		}

		[Fact]
		public void ExtendedFolderTypeIsAppliedToAFolder()
		{
			// The result is read from the session's card manager, not from the context, so the
			// asserts check what reached the server side: the type's id, restrictions, flags,
			// timeout, views, templates and card types copied onto the folder.
			context.GetService<IFolderPropertiesService>().ApplyExtTypeToRegularFolder(Id(0x21), Contracts);

			Folder folder = ((FolderCard)server.Session.CardManager.GetDictionary(FoldersCard.ID)).GetFolder(Contracts);
			Assert.Equal(Id(0x21), folder.ExtTypeId);
			Assert.Equal(FolderRestrictions.Views | FolderRestrictions.CardTypes, folder.Restrictions);
			Assert.Equal(FolderFlags.RefreshOnViewIn, folder.Flags);
			Assert.Equal(60, folder.RefreshTimeout);
			Assert.Equal(FolderStyles.None, folder.AllowedStyles);
			Assert.Equal(new Guid("E0F1A2B3-0000-4000-8000-000000000023"), folder.DefaultViewId);
			Assert.Equal("http://localhost/register", folder.Url);
			Assert.Equal(new[] { ContractsByDate, new Guid("E0F1A2B3-0000-4000-8000-000000000023") }, folder.AllowedViews.Select(v => v.ViewId));
			Assert.Equal(new Guid("E0F1A2B3-0000-4000-8000-000000000031"), folder.AllowedTemplates.Single().TemplateId);
			Assert.Equal(Id(0x2A), folder.AllowedCardTypes.Single().CardTypeId);
			Assert.Contains(server.Calls("dvsp_row_set_data_" + Section(FoldersCard.Folders.ID)), c => c.Contains("@ExtTypeID=" + Id(0x21)));
		}

		[Fact]
		public void ViewColumnsAreListedForFilteringAndTwoConditionsMakeTheFilterQuery()
		{
			IViewService service = context.GetService<IViewService>();
			// Columns come back in view order, _CardTypeID, Created, _Description; the first
			// offers distinct values to pick from.
			FilterColumn[] columns = service.GetViewColumnsForFiltering(ContractsByDate).ToArray();

			Assert.Equal(new[] { "_CardTypeID", "Created", "_Description" }, columns.Select(c => c.Alias));
			Assert.Equal(CalleFen.Platform.Cards.Constants.VersionedFileCard.ID, columns[0].DistinctValues.Single().Value);
			Assert.Equal(new[] { "UniqueId", "DateTime", "Unistring" }, columns.Select(c => c.Type.Alias));
			Assert.Equal("dd.MM.yyyy", columns[1].Type.DateFormat);

			DateTime since = new DateTime(2026, 1, 1);
			// The second condition takes its column type's default operation, which for a
			// Unistring column proves to be Contains.
			string xml = service.GetFilterQuery(new FilterConditionCollection
			{
				new FilterCondition { Column = columns[1], Operation = FilterConditionOperation.WellKnownOperations[ConditionOperation.GreaterEqual], Value = since },
				new FilterCondition { Column = columns[2], Operation = columns[2].Type.DefaultOperation, Value = "lease" },
			});

			// The XML is parsed back into a query so its structure can be checked: an And root
			// holding Or groups, with the two conditions in order.
			ConditionGroup root = server.Session.CreateSectionQuery(xml).ConditionGroup;
			Assert.Equal(ConditionGroupOperation.And, root.Operation);
			Assert.All(root.ConditionGroups, g => Assert.Equal(ConditionGroupOperation.Or, g.Operation));
			Assert.Equal(new object[] { "Created", FieldType.DateTime, ConditionOperation.GreaterEqual, since, "_Description", FieldType.Unistring, ConditionOperation.Contains, "lease" },
				root.ConditionGroups.SelectMany(g => g.Conditions).SelectMany(c => new[] { c.FieldName, c.FieldType, c.Operation, c.Value }));
		}

		[Fact]
		public void ComponentLibraryIsAddedFoundDeployedAndResolved()
		{
			// A real library, version 10.0, so the deploy step can load it and find Plugin.Entry.
			byte[] library = MakeLibrary("Plugin", null);
			IComponentsService service = context.GetService<IComponentsService>();
			// A write cursor is needed because AddFile uploads the stream into a new file.
			HoldFile(new byte[0], true);
			ComponentsFileGroup tools = service.AddGroup("Tools", Guid.Empty, "Build tools");
			ComponentsFile added = service.AddFile(tools, new MemoryStream(library), "Plugin.dll", "10.0");
			context.SaveObject(context.GetObject<Components>(ComponentsCard.ID));

			// The database already holds a Plugins group with version 9.0; the new Tools group
			// follows it.
			Assert.Equal(new[] { "Plugins:9.0", "Tools:10.0" },
				context.GetObject<Components>(ComponentsCard.ID).FileGroups.SelectMany(g => g.Files, (g, f) => g.Name + ":" + f.Version));
			// The lookup ignores case: "plugin.dll" finds the file added as "Plugin.dll".
			Assert.Same(added, service.FindFile("plugin.dll"));
			Assert.Contains("@Version=2", Assert.Single(server.Calls("dvsp_row_set_data_" + Section(ComponentsCard.FileGroups.ID))));
			Assert.Contains("@FileName=Plugin.dll", Assert.Single(server.Calls("dvsp_row_set_data_" + Section(ComponentsCard.Files.ID))));

			// Switched to a read cursor over the library's bytes, so deploying reads back what was
			// uploaded.
			HoldFile(library, false);
			ComponentsDeployManager manager = new ComponentsDeployManager(context, deployPath);
			// Resolving by full name deploys the group under deployPath as group/file_version/file
			// and loads the library from there.
			Assembly assembly = manager.ResolveEventHandler(null, new ResolveEventArgs("Plugin, Version=10.0.0.0, Culture=neutral, PublicKeyToken=null"));

			Assert.Equal(Path.Combine(deployPath, "Tools", "Plugin.dll_10.0", "Plugin.dll"), assembly.Location);
			Assert.NotNull(assembly.GetType("Plugin.Entry"));
			Assert.Equal(2, manager.GetDeployedGroupVersion(tools));
		}

		[Fact]
		public void ServerFileAddedByIdIsFoundByItsName()
		{
			IComponentsService service = context.GetService<IComponentsService>();
			// The held file is named "File"; a file added by its server id takes that name, so
			// FindFile("File") returns it.
			HoldFile(new byte[0], false);
			ComponentsFile added = service.AddFile(service.AddGroup("Tools", Guid.Empty, null), Id(0xF1), "1.0");

			Assert.Same(added, service.FindFile("File"));
		}

		[Fact]
		public void SatelliteLibraryIsDeployedInTheFolderOfItsCulture()
		{
			// With culture "ru", deployment puts the library in a subfolder named after that
			// culture.
			byte[] satellite = MakeLibrary("Plugin.resources", "ru");
			IComponentsService service = context.GetService<IComponentsService>();
			HoldFile(new byte[0], true);
			ComponentsFileGroup tools = service.AddGroup("Tools", Guid.Empty, null);
			service.AddFile(tools, new MemoryStream(satellite), "Plugin.resources.dll", "10.0");

			HoldFile(satellite, false);
			string path = new ComponentsDeployManager(context, deployPath).DeployFileGroup(tools);

			// Exactly one library lies under the group's path, in the culture folder inside the
			// file's version folder.
			Assert.Equal(new[] { Path.Combine(path, "Plugin.dll_10.0", "ru", "Plugin.resources.dll") }, Directory.GetFiles(path, "*.dll", SearchOption.AllDirectories));
		}

		/// <summary>A library of that name and culture, version 10.0, with one type, Plugin.Entry.</summary>
		private static byte[] MakeLibrary(string name, string culture)
		{
			// AssemblyBuilderAccess.Save writes to disk, so a throwaway folder holds the file
			// until its bytes are read; finally removes it even if building fails.
			string folder = Path.Combine(Path.GetTempPath(), "lib-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			try
			{
				AssemblyName assembly = new AssemblyName(name) { Version = new Version(10, 0, 0, 0) };
				if (culture != null)
					assembly.CultureInfo = new CultureInfo(culture);
				AssemblyBuilder builder = AppDomain.CurrentDomain.DefineDynamicAssembly(assembly, AssemblyBuilderAccess.Save, folder);
				// The module's file name matches the assembly's, so the saved assembly is a single
				// file.
				builder.DefineDynamicModule(name + ".dll", name + ".dll").DefineType("Plugin.Entry", TypeAttributes.Public).CreateType();
				builder.Save(name + ".dll");
				return File.ReadAllBytes(Path.Combine(folder, name + ".dll"));
			}
			finally
			{
				Directory.Delete(folder, true);
			}
		}

		/// <summary>
		/// The stand-in keeps neither files nor file cursors: the file that the server holds, and the
		/// one cursor open on it (for reading its content, or for writing a new content), are written to
		/// the database's answers before the server is asked for a file.
		/// </summary>
		private static void HoldFile(byte[] content, bool writing)
		{
			// The same binary id appears in the file info and in the cursor info, tying the cursor
			// to the held file.
			string binary = "{C0F1A2B3-0000-4000-8000-0000000000F2}";
			Answer("dvsys_file_exists", "<Output Name='Exists' Value='1' />");
			Answer("dvsys_file_get_info", "<ResultSet><Column Name='BinaryID' Type='guid' /><Column Name='Name' Type='nvarchar' />" +
				"<Column Name='Ext' Type='nvarchar' /><Column Name='Size' Type='bigint' /><Column Name='ArchiveState' Type='tinyint' />" +
				"<Column Name='OfflineState' Type='tinyint' /><Column Name='StorageState' Type='tinyint' /><Column Name='CreationDateTime' Type='datetime' />" +
				"<Column Name='ChangeDateTime' Type='datetime' /><Row BinaryID='" + binary + "' Name='File' Ext='' Size='" + content.Length +
				"' ArchiveState='0' OfflineState='0' StorageState='0' CreationDateTime='2026-03-02T09:30:00' ChangeDateTime='2026-03-02T09:30:00' /></ResultSet>");
			// Flags 2 for writing, 1 for reading; Length, like Size above, is the content's
			// length.
			Answer("dvsys_cursor_file_get_info", "<ResultSet><Column Name='Flags' Type='int' /><Column Name='FileID' Type='guid' />" +
				"<Column Name='BinaryID' Type='guid' /><Column Name='Length' Type='bigint' /><Column Name='Misc' Type='bigint' /><Row Flags='" +
				(writing ? 2 : 1) + "' FileID='{C0F1A2B3-0000-4000-8000-0000000000F1}' BinaryID='" + binary + "' Length='" + content.Length + "' Misc='0' /></ResultSet>");
			// Content travels as base64; an empty array gives an empty Data value.
			Answer("dvsys_binary_read_data", "<ResultSet><Column Name='Data' Type='varbinary' /><Row Data='" + Convert.ToBase64String(content) + "' /></ResultSet>");
		}

		private static void Answer(string procedure, string answer)
		{
			// Overwrites the answer file of one procedure under the test output's Data folder;
			// Dispose does not remove it.
			File.WriteAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "SystemCardsDB", "procedures", procedure + ".xml"),
				"<Procedure><Answer>" + answer + "</Answer></Procedure>");
		}
	}
}
