using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace CalleFen.Platform.Cards.Extensibility.UI
{
	/// <summary>
	/// The page of a node that lists its child nodes (their large images and texts), in the groups of
	/// the grouping chosen among the page's groupings; opening one shows its page.
	/// </summary>
	public class ExtensionHomePage : ExtensionPage
	{
		private static readonly ExtensionPageGrouping emptyGrouping = new ExtensionPageGrouping(String.Empty, String.Empty);

		private ComboBox groupingBox;
		private ListView nodeList;
		private ExtensionPageGrouping grouping = emptyGrouping;

		/// <summary>Raised after a grouping is chosen and its groups made, before the list shows them.</summary>
		public event EventHandler GroupingChanged;

		/// <summary>The grouping that puts no node in a group.</summary>
		public static ExtensionPageGrouping EmptyGrouping
		{
			get { return emptyGrouping; }
		}

		/// <summary>The grouping shown.</summary>
		public ExtensionPageGrouping Grouping
		{
			get { return grouping; }
			set
			{
				grouping = value ?? emptyGrouping;
				ExtensionNodeGroup[] groups = GetGroups(grouping) ?? new ExtensionNodeGroup[0];
				foreach (ExtensionNode node in ExtensionNode.Nodes)
					node.Group = null;
				if (GroupingChanged != null)
					GroupingChanged(this, EventArgs.Empty);
				FillList(groups);
			}
		}

		/// <summary>The list of the child nodes.</summary>
		public ListView NodeList
		{
			get { return nodeList; }
		}

		protected virtual ExtensionPageGrouping[] Groupings
		{
			get { return new ExtensionPageGrouping[0]; }
		}

		/// <summary>The groups of a grouping; null when it has none.</summary>
		protected virtual ExtensionNodeGroup[] GetGroups(ExtensionPageGrouping grouping)
		{
			return null;
		}

		protected override void Initialize(ExtensionNode extensionNode)
		{
			base.Initialize(extensionNode);
			ExtensionPageGrouping[] groupings = Groupings ?? new ExtensionPageGrouping[0];
			nodeList = new ListView { Dock = DockStyle.Fill, View = View.LargeIcon, MultiSelect = false, ShowItemToolTips = true, LargeImageList = new ImageList { ImageSize = new Size(32, 32), ColorDepth = ColorDepth.Depth32Bit } };
			nodeList.ItemActivate += (sender, e) => OpenNode();
			groupingBox = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList, Visible = groupings.Length > 0 };
			groupingBox.Items.AddRange(groupings);
			Controls.Add(nodeList);
			Controls.Add(groupingBox);
			if (groupings.Length > 0)
			{
				groupingBox.SelectedIndex = 0;
				groupingBox.SelectedIndexChanged += (sender, e) => Grouping = (ExtensionPageGrouping)groupingBox.SelectedItem;
			}
			Grouping = groupings.FirstOrDefault();
		}

		private void FillList(ExtensionNodeGroup[] groups)
		{
			nodeList.BeginUpdate();
			nodeList.Items.Clear();
			nodeList.Groups.Clear();
			foreach (ExtensionNodeGroup group in groups)
				nodeList.Groups.Add(group.Name, group.Text);
			foreach (ExtensionNode node in ExtensionNode.Nodes)
			{
				if (node.LargeImage != null && !nodeList.LargeImageList.Images.ContainsKey(node.Name))
					nodeList.LargeImageList.Images.Add(node.Name, node.LargeImage);
				ListViewItem item = new ListViewItem(node.Text, node.Name) { Tag = node, ToolTipText = node.TooltipText };
				if (node.Group != null)
					item.Group = nodeList.Groups[node.Group.Name];
				nodeList.Items.Add(item);
			}
			nodeList.EndUpdate();
		}

		private void OpenNode()
		{
			ITaskService taskService = (ITaskService)GetService(typeof(ITaskService));
			if (taskService != null && nodeList.SelectedItems.Count > 0)
				taskService.SelectNode((ExtensionNode)nodeList.SelectedItems[0].Tag);
		}
	}
}
