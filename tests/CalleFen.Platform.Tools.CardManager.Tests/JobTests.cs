/*
 * Drives CardManager's main window through CardManagerHost against a copy of the sample library.
 * Each test changes values in editors and dialogs, then checks either the window's state or the
 * library reread from its files. Every test builds its own host, so each run starts from the
 * unchanged sample. A dialog is answered by setting host.UI.DialogHandler before the button that
 * opens it is clicked, and errors are read from host.UI.Errors.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CalleFen.Platform.Data.Metadata.CardModel;
using CalleFen.Platform.Data.Metadata.ViewModel;
using CalleFen.Platform.Tools.CardManager.Extensibility;
using CalleFen.Platform.Tools.CardManager.MetadataEditor;
using Xunit;

namespace CalleFen.Platform.Tools.CardManager.Tests
{
	/// <summary>
	/// The jobs of CardManager, run from its main window on the sample library.
	/// </summary>
	public class JobTests
	{
		[Fact]
		public void WindowShowsItsMenusAndExitClosesIt()
		{
			// No library is opened here, so only the shell's menu is under test.
			using (var host = new CardManagerHost(openLibrary: false))
			{
				var file = (ToolStripMenuItem)host.Form.MainMenuStrip.Items.Cast<ToolStripItem>().Single();
				Assert.Equal("&File", file.Text);
				Assert.Equal(new[] { "&Open card library...", "&Save card library", "E&xit" },
					file.DropDownItems.OfType<ToolStripMenuItem>().Select(item => item.Text));

				// The last item is Exit; the form is hidden once the click has been processed.
				file.DropDownItems.OfType<ToolStripMenuItem>().Last().PerformClick();
				Application.DoEvents();
				Assert.False(host.Form.Visible);
			}
		}

		[Fact]
		public void OpenedLibraryIsWalkedInHierarchyAndResultList()
		{
			using (var host = new CardManagerHost())
			{
				// Opening a library selects its root node.
				HierarchyNode library = host.Hierarchy.Selection;
				Assert.Equal("Sample", library.Caption);
				Assert.Equal(new[] { "Task", "Employee" }, library.Children.Select(node => node.Caption));

				host.Select("Task");
				var list = (ListView)host.Form.Controls.Find("lvResultView", true).Single();
				// The result list shows the children of the selected node.
				Assert.Equal(new[] { "Comments", "MainInfo", "Title" }, list.Items.Cast<ListViewItem>().Select(item => item.Text));

				// The default command of a result item opens its node.
				list.Items.Cast<ListViewItem>().First(item => item.Text == "Comments").Selected = true;
				// OpenItem acts on the selected result item: it moves the hierarchy selection to
				// that item and refills the list with the item's own children.
				host.Invoke(MetadataEditorCommands.OpenItem);
				Assert.Equal("Comments", host.Hierarchy.Selection.Caption);
				Assert.Equal(new[] { "Author", "Replies", "Text" }, list.Items.Cast<ListViewItem>().Select(item => item.Text));
			}
		}

		[Fact]
		public void LibraryPropertiesAreSaved()
		{
			using (var host = new CardManagerHost())
			{
				// An empty path selects the library node itself.
				Control editor = host.Select();
				CardManagerHost.Find<TextBox>(editor, "txtVersion").Text = "7";
				CardManagerHost.Find<TextBox>(editor, "txtMSIPackageName").Text = "Sample.msi";
				host.Save();

				CardLibrary library = host.Reload();
				Assert.Equal(7, library.Version);
				Assert.Equal("Sample.msi", library.MsiPackageName);
				// Saving library properties leaves both cards in place.
				Assert.Equal(2, library.Cards.Count);
			}
		}

		[Fact]
		public void EmptyLibraryAliasIsRefused()
		{
			using (var host = new CardManagerHost())
			{
				Control editor = host.Select();
				// A single space counts as empty, so the save is refused with one recorded error
				// and the file keeps the old name.
				CardManagerHost.Find<TextBox>(editor, "txtAlias").Text = " ";
				host.Save();

				Assert.Equal(new[] { "The card library alias must not be empty." }, host.UI.Errors);
				Assert.Equal("Sample", host.Reload().Name);
			}
		}

		[Fact]
		public void CardPropertiesAreSaved()
		{
			using (var host = new CardManagerHost())
			{
				Control editor = host.Select("Task");
				CardManagerHost.Find<TextBox>(editor, "txtName").Text = "Job";
				var flags = CardManagerHost.Find<CheckedListBox>(editor, "lbFlags");
				// The flag is found by its display text; if no item has that text, IndexOf returns
				// -1 and SetItemChecked throws.
				flags.SetItemChecked(flags.Items.Cast<object>().Select(item => item.ToString()).ToList().IndexOf("Dictionary"), true);
				host.Save();

				// After saving, the tree caption follows the new card name.
				Assert.Equal("Job", host.Hierarchy.Selection.Caption);
				Card card = host.Reload().Cards.Single(item => item.Id == new Guid("C1000000-0000-0000-0000-000000000001"));
				Assert.Equal("Job", card.Name);
				// A dictionary is always saved as non-archivable.
				Assert.Equal(CardFlags.Dictionary | CardFlags.NonArchivable, card.CardFlags & (CardFlags.Dictionary | CardFlags.NonArchivable));
			}
		}

		[Fact]
		public void SectionFieldsFlagsConstraintsDisplayAndSortFieldsAreSaved()
		{
			using (var host = new CardManagerHost())
			{
				Control editor = host.Select("Task", "MainInfo");
				CardManagerHost.Find<CheckBox>(editor, "chkNoSearch").Checked = true;

				// A field is added from the section's shortcut menu.
				((MenuItem)editor.GetType().GetField("mnuSecAddFld", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(editor)).PerformClick();
				Assert.Contains("NewField1", host.Hierarchy.Find(new Guid("51000000-0000-0000-0000-000000000001")).Children.Select(node => node.Caption));

				// Each handler is set just before its button, since the recording UI service
				// passes every dialog to whichever handler is current.
				host.UI.DialogHandler = dialog =>
				{
					var type = CardManagerHost.Find<ComboBox>(dialog, "cboType");
					type.SelectedValue = SectionConstraintType.UniqueCard;
					Check(CardManagerHost.Find<CheckedListBox>(dialog, "clbFields"), "Subject");
					CardManagerHost.Find<Button>(dialog, "btnOK").PerformClick();
				};
				CardManagerHost.Find<Button>(editor, "cmdAddConstraint").PerformClick();

				host.UI.DialogHandler = dialog =>
				{
					Check(CardManagerHost.Find<CheckedListBox>(dialog, "clbFields"), "DueDate");
					CardManagerHost.Find<Button>(dialog, "btnOK").PerformClick();
				};
				CardManagerHost.Find<Button>(editor, "cmdDisplayFields").PerformClick();

				host.UI.DialogHandler = dialog =>
				{
					var fields = CardManagerHost.Find<ListView>(dialog, "lvwFields");
					ListViewItem subject = fields.Items.Cast<ListViewItem>().Single(item => item.Text == "Subject");
					subject.Checked = true;
					subject.Selected = true;
					// Pressing btnOrder with Subject selected is what the test expects to make
					// that sort field descending.
					CardManagerHost.Find<Button>(dialog, "btnOrder").PerformClick();
					CardManagerHost.Find<Button>(dialog, "btnOK").PerformClick();
				};
				CardManagerHost.Find<Button>(editor, "cmdSortFields").PerformClick();
				host.Save();

				// An empty error list means the editor accepted all the changes on save.
				Assert.Empty(host.UI.Errors);
				CardSection section = host.Reload().Cards[0].Sections.Single(item => item.Name == "MainInfo");
				Assert.Contains("NewField1", section.Fields.Select(field => field.Name));
				Assert.Equal(SectionFlags.SuppressSearch, section.SectionFlags & SectionFlags.SuppressSearch);
				SectionConstraint constraint = section.Constraints.Single();
				Assert.Equal(SectionConstraintType.UniqueCard, constraint.ConstraintType);
				Assert.Equal(new[] { "Subject" }, constraint.Fields);
				// Subject is listed before DueDate, the field checked in the dialog.
				Assert.Equal(new[] { "Subject", "DueDate" }, section.DisplayFields.DisplayFields);
				SectionSortField sortField = section.SortFields.Single();
				Assert.Equal("Subject", sortField.FieldName);
				Assert.True(sortField.IsDescending);
			}
		}

		[Fact]
		public void LocalizedNamesAreSaved()
		{
			using (var host = new CardManagerHost())
			{
				Control editor = host.Select("Employee");
				var names = CardManagerHost.Find<DataGrid>(editor, "dgrNames");
				((System.Data.DataTable)names.DataSource).Rows.Add("Сотрудник", "ru");
				host.Save();

				Card card = host.Reload().Cards.Single(item => item.Name == "Employee");
				Assert.Equal("Сотрудник", card.DisplayName.GetLocalization(new CultureInfo("ru")));
				Assert.Equal("Employee", card.DisplayName.GetLocalization(new CultureInfo("en")));
			}
		}

		[Fact]
		public void ViewDataItemIsSavedAndShownAgain()
		{
			using (var host = new CardManagerHost())
			{
				// The last step of the path is the data item, found by its caption.
				Control editor = host.Select("Task", "Title", "Main.Subject");
				CardManagerHost.Find<ComboBox>(editor, "cboFunctions").SelectedValue = DataItemFunction.Left;
				CardManagerHost.Find<NumericUpDown>(editor, "numArg1").Value = 3;
				host.Save();

				// The caption is rebuilt from the function and its argument: LEFT with 3 on
				// Main.Subject.
				Assert.Equal("LEFT(Main.Subject,3)", host.Hierarchy.Selection.Caption);
				VirtualField field = host.Reload().Cards[0].VirtualFields.Single().GetVirtualField();
#pragma warning disable 612
				DataItem item = ((ComputedField)field.Item).ComputationGroup.ComputationParts[0].DataItem;
#pragma warning restore 612
				Assert.Equal(DataItemFunction.Left, item.Function);
				Assert.Equal("3", item.Parameters.Single().Value);
				// SectionName keeps Main, which the editor later shows together with MainInfo.
				Assert.Equal("Main", item.SectionName);

				// Shown again, the item still names its section.
				host.Select("Task");
				// Moving away and back loads the node into the editor again, now under its new
				// caption.
				editor = host.Select("Task", "Title", "LEFT(Main.Subject,3)");
				Assert.Equal("Main (MainInfo)", CardManagerHost.Find<TextBox>(editor, "txtSection").Text);
			}
		}

		/// <summary>
		/// Checks an item by its text; if the text is absent, IndexOf gives -1 and SetItemChecked
		/// throws.
		/// </summary>
		private static void Check(CheckedListBox list, string item)
		{
			list.SetItemChecked(list.Items.IndexOf(item), true);
		}
	}
}
