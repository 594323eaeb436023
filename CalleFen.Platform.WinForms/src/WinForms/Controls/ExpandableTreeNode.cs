/*
 * Tree node that fills its children lazily. EnsureExpandable adds a placeholder child so the
 * expand sign shows. BeforeExpand, wired to the tree's expand event, clears the node and calls the
 * supplied handler to add the real children.
 */
using System.Windows.Forms;

namespace CalleFen.Platform.WinForms.Controls
{

	internal class ExpandableTreeNode : TreeNode
	{
		private TreeViewCancelEventHandler beforeExpand;

		public ExpandableTreeNode(TreeViewCancelEventHandler beforeExpand)
		{
			if (beforeExpand == null)
				throw Error.ArgumentNull("beforeExpand");
			this.beforeExpand = beforeExpand;
		}

		public bool Expanded
		{
			get
			{
				TreeNode node = this.FirstNode;
				// False only while the placeholder is still the first child.
				return node == null || !(node is FakeTreeNode);
			}
		}

		public void EnsureExpandable()
		{
			if (this.FirstNode == null)
				this.Nodes.Add(new FakeTreeNode());
		}

		public void BeforeExpand(object sender, TreeViewCancelEventArgs e)
		{
			this.Nodes.Clear();
			beforeExpand(sender, e);
		}

		private sealed class FakeTreeNode : TreeNode
		{
			public FakeTreeNode() { }
		}
	}
}
