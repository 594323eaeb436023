using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using CalleFen.Platform.Data.Metadata.CardModel;

namespace CalleFen.Platform.Tools.CardManager.MetadataEditor.Controls
{
	/// <summary>
	/// Picks a section of a view among its joins, or (SectionTreeType.Field) a field of one: the
	/// joins are the top nodes, their sections' fields the nodes under them.
	/// </summary>
	internal sealed class SectionTreeDialog : DialogForm
	{
		private readonly SectionTreeType treeType;
		private readonly TreeView tvSections;

		public SectionTreeDialog(IServiceProvider serviceProvider, SectionTreeType treeType)
			: base(serviceProvider, Resources.Caption_SectionTreeDialog, new Size(360, 380))
		{
			this.treeType = treeType;

			tvSections = new TreeView();
			tvSections.Name = "tvSections";
			tvSections.HideSelection = false;
			tvSections.Location = new Point(10, 10);
			tvSections.Size = new Size(340, 320);
			tvSections.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			tvSections.AfterSelect += delegate { OKButton.Enabled = GetSelection() != null; };
			tvSections.DoubleClick += delegate { if (OKButton.Enabled) OKButton.PerformClick(); };
			Controls.Add(tvSections);
			OKButton.Enabled = false;
		}

		public JoinInfo JoinInfo { get; set; }

		public string Field { get; set; }

		/// <summary>
		/// Fills the tree and selects the node of the current JoinInfo and Field.
		/// </summary>
		public void InitDialog(List<JoinInfo> joins)
		{
			tvSections.Nodes.Clear();
			if (joins == null)
				return;

			foreach (JoinInfo join in joins)
			{
				TreeNode joinNode = tvSections.Nodes.Add(join.Description);
				joinNode.Tag = join;
				if (join == JoinInfo && treeType != SectionTreeType.Field)
					tvSections.SelectedNode = joinNode;

				if (treeType == SectionTreeType.Field && join.Section != null)
				{
					foreach (SectionField field in join.Section.Fields)
					{
						TreeNode fieldNode = joinNode.Nodes.Add(field.Name);
						fieldNode.Tag = field.Name;
						if (join == JoinInfo && field.Name == Field)
							tvSections.SelectedNode = fieldNode;
					}
				}
			}
		}

		/// <summary>
		/// The node that can be taken: a join, or for a field tree a field.
		/// </summary>
		private TreeNode GetSelection()
		{
			TreeNode node = tvSections.SelectedNode;
			if (node == null)
				return null;

			return ((treeType == SectionTreeType.Field) == (node.Tag is string)) ? node : null;
		}

		protected override void Apply()
		{
			TreeNode node = GetSelection();
			if (treeType == SectionTreeType.Field)
			{
				JoinInfo = (JoinInfo)node.Parent.Tag;
				Field = (string)node.Tag;
			}
			else
			{
				JoinInfo = (JoinInfo)node.Tag;
			}
		}
	}
}
