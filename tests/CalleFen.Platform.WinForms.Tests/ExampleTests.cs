using System;
using System.Linq;
using System.Windows.Forms;
using CalleFen.Examples.WinForms;
using CalleFen.Platform.ObjectManager.Tests;
using CalleFen.Stubs.Navigator;
using Xunit;

namespace CalleFen.Platform.WinForms.Tests
{
	/// <summary>
	/// The example's note card, shown as the example shows it once it has a session (right behind the
	/// licence check): its choose box, its tree of categories and its wizard.
	/// </summary>
	public class ExampleTests
	{
		private static string[] Texts(TreeNodeCollection nodes)
		{
			return nodes.Cast<TreeNode>().Select(node => node.Text).ToArray();
		}

		[Fact]
		public void NoteShowsItsDocumentTheCategoryTreeAndTheWizard()
		{
			using (ServerSession server = new ServerSession("WinFormsDB"))
			{
				CardWindow window = Program.ShowNote(server.Session, Program.DefaultNoteId);
				NoteCard card = Assert.IsType<NoteCard>(window.CardUI);

				// The choose box shows the chosen card's display string (its description).
				Assert.Equal(new Guid("{A0070000-0000-4000-8000-000000000052}"), card.Document.Value);
				Assert.Equal("Invoice 7", card.Document.Text);

				// The tree fills from the dictionary's rows, one level at each expansion.
				TreeNode root = card.Categories.Nodes.Cast<TreeNode>().Single();
				Assert.Equal("Categories", root.Text);
				root.Expand();
				Assert.Equal(new[] { "Hardware", "Software" }, Texts(root.Nodes));
				root.Nodes[0].Expand();
				Assert.Equal(new[] { "Nuts", "Bolts" }, Texts(root.Nodes[0].Nodes));
				root.Nodes[1].Expand();
				Assert.Empty(root.Nodes[1].Nodes);

				card.Wizard.Controls.OfType<Button>().Single(button => button.Text == "Next >").PerformClick();
				Assert.Equal("Choose a category", card.Wizard.SelectedPage.Text);

				window.Close();
				Assert.True(card.IsDisposed);
			}
		}
	}
}
