/*
 * Lists data member names in a borderless tree for a drop-down editor, with a fixed "none" node at
 * index 0. Clicking any node closes the drop-down through the editor service, and SetSelection
 * highlights the node whose text matches the current value.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace CalleFen.Platform.WinForms.Controls
{

	internal sealed class DataMemberList : TreeView
	{
		private IWindowsFormsEditorService service;
		private ImageList imageList;

		public DataMemberList(IWindowsFormsEditorService service)
		{
			InitializeComponent();
			this.service = service;
			this.Nodes.Add(new NoneNode());
		}

		protected override void OnNodeMouseClick(TreeNodeMouseClickEventArgs e)
		{
			base.OnNodeMouseClick(e);
			service.CloseDropDown();
		}

		public void AddDataMember(string dataMember)
		{
			TreeNode dataMemberNode = new TreeNode(dataMember);
			dataMemberNode.ImageKey = dataMemberNode.SelectedImageKey = Resources.Binding_DataMemberNode;
			Nodes.Add(dataMemberNode);
		}

		public void SetSelection(string value)
		{
			if (value != null)
			{
				// The none text maps straight to the first node, which the constructor adds before
				// any data member.
				if (value == Resources.DataSource_None)
				{
					SelectedNode = Nodes[0];
					return;
				}
				else
				{
					// Matching is ordinal, so case must agree; a null value or a name with no node
					// leaves the selection unchanged.
					foreach (TreeNode node in Nodes)
					{
						if (String.CompareOrdinal(node.Text, value) == 0)
						{
							SelectedNode = node;
							return;
						}
					}
				}
			}
		}

		private sealed class NoneNode : TreeNode
		{
			public NoneNode()
			{
				ImageKey = SelectedImageKey = Resources.Binding_NoneNode;
				Text = Resources.DataSource_None;
			}
		}

		private void InitializeComponent()
		{
			imageList = new ImageList();
			imageList.Images.Add(Resources.Binding_NoneNode, Resources.Icon_None);
			imageList.Images.Add(Resources.Binding_DataMemberNode, Resources.Icon_Field);
			this.BorderStyle = BorderStyle.None;
			this.HotTracking = true;
			this.ImageList = imageList;
			this.ShowRootLines = false;
		}
	}
}
