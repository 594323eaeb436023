/*
 * Runs the system cards' jobs against a SystemDB session and checks two things: the objects the
 * card manager returns, and the procedure calls the database fixture logged. Each test reads a
 * card or dictionary by its type id or row id and asserts the values held in the test data. Most
 * tests then change something and check that the matching stored procedure was called once with
 * the expected parameters. Row, view and user ids all come from Id, so a test can name a row by a
 * short number.
 */
using System;
using System.IO;
using System.Linq;
using CalleFen.Platform.ObjectManager.SystemCards;
using CalleFen.Platform.ObjectManager.ViewModel;
using Xunit;

namespace CalleFen.Platform.ObjectManager.Tests
{
	/// <summary>
	/// The system cards' jobs behind the licence check, over the database SystemDB of the SQL Server
	/// stand-in: the objects the card manager gives for the folders, saved views, navigator, numerator,
	/// versioned file and user profile cards, read from their rows and written back through the server.
	/// </summary>
	public sealed class SystemCardTests : IDisposable
	{
		/// <summary>
		/// Type ids of the dictionaries fetched through GetDictionary; Contracts is read as a
		/// folder row and ContractsByDate as a saved view.
		/// </summary>
		private static readonly Guid FoldersCard = new Guid("DA86FABF-4DD7-4A86-B6FF-C58C24D12DE2");
		private static readonly Guid SavedViewCard = new Guid("17F8F0B3-7E93-45E9-B250-EED4E93F3FA3");
		private static readonly Guid NavigatorCard = new Guid("A7F9784B-96A4-4B3E-B820-2E714A2A1463");
		private static readonly Guid Contracts = Id(0x11);
		private static readonly Guid ContractsByDate = Id(0x21);

		/// <summary>
		/// xUnit builds a new instance for each test and disposes it afterwards, so every test
		/// starts on its own session with its own call log.
		/// </summary>
		private readonly ServerSession database = new ServerSession("SystemDB");

		public void Dispose()
		{
			database.Dispose();
		}

		/// <summary>
		/// Builds ids on a fixed prefix with the number as twelve hex digits, so Id(0x11) gives
		/// E0F1A2B3-0000-4000-8000-000000000011.
		/// </summary>
		private static Guid Id(int number)
		{
			return new Guid("E0F1A2B3-0000-4000-8000-" + number.ToString("X12"));
		}

		[Fact]
		public void FolderGivesItsListsAndTakesAnotherView()
		{
			FolderCard folders = (FolderCard)database.Session.CardManager.GetDictionary(FoldersCard);
			Folder folder = folders.GetFolder(Contracts);

			Assert.Equal("Contracts", folder.Name);
			Assert.Equal("Folders", folder.ParentFolder.Name);
			Assert.Equal(FolderTypes.Folder, folder.Type);
			Assert.Equal(FolderFlags.NoAutorefresh, folder.Flags);
			Assert.Equal(FolderRestrictions.Views | FolderRestrictions.Templates, folder.Restrictions);
			Assert.Equal(ContractsByDate, folder.DefaultViewId);
			Assert.Equal(new[] { ContractsByDate, Id(0x22) }, folder.AllowedViews.Select(v => v.ViewId));
			Assert.Equal(Id(0x31), folder.AllowedTemplates.Single().TemplateId);
			Assert.Equal(new Guid("6E39AD2B-E930-4D20-AAFA-C2ECF812C2B3"), folder.AllowedCardTypes[0].CardTypeId);
			// Id(0x19) is not a live folder: GetFolderState reports it as Erased instead of giving
			// a folder.
			Assert.Equal(ObjectState.Erased, folders.GetFolderState(Id(0x19)));

			// No save call follows. The remove and the add are each already logged afterwards, as
			// one delete and one set-data call on the section whose id is the procedure name's
			// suffix.
			folder.AllowedViews.Remove(Id(0x22));
			folder.AllowedViews.AddNew(Id(0x23));

			Assert.Equal(new[] { ContractsByDate, Id(0x23) }, folders.GetFolder(Contracts).AllowedViews.Select(v => v.ViewId));
			// The delete names row Id(0x42), not the view Id(0x22), because an allowed view is a
			// row of its own that holds the view id.
			Assert.Contains("@RowID=" + Id(0x42), Assert.Single(database.Calls("dvsp_row_delete_{5C0E2F6B-3E7A-4B25-9B0C-6A4D1F0E2A31}")));
			Assert.Contains("@ViewID=" + Id(0x23), Assert.Single(database.Calls("dvsp_row_set_data_{5C0E2F6B-3E7A-4B25-9B0C-6A4D1F0E2A31}")));
		}

		[Fact]
		public void SavedViewIsExportedWithItsColumns()
		{
			ViewCard views = (ViewCard)database.Session.CardManager.GetDictionary(SavedViewCard);
			SavedViewGroup group = views.Groups.Single();
			Assert.Equal("Documents", group.Name);
			Assert.Equal(ContractsByDate, group.Views.Single().Id);

			View view = views.GetView(ContractsByDate).Export();

			Assert.Equal(new[] { "_Description", "Number", "Created" }, view.Columns.Select(c => c.Alias));
			// The lookup by "number" finds the column aliased "Number", so the exported columns
			// are found regardless of case.
			Assert.Equal("No.", view.Columns["number"].Caption);
			Assert.Equal(DataType.Int32, view.Columns["Number"].DataType);
			Assert.Equal(DataType.DateTime, view.Columns["Created"].DataType);
			Assert.Equal(DataType.UnistringText, view.Columns["_Description"].DataType);
			ViewElement element = view.Elements.Single();
			Assert.Equal(new Guid("67F1EE64-DF88-4D44-B9AA-E3EAC73DA1D7"), element.SectionId);
			Assert.Contains("Number", element.ComputedFields);
			// Id(0x22) is an allowed view of the folder, yet no saved view exists for it.
			Assert.False(views.ViewExists(Id(0x22)));
		}

		[Fact]
		public void NavigatorGivesTheColumnsGroupingAndSortingOfAView()
		{
			NavigatorCard navigator = (NavigatorCard)database.Session.CardManager.GetDictionary(NavigatorCard, false);
			Assert.False(navigator.ViewSettings.Contains(Id(0x22)));
			ViewSettings settings = navigator.ViewSettings[ContractsByDate];

			Assert.Equal(ViewSettings.Flag.GroupByBox | ViewSettings.Flag.CardTypeIcon, settings.Flags);
			Assert.Equal(GridLineModes.Both, settings.GridLineMode);
			Assert.Equal(AggregationType.Count, settings.Aggregation);
			// Hidden columns are dropped, and the rest are compared in their Order rather than in
			// storage order.
			Assert.Equal(new[] { "Created", "_Description" }, settings.Columns.Where(c => !c.Hidden).OrderBy(c => c.Order).Select(c => c.ColumnName));
			ViewColumnSettings created = settings.Columns["created"];
			Assert.Equal(ViewColumnSettingsFlags.UseDisplayFormat, created.Flags);
			Assert.Equal("dd.MM.yyyy", created.DateFormat);
			Assert.Equal(2400, settings.Columns["_Description"].Width);

			ViewGrouping grouping = settings.GetGrouping(0);
			Assert.Equal("Created", grouping.ColumnName);
			Assert.True(grouping.Active);
			Assert.False(grouping.Ascending);
			Assert.Equal(ViewGroupFlags.CustomBackColor, grouping.Flags);
			// The colors are compared as ARGB values because Color equality also weighs whether a
			// color is named, so a red read back from storage need not equal Color.Red.
			Assert.Equal(System.Drawing.Color.Red.ToArgb(), grouping.BackColor.ToArgb());
			Assert.Equal(9.5, grouping.FontSize);
			// An index past the single grouping gives null rather than throwing, and GetSorting
			// behaves the same way.
			Assert.Null(settings.GetGrouping(1));
			Assert.Equal("Number", settings.GetSorting(0).ColumnName);
			Assert.False(settings.GetSorting(0).Ascending);
			Assert.Null(settings.GetSorting(1));
		}

		[Fact]
		public void NumeratorZoneGivesTheNextNumber()
		{
			NumeratorCard numerator = (NumeratorCard)database.Session.CardManager.GetCard(Id(0x71));
			Assert.Equal(9999, numerator.EndNumber);
			Assert.Equal(new[] { "2025", "2026" }, numerator.Zones.Select(z => z.Name));

			Guid numberId;
			// The zone is picked by name. The call returns 43 and hands back the id of the number
			// row, Id(0x75), through the out parameter.
			int number = numerator.Zones["2026"].GetNumber(Id(0x99), true, out numberId);

			Assert.Equal(43, number);
			Assert.Equal(Id(0x75), numberId);
			string call = Assert.Single(database.Calls("dvsys_num_get_first_free"));
			Assert.Contains("@NumUserID=" + Id(0x99), call);
			Assert.Contains("@Zone=2026", call);
		}

		[Fact]
		public void VersionedFileIsCheckedOutAndInAsItsNextVersion()
		{
			VersionedFileCard file = (VersionedFileCard)database.Session.CardManager.GetCard(Id(0x81));
			Assert.Equal("Terms.txt", file.Name);
			Assert.Equal("1", file.CurrentVersion.VersionString);
			// Uses a uniquely named temp file that is deleted in finally, so a failed assertion
			// leaves no file behind.
			string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
			File.WriteAllText(path, "Delivery within 20 days.\n");
			try
			{
				file.CheckOut(path, Id(0x99), false, true);
				Assert.True(file.CheckedOut);
				Assert.Equal(path, file.CheckoutPath);

				// Level 1 checks in a new top-level version, so version 1 is followed by 2 and the
				// checkout ends.
				FileVersion version = file.CheckIn(path, 1, false, false);

				Assert.Equal("2", version.VersionString);
				Assert.Equal(version.VersionId, file.CurrentVersion.VersionId);
				Assert.Equal(Id(0x99), version.AuthorId);
				Assert.Equal(new[] { "1", "2" }, file.Versions.Select(v => v.VersionString));
				Assert.False(file.CheckedOut);
				Assert.Single(database.Calls("dvsys_file_create"));
				// Exactly one file row and one binary write are made, and the write's @Data must
				// match the literal.
				Assert.Contains("@Data=0x44656C69766572792077697468696E20323020646179732E0A", Assert.Single(database.Calls("dvsys_binary_write_data")));
				// Of the lock calls, only the one on this card's id is checked: it must be placed
				// as permanent, and it must be removed once at check-in.
				Assert.Contains("@Permanent=1", Assert.Single(database.Calls("dvsys_lock_place_lock"), c => c.Contains("@ResourceID=" + Id(0x81))));
				Assert.Single(database.Calls("dvsys_lock_remove_lock"), c => c.Contains("@ResourceID=" + Id(0x81)));
			}
			finally
			{
				File.Delete(path);
			}
		}

		[Fact]
		public void CheckInLevelPlacesTheVersionUnderTheCurrentOne()
		{
			VersionedFileCard file = (VersionedFileCard)database.Session.CardManager.GetCard(Id(0x81));
			string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
			File.WriteAllText(path, "Delivery within 20 days.\n");
			try
			{
				// Select is lazy, so the check-ins run one by one while Assert.Equal walks the
				// sequence. Level 2 gives 1.1 and then 1.2. Level 5 goes only one step under 1.2,
				// to 1.2.1 (level 3). Level 2 then gives 1.3, and level 1 gives 2.
				Assert.Equal(new[] { "1.1", "1.2", "1.2.1", "1.3", "2" },
					new[] { 2, 2, 5, 2, 1 }.Select(level => file.CheckIn(path, level, false, false).VersionString));

				// The version Id(0x83) lists the second-level versions as its children; 1.2.1
				// hangs under 1.2 instead.
				Assert.Equal(new[] { "1.1", "1.2", "1.3" }, file.GetVersion(Id(0x83)).Versions.Select(v => v.VersionString));
				Assert.Equal(3, file.Versions.Single(v => v.VersionString == "1.2.1").Level);
				// The current version cannot be deleted.
				Assert.Throws<InvalidOperationException>(() => file.DeleteVersion(file.CurrentVersion.VersionId));
			}
			finally
			{
				File.Delete(path);
			}
		}

		[Fact]
		public void UserProfileGivesAndTakesASetting()
		{
			UserProfileCard profile = (UserProfileCard)database.Session.CardManager.GetCard(database.Session.ProfileManager.GetProfileId(String.Empty), false);
			Assert.True(profile.HidePickerSelection);
			Assert.Equal("Seven Classic", profile.Settings.GetValue(2073));
			// The second argument is the default: 2074 has no value for the user, so 3 comes back.
			Assert.Equal(3, profile.Settings.GetValue(2074, 3));

			profile.Settings.SetValue(2073, "Olive");
			// The third argument ties the value to object Id(0x11), so the plain lookup of 2074
			// below still gives null.
			profile.Settings.SetValue(2074, 5, Id(0x11));

			Assert.Equal("Olive", profile.Settings.GetValue(2073));
			Assert.Equal(5, profile.Settings.GetValue(2074, null, Id(0x11)));
			Assert.Null(profile.Settings.GetValue(2074));
			// Two writes in call order. Setting 2073 updates its existing row Id(0x93). Setting
			// 2074 for the object is written by setting id and object id, each with its own value
			// type code.
			string[] writes = database.Calls("dvsp_row_set_data_{C4A2E817-5B3F-4D9C-8A06-7E1F2D3B4C11}");
			Assert.Equal(2, writes.Length);
			Assert.Contains("@RowID=" + Id(0x93) + ", @Value=Olive, @ValueType=10", writes[0]);
			Assert.Contains("@SettingID=2074, @ObjectID=" + Id(0x11) + ", @Value=5, @ValueType=0", writes[1]);
		}
	}
}
