/*
 * Drives the Navigator extension in one test. It checks the home page list, which has no groups,
 * then the search box page with its card-type tree, and then the property pages of the other
 * nodes. It changes a card type and the server address, clicks Apply, and checks both the settings
 * written and the group rows created.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using CalleFen.Platform.Cards.Extensibility.UI;
using CalleFen.Platform.Settings.Navigator;
using Xunit;

namespace CalleFen.Platform.Settings.Tests
{
	/// <summary>The navigator's settings extension in the example's settings window.</summary>
	public class NavigatorTests
	{
		[Fact]
		public void NavigatorTreeShowsTheSearchBoxWithItsCardTypesAndThePropertyPagesAndSavesThem()
		{
			using (SettingsWindow settings = new SettingsWindow())
			{
				// IsType requires the exact home page type, where the common tests accept any
				// assignable one.
				ExtensionHomePage home = Assert.IsType<ExtensionHomePage>(settings.Open("Navigator"));
				Assert.Equal(new[] { "Cards", "Folders", "Search box", "Feedback", "Additional" }, home.NodeList.Items.Cast<ListViewItem>().Select(i => i.Text));
				Assert.All(home.NodeList.Items.Cast<ListViewItem>(), i => Assert.Null(i.Group));

				// The search box: the card types of the library, those of its setting checked.
				settings.Server.Session.Properties.Set("FullTextSearchEnabled", true);
				// Both session properties are set before the Search box node is opened; the page
				// then has to show its full-text group enabled.
				settings.Server.Session.Properties.Set("FullTextSearchCards", true);
				Control searchBox = settings.Open("Navigator", "Search box");
				Assert.Equal(5, SettingsWindow.Find<NumericUpDown>(searchBox, "numNumOfSavedSearchQueries").Value);
				Assert.True(SettingsWindow.Find<RadioButton>(searchBox, "rbtnSelectedCardTypes").Checked);
				Assert.True(SettingsWindow.Find<GroupBox>(searchBox, "grpFulltextSearch").Enabled);
				TreeNode library = SettingsWindow.Find<TreeView>(searchBox, "tvCardTypes").Nodes.Cast<TreeNode>().Single();
				Assert.Equal("Office", library.Text);
				TreeNode[] types = library.Nodes.Cast<TreeNode>().ToArray();
				Assert.Equal(new[] { "Contract" }, types.Where(t => t.Checked).Select(t => t.Text));
				// With only Contract checked among its types, the library node itself stays
				// unchecked.
				Assert.False(library.Checked);
				types.Single(t => t.Text == "Letter").Checked = true;

				// The property pages of the other nodes.
				PropertyGrid cards = ((ExtensionPropertyPage)settings.Open("Navigator", "Cards")).PropertyGrid;
				Assert.True(((CardsSettings)cards.SelectedObject).OpenReadOnlyByDefault);
				// A default of another type than its property's is not taken.
				Assert.Null(((CardsSettings)cards.SelectedObject).PreCacheCardTypes);
				Assert.IsType<FoldersSettings>(((ExtensionPropertyPage)settings.Open("Navigator", "Folders")).PropertyGrid.SelectedObject);
				Assert.IsType<FeedbackSettings>(((ExtensionPropertyPage)settings.Open("Navigator", "Feedback")).PropertyGrid.SelectedObject);
				PropertyGrid additional = ((ExtensionPropertyPage)settings.Open("Navigator", "Additional")).PropertyGrid;
				GridItem address = SettingsWindow.GridItems(additional).Single(i => i.Label == "Thin client's server");
				address.PropertyDescriptor.SetValue(additional.SelectedObject, "http://127.0.0.1:8080/");

				settings.Card.ApplyButton.PerformClick();
				string[] writes = settings.SettingWrites();
				// After Letter is checked, row Id(0x40A) holds Id(1) and Id(2), each in braces and
				// followed by "|", including the last one.
				Assert.Contains(writes, w => w.Contains("@RowID=" + SettingsWindow.Id(0x40A)) &&
					w.EndsWith("@Value={A0040000-0000-4000-8000-000000000001}|{A0040000-0000-4000-8000-000000000002}|"));
				Assert.Contains(writes, w => w.Contains("@Name=ThinClientServerAddress, @Value=http://127.0.0.1:8080/, @Type=10"));
				// The groups the card lacked are added under the navigator's extension.
				string[] groups = settings.Server.Calls("dvsp_row_create_" + SettingsWindow.GroupsSection);
				// Exactly three group rows are created whose parent is the extension row
				// Id(0x102).
				Assert.Equal(3, groups.Count(g => g.Contains("@ParentRowID=" + SettingsWindow.Id(0x102))));
			}
		}
	}
}
