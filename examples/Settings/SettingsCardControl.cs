using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CalleFen.Platform.CardHost;
using CalleFen.Platform.Cards.Extensibility;
using CalleFen.Platform.Cards.Extensibility.UI;
using CalleFen.Platform.Cards.ObjectModel.SettingsCard;
using CalleFen.Platform.WinForms;

namespace CalleFen.Examples.Settings
{
	/// <summary>
	/// The control of the settings card (its definition names this class as its ProgID): the window of
	/// the card project's settings. It makes the extensions that the card's rows name (from the plug-in
	/// assemblies), shows their trees with the page and the tasks of the node chosen, applies the pages
	/// opened and saves the card (OK, Apply), and on closing asks each extension whether the window may
	/// close, tells it the window closes and keeps the strongest restart they need.
	/// </summary>
	public class SettingsCardControl : CardControl, ITaskService
	{
		/// <summary>The assemblies the extensions' types are looked for in.</summary>
		public static readonly string[] PlugIns = { "CalleFen.Platform.Settings" };

		public SettingsCardControl()
		{
			Tree = new TreeView { Dock = DockStyle.Left, Width = 200, HideSelection = false, ShowNodeToolTips = true, ImageList = new ImageList() };
			Tree.BeforeExpand += (sender, e) => FillChildren(e.Node);
			Tree.AfterSelect += (sender, e) => ShowPage((ExtensionNode)e.Node.Tag);
			PagePanel = new Panel { Dock = DockStyle.Fill };
			TaskPanel = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
			FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft };
			ApplyButton = new Button { Text = "Apply" };
			ApplyButton.Click += (sender, e) => ApplyChanges();
			Button ok = new Button { Text = "OK" };
			ok.Click += (sender, e) => { if (ApplyChanges()) Close(); };
			Button cancel = new Button { Text = "Cancel" };
			cancel.Click += (sender, e) => Close();
			buttons.Controls.AddRange(new Control[] { cancel, ApplyButton, ok });
			Controls.AddRange(new Control[] { PagePanel, TaskPanel, new Splitter { Dock = DockStyle.Left }, Tree, buttons });
			Size = new Size(720, 480);
		}

		public TreeView Tree { get; private set; }

		/// <summary>The panel the chosen node's page is shown in.</summary>
		public Panel PagePanel { get; private set; }

		/// <summary>The chosen node's tasks, one link each.</summary>
		public FlowLayoutPanel TaskPanel { get; private set; }

		public Button ApplyButton { get; private set; }

		/// <summary>The extensions, by their sequence; read-only when the card is opened read-only.</summary>
		public ReadOnlyCollection<Extension> Extensions { get; private set; }

		/// <summary>What the settings saved need before they take effect, once the window has closed.</summary>
		public RestartRequirement RestartRequirement { get; private set; }

		private bool ReadOnly
		{
			get { return ActivateMode == ActivateMode.ReadOnly; }
		}

		protected override void OnCardActivated(CardActivatedEventArgs e)
		{
			base.OnCardActivated(e);
			if (Extensions != null)
				return;
			// The changes are kept until OK or Apply saves them in one batch; read-only, until the window
			// drops them on closing.
			CardData.BeginUpdate();
			Extensions = LoadExtensions();
			foreach (Extension extension in Extensions)
				Tree.Nodes.Add(CreateTreeNode(extension.Node));
			if (Tree.Nodes.Count > 0)
				Tree.SelectedNode = Tree.Nodes[0];
		}

		/// <summary>
		/// The extensions of the card's rows whose types the plug-in assemblies hold, each made with its
		/// public constructor and initialized with its row; a row of a type the host lacks is left out.
		/// </summary>
		private ReadOnlyCollection<Extension> LoadExtensions()
		{
			Assembly[] plugIns = PlugIns.Select(Assembly.Load).ToArray();
			List<Extension> extensions = new List<Extension>();
			foreach (ExtensionInfo info in ExtensionInfo.FromSettingsCard(CardData))
			{
				Type type = plugIns.Select(a => a.GetType(info.TypeName)).FirstOrDefault(t => t != null);
				if (type == null || !typeof(Extension).IsAssignableFrom(type))
					continue;
				Extension extension = (Extension)Activator.CreateInstance(type);
				extension.Initialize(info, this, ReadOnly);
				extensions.Add(extension);
			}
			return extensions.OrderBy(x => x.Sequence).ToList().AsReadOnly();
		}

		private TreeNode CreateTreeNode(ExtensionNode node)
		{
			TreeNode treeNode = new TreeNode(node.Text) { Tag = node, ToolTipText = node.TooltipText };
			if (node.SmallImage != null)
			{
				string key = Tree.ImageList.Images.Count.ToString();
				Tree.ImageList.Images.Add(key, node.SmallImage);
				treeNode.ImageKey = treeNode.SelectedImageKey = key;
			}
			// The children are made when the node is first expanded.
			if (node.HasChildren)
				treeNode.Nodes.Add(new TreeNode());
			return treeNode;
		}

		private void FillChildren(TreeNode treeNode)
		{
			if (treeNode.Nodes.Count != 1 || treeNode.Nodes[0].Tag != null)
				return;
			treeNode.Nodes.Clear();
			foreach (ExtensionNode child in ((ExtensionNode)treeNode.Tag).Nodes)
				treeNode.Nodes.Add(CreateTreeNode(child));
		}

		private void ShowPage(ExtensionNode node)
		{
			ExtensionPage page = node.Page;
			page.Dock = DockStyle.Fill;
			PagePanel.Controls.Clear();
			PagePanel.Controls.Add(page);
			TaskPanel.Controls.Clear();
			foreach (TaskAction task in node.Tasks.OfType<TaskAction>())
			{
				LinkLabel link = new LinkLabel { Text = task.Name, AutoSize = true, Tag = task };
				link.LinkClicked += (sender, e) => ((TaskAction)((Control)sender).Tag).PerformClick();
				TaskPanel.Controls.Add(link);
			}
		}

		/// <summary>
		/// Applies every page opened and saves the card (OK, Apply); read-only, nothing. A page that
		/// refuses its values is shown and nothing is saved (false).
		/// </summary>
		public bool ApplyChanges()
		{
			if (ReadOnly)
				return true;
			ExtensionNode refusing = Extensions.Select(x => x.ApplyChanges()).FirstOrDefault(n => n != null);
			if (refusing != null)
			{
				SelectNode(refusing);
				return false;
			}
			CardData.EndUpdate();
			CardData.BeginUpdate();
			return true;
		}

		protected override void OnCardClosing(CardClosingEventArgs e)
		{
			base.OnCardClosing(e);
			Extension refusing = Extensions.FirstOrDefault(x => !x.CanBeClosed.CanBeClosed);
			if (refusing != null)
			{
				ShowMessage(refusing.CanBeClosed.Reason, "Settings", MessageType.Warning, MessageButtons.Ok);
				e.ActionFlags = ActionFlags.None;
				return;
			}
			foreach (Extension extension in Extensions)
				extension.CloseWindow(this, true);
			RestartRequirement = Extensions.Select(x => x.RestartRequirement).DefaultIfEmpty().Max();
			// What was not applied is dropped.
			if (CardData.InUpdate)
				CardData.CancelUpdate();
		}

		protected override object GetService(Type serviceType)
		{
			if (serviceType == typeof(ITaskService))
				return this;
			return base.GetService(serviceType);
		}

		#region ITaskService

		/// <summary>
		/// Shows a page of that type over the node in a modal dialog: OK applies it, Cancel reads the
		/// node's settings object back from its group.
		/// </summary>
		public DialogResult ShowPageDialog(ExtensionNode node, Type pageType)
		{
			ExtensionPage page = node.OpenPage(pageType);
			using (Form dialog = new Form { Text = node.Text, ClientSize = new Size(480, 400), StartPosition = FormStartPosition.CenterParent, ShowInTaskbar = false, MinimizeBox = false, MaximizeBox = false })
			{
				Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
				Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
				FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft };
				buttons.Controls.AddRange(new Control[] { cancel, ok });
				page.Dock = DockStyle.Fill;
				dialog.Controls.AddRange(new Control[] { page, buttons });
				dialog.AcceptButton = ok;
				dialog.CancelButton = cancel;
				DialogResult result = dialog.ShowDialog(this);
				IPropertyObjectHolder holder = node as IPropertyObjectHolder;
				if (result == DialogResult.OK)
					page.Apply();
				else if (holder != null)
					holder.PropertyObject.Deserialize();
				return result;
			}
		}

		/// <summary>Shows the node's page: its tree node is expanded to and chosen.</summary>
		public void SelectNode(ExtensionNode node)
		{
			Stack<ExtensionNode> path = new Stack<ExtensionNode>();
			for (ExtensionNode next = node; next != null; next = next.Parent)
				path.Push(next);
			TreeNodeCollection nodes = Tree.Nodes;
			TreeNode found = null;
			while (path.Count > 0)
			{
				ExtensionNode next = path.Pop();
				found = nodes.Cast<TreeNode>().FirstOrDefault(t => t.Tag == next);
				if (found == null)
					return;
				if (path.Count > 0)
				{
					found.Expand();
					nodes = found.Nodes;
				}
			}
			Tree.SelectedNode = found;
		}

		#endregion
	}
}
