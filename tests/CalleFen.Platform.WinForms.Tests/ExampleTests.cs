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
	/// licence check): its tree of categories, a BoundTreeView over a RowDataSource of the dictionary.
	/// </summary>
	public class ExampleTests
	{
		private static string[] Texts(TreeNodeCollection nodes)
		{
			return nodes.Cast<TreeNode>().Select(node => node.Text).ToArray();
		}

		[Fact]
		public void NoteShowsTheCategoryTreeThatFillsOneLevelAtEachExpansion()
		{
			using (ServerSession server = new ServerSession("WinFormsDB"))
			{
				CardWindow window = Program.ShowNote(server.Session, Program.DefaultNoteId);
				NoteCard card = Assert.IsType<NoteCard>(window.CardUI);

				TreeNode root = card.Categories.Nodes.Cast<TreeNode>().Single();
				Assert.Equal("Categories", root.Text);
				root.Expand();
				Assert.Equal(new[] { "Hardware", "Software" }, Texts(root.Nodes));
				Assert.Empty(root.Nodes[0].Nodes.Cast<TreeNode>().Where(node => node.Text != String.Empty));
				root.Nodes[0].Expand();
				Assert.Equal(new[] { "Nuts", "Bolts" }, Texts(root.Nodes[0].Nodes));
				// A leaf gets no children when it expands.
				root.Nodes[1].Expand();
				Assert.Empty(root.Nodes[1].Nodes);
				// A format set after the tree is built re-reads every node below the root.
				card.Categories.FormatString = "- {Name}";
				Assert.Equal("Categories", root.Text);
				Assert.Equal(new[] { "- Nuts", "- Bolts" }, Texts(root.Nodes[0].Nodes));

				window.Close();
			}
		}
	}
}
