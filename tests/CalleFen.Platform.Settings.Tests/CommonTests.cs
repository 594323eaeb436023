/*
 * Drives the common settings extension through the settings window the way a user would. Each test
 * builds a SettingsWindow, which it disposes at the end, and opens a node by its path of tree
 * texts. It then changes controls on the page, or in modal dialogs through WithModal, whose
 * handler runs inside the dialog's message loop. Five of the tests then click Apply and check the
 * server calls that were logged, read through SettingWrites or Server.Calls. Nothing reaches the
 * server before Apply, so every change a test makes has to come before that click.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using CalleFen.Platform.Cards.Extensibility;
using CalleFen.Platform.Cards.Extensibility.UI;
using CalleFen.Platform.Settings.Common;
using CalleFen.Platform.WinForms.Controls;
using Xunit;

namespace CalleFen.Platform.Settings.Tests
{
	/// <summary>The common settings extension in the example's settings window.</summary>
	public class CommonTests
	{
		/// <summary>
		/// The tree's top level holds exactly the two extensions, in this order. Opening the first
		/// one gives a home page whose list repeats the four child nodes of the expanded tree node.
		/// </summary>
		[Fact]
		public void CommonTreeShowsItsHomePageWithItsNodesInTheCategoryGroup()
		{
			using (SettingsWindow settings = new SettingsWindow())
			{
				Assert.Equal(new[] { "Common settings", "Navigator" }, settings.Card.Tree.Nodes.Cast<TreeNode>().Select(n => n.Text));
				ExtensionHomePage home = Assert.IsAssignableFrom<ExtensionHomePage>(settings.Open("Common settings"));
				// The node is expanded before its children are compared, just as Open expands each
				// node on a deeper path.
				settings.Card.Tree.Nodes[0].Expand();
				Assert.Equal(new[] { "Scanner", "Barcode", "Cards", "Security" }, settings.Card.Tree.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));
				Assert.Equal("Categories", home.Grouping.Text);
				Assert.Equal(new[] { "Scanner", "Barcode", "Cards", "Security" }, home.NodeList.Items.Cast<ListViewItem>().Select(i => i.Text));
				// Each list item must sit in the one group whose header equals the page's Grouping
				// text.
				Assert.All(home.NodeList.Items.Cast<ListViewItem>(), i => Assert.Equal("Categories", i.Group.Header));
			}
		}
	
		[Fact]
		public void ScannerSettingsAreChangedOnThePageAndInTheAdvancedDialogAndSaved()
		{
			using (SettingsWindow settings = new SettingsWindow())
			{
				// Open returns the single control in the page panel. Find searches that control's
				// whole tree by name and fails unless there is exactly one match.
				Control page = settings.Open("Common settings", "Scanner");
				ComboBox format = SettingsWindow.Find<ComboBox>(page, "cmbImageFormat");
				ComboBox quality = SettingsWindow.Find<ComboBox>(page, "cmbJPGCompression");
				Assert.Equal("TIFF image", format.Text);
				Assert.Equal("Standard", quality.Text);
				// Only the indexes are set here; what they become is checked in the dialog and
				// after Apply.
				format.SelectedIndex = 4;
				quality.SelectedIndex = 0;

				// The task pushes the page into the settings, then shows them in a property grid.
				LinkLabel advanced = settings.Card.TaskPanel.Controls.OfType<LinkLabel>().Single();
				Assert.Equal("Advanced settings", advanced.Text);
				// The task link's Tag holds a TaskAction, and clicking it shows the dialog
				// modally. These checks therefore run from WithModal's timer. An assertion that
				// fails there closes the dialog and is rethrown once PerformClick returns.
				SettingsWindow.WithModal(() => ((TaskAction)advanced.Tag).PerformClick(), dialog =>
				{
					PropertyGrid grid = dialog.Controls.OfType<ExtensionPropertyPage>().Single().PropertyGrid;
					GridItem twain = SettingsWindow.GridItems(grid).Single(i => i.Label == "TWAIN");
					Assert.Equal("Miscellaneous", twain.Parent.Label);
					// The grid already reads Pdf for the index 4 that was chosen on the page,
					// before anything has been saved.
					Assert.Equal(ScannerImageFormat.Pdf, SettingsWindow.GridItems(grid).Single(i => i.Label == "Format").Value);
					// Setting the value through the descriptor changes the selected object just as
					// editing the grid row would.
					twain.PropertyDescriptor.SetValue(grid.SelectedObject, true);
					dialog.AcceptButton.PerformClick();
				});
				// Accepting the dialog writes nothing; the server is only called once Apply is
				// clicked.
				Assert.Empty(settings.SettingWrites());

				settings.Card.ApplyButton.PerformClick();
				string[] writes = settings.SettingWrites();
				// EndsWith ties the value to the end of the call text, so a logged "@Value=40"
				// cannot pass for "@Value=4".
				Assert.Contains(writes, w => w.Contains("@RowID=" + SettingsWindow.Id(0x401)) && w.EndsWith("@Value=4"));
				Assert.Contains(writes, w => w.Contains("@RowID=" + SettingsWindow.Id(0x402)) && w.EndsWith("@Value=3"));
				// The name, value and type are matched as one substring, so these checks also
				// depend on the order of the parameters in the logged call.
				Assert.Contains(writes, w => w.Contains("@Name=ScannerUseTwain, @Value=1, @Type=1"));
				Assert.Contains(writes, w => w.Contains("@Name=ScannerPdfCompression, @Value=0, @Type=0"));
			}
		}
	
		[Fact]
		public void BarcodePrintRuleIsAddedThroughItsDialogAndSaved()
		{
			using (SettingsWindow settings = new SettingsWindow())
			{
				Control page = settings.Open("Common settings", "Barcode");
				ListView rules = SettingsWindow.Find<ListView>(page, "lvBarcodePrint");
				// The page starts with exactly one rule, and its row's subitems read in this
				// order.
				Assert.Equal(new[] { "Invoices", "Accounts", "All types" }, rules.Items[0].SubItems.Cast<ListViewItem.ListViewSubItem>().Select(i => i.Text));

				// The first button in the strip is the one that opens the rule dialog.
				ToolStripButton add = SettingsWindow.Find<ToolStrip>(page, "toolStripBarcodePrint").Items.Cast<ToolStripItem>().OfType<ToolStripButton>().First();
				SettingsWindow.WithModal(add.PerformClick, dialog =>
				{
					Assert.Equal("Barcode print rule", dialog.Text);
					SettingsWindow.Find<TextBox>(dialog, "txtName").Text = "Letters";
					SettingsWindow.Find<RadioButton>(dialog, "optDepartment").Checked = true;
					RowChooseBox department = SettingsWindow.Find<RowChooseBox>(dialog, "cbDepartment");
					// Setting the box's Value to the row Id(0x302) makes it show that row's name,
					// "Sales".
					department.Value = SettingsWindow.Id(0x302);
					Assert.Equal("Sales", department.Text);
					SettingsWindow.Find<CheckBox>(dialog, "chkBarcodeVertical").Checked = false;
					SettingsWindow.Find<Button>(dialog, "cmdOK").PerformClick();
				});
				// The accepted rule is added as the second row, after the existing one.
				Assert.Equal(new[] { "Letters", "Sales", "All types" }, rules.Items[1].SubItems.Cast<ListViewItem.ListViewSubItem>().Select(i => i.Text));

				settings.Card.ApplyButton.PerformClick();
				// Apply creates exactly one group row under Id(0x203) for the new rule before
				// writing its settings.
				Assert.Single(settings.Server.Calls("dvsp_row_create_" + SettingsWindow.GroupsSection), c => c.Contains("@ParentTreeRowID=" + SettingsWindow.Id(0x203)));
				string[] writes = settings.SettingWrites();
				Assert.Contains(writes, w => w.Contains("@Name=BarcodePrintSettingName, @Value=Letters, @Type=10"));
				// The department's Guid appears in upper case in the logged call, so the expected
				// text is built with ToUpperInvariant.
				Assert.Contains(writes, w => w.Contains("@Name=BarcodePrintDepartment, @Value=" + SettingsWindow.Id(0x302).ToString().ToUpperInvariant() + ", @Type=7"));
				Assert.Contains(writes, w => w.Contains("@Name=BarcodePrintBarcodeIsVertical, @Value=0, @Type=1"));
				// The settings the page holds already are not written again.
				Assert.DoesNotContain(writes, w => w.Contains("@RowID=" + SettingsWindow.Id(0x405)));
			}
		}
	
		[Fact]
		public void AttachmentLimitForADepartmentWithARuleForAnExtensionIsAddedAndSaved()
		{
			using (SettingsWindow settings = new SettingsWindow())
			{
				Control page = settings.Open("Common settings", "Cards");
				ListView limits = SettingsWindow.Find<ListView>(page, "lvAttachmentRestrictions");
				// The page starts with no limits, so the added one must end up as the only row.
				Assert.Empty(limits.Items);

				ToolStripItem add = SettingsWindow.Find<ToolStrip>(page, "toolStripAttachmentRestrictions").Items[0];
				SettingsWindow.WithModal(add.PerformClick, dialog =>
				{
					SettingsWindow.Find<TextBox>(dialog, "txtName").Text = "Accounts files";
					SettingsWindow.Find<RadioButton>(dialog, "optDepartment").Checked = true;
					SettingsWindow.Find<RowChooseBox>(dialog, "cbDepartment").Value = SettingsWindow.Id(0x301);
					SettingsWindow.Find<NumericUpDown>(dialog, "numSingleFileSize").Value = 500;
					SettingsWindow.Find<NumericUpDown>(dialog, "numAllFilesSize").Value = 2000;
					// The row values follow the grid's column order, and the last cell is a
					// checkbox.
					SettingsWindow.Find<DataGridView>(dialog, "gvFileTypeLimitsSettings").Rows.Add("Documents", "pdf", "300", true);
					SettingsWindow.Find<Button>(dialog, "cmdOK").PerformClick();
				});
				// The department column shows the name of row Id(0x301), and the grid's extension
				// "pdf" is carried into the list row.
				Assert.Equal(new[] { "Accounts files", "Accounts", "500", "2000", "pdf", "" },
					limits.Items.Cast<ListViewItem>().Single().SubItems.Cast<ListViewItem.ListViewSubItem>().Select(i => i.Text));

				settings.Card.ApplyButton.PerformClick();
				string[] groups = settings.Server.Calls("dvsp_row_create_" + SettingsWindow.GroupsSection);
				// The limit's group row is created under Id(0x206).
				Assert.Contains(groups, c => c.Contains("@ParentTreeRowID=" + SettingsWindow.Id(0x206)));
				string[] writes = settings.SettingWrites();
				Assert.Contains(writes, w => w.Contains("@Name=FileSizeRestrictionsDepartment, @Value=" + SettingsWindow.Id(0x301).ToString().ToUpperInvariant() + ", @Type=7"));
				Assert.Contains(writes, w => w.Contains("@Name=FileSizeRestrictionsSingleFileMaxSize, @Value=500, @Type=0"));
				Assert.Contains(writes, w => w.Contains("@Name=FileTypeRestrictionsFileExtension, @Value=pdf, @Type=10"));
				Assert.Contains(writes, w => w.Contains("@Name=FileTypeRestrictionsFileSize, @Value=300, @Type=0"));
				// The checked grid cell is saved as 1.
				Assert.Contains(writes, w => w.Contains("@Name=FileTypeRestrictionsForbidAddingFileType, @Value=1, @Type=1"));
			}
		}

		[Fact]
		public void SecurityFlagIsSetAndSaved()
		{
			using (SettingsWindow settings = new SettingsWindow())
			{
				Control page = settings.Open("Common settings", "Security");
				// The radio button is looked up by its text among the children of the page's first
				// control.
				RadioButton separate = page.Controls[0].Controls.OfType<RadioButton>().Single(r => r.Text == "Separate rights for each group");
				Assert.False(separate.Checked);

				separate.Checked = true;
				settings.Card.ApplyButton.PerformClick();
				// Apply sets row Id(0x408) to 1 for the checked option.
				Assert.Contains(settings.SettingWrites(), w => w.Contains("@RowID=" + SettingsWindow.Id(0x408)) && w.EndsWith("@Value=1"));
			}
		}
	
		[Fact]
		public void BarcodePrintRuleRemovedIsDeletedWithItsGroupAndOneCancelledIsNotKept()
		{
			using (SettingsWindow settings = new SettingsWindow())
			{
				Control page = settings.Open("Common settings", "Barcode");
				ListView rules = SettingsWindow.Find<ListView>(page, "lvBarcodePrint");
				ToolStripItem[] buttons = SettingsWindow.Find<ToolStrip>(page, "toolStripBarcodePrint").Items.Cast<ToolStripItem>().ToArray();
				// Cancelling the Add dialog leaves the single existing rule as it was.
				SettingsWindow.WithModal(buttons[0].PerformClick, dialog => SettingsWindow.Find<Button>(dialog, "cmdCancel").PerformClick());
				Assert.Equal(1, rules.Items.Count);

				rules.Items[0].Selected = true;
				string question = null;
				// The third button asks for confirmation. Answer reads the box's caption and text,
				// joined by ": ", and then clicks Yes.
				SettingsWindow.WithModal(buttons[2].PerformClick, box => question = SettingsWindow.Answer(box, "Yes"));
				Assert.Equal("Common settings: Remove the rules selected?", question);
				Assert.Empty(rules.Items);

				settings.Card.ApplyButton.PerformClick();
				string[] deleted = settings.Server.Calls("dvsp_row_delete_" + SettingsWindow.GroupsSection);
				// The removed rule's group row Id(0x204) is among the deletions.
				Assert.Contains(deleted, c => c.Contains("@RowID=" + SettingsWindow.Id(0x204)));
				string cancelled = Assert.Single(settings.Server.Calls("dvsp_row_create_" + SettingsWindow.GroupsSection), c => c.Contains("@ParentTreeRowID=" + SettingsWindow.Id(0x203)));
				// Apply logs exactly two delete calls in the groups section.
				Assert.Equal(2, deleted.Length);
				// No rule name is written, since none was added or kept.
				Assert.Empty(settings.SettingWrites().Where(w => w.Contains("BarcodePrintSettingName")));
			}
		}

		[Fact]
		public void CancelledAdvancedDialogReadsTheScannerSettingsBack()
		{
			using (SettingsWindow settings = new SettingsWindow())
			{
				// The tree node's Tag holds the ScannerSettings as its property object, and the
				// test keeps that same instance to check it after the dialog closes.
				ScannerSettings scanner = (ScannerSettings)((IPropertyObjectHolder)settings.Node("Common settings", "Scanner")).PropertyObject;
				LinkLabel advanced = settings.Card.TaskPanel.Controls.OfType<LinkLabel>().Single();
				SettingsWindow.WithModal(() => ((TaskAction)advanced.Tag).PerformClick(), dialog =>
				{
					scanner.UseTwain = true;
					dialog.CancelButton.PerformClick();
				});
				// The change made inside the dialog does not survive the Cancel button: the flag
				// reads false again.
				Assert.False(scanner.UseTwain);
			}
		}
	}
}
