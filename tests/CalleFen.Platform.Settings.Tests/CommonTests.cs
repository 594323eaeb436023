using System;
using System.Linq;
using System.Windows.Forms;
using CalleFen.Platform.Cards.Extensibility;
using CalleFen.Platform.Cards.Extensibility.UI;
using Xunit;

namespace CalleFen.Platform.Settings.Tests
{
	/// <summary>The common settings extension in the example's settings window.</summary>
	public class CommonTests
	{
		[Fact]
		public void CommonTreeShowsItsHomePageWithItsNodesInTheCategoryGroup()
		{
			using (SettingsWindow settings = new SettingsWindow())
			{
				Assert.Equal(new[] { "Common settings", "Navigator" }, settings.Card.Tree.Nodes.Cast<TreeNode>().Select(n => n.Text));
				ExtensionHomePage home = Assert.IsAssignableFrom<ExtensionHomePage>(settings.Open("Common settings"));
				settings.Card.Tree.Nodes[0].Expand();
				Assert.Equal(new[] { "Scanner", "Barcode", "Cards", "Security" }, settings.Card.Tree.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));
				Assert.Equal("Categories", home.Grouping.Text);
				Assert.Equal(new[] { "Scanner", "Barcode", "Cards", "Security" }, home.NodeList.Items.Cast<ListViewItem>().Select(i => i.Text));
				Assert.All(home.NodeList.Items.Cast<ListViewItem>(), i => Assert.Equal("Categories", i.Group.Header));
			}
		}
	}
}
