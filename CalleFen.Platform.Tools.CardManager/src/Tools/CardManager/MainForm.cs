/*
 * Shows the main window and serves as the service provider for extensions, panes and editors. The
 * constructor fills a ServiceContainer, loads the main command table and command set, and has
 * ExtensionManager load the extensions before the menu bar is built. A dictionary keyed by node Id
 * maps each HierarchyNode to its TreeNode, and the TreeNode's Tag points back to the node.
 * AddChildren, Remove and the lookups keep the two in step. A change of selection first applies
 * the open editor's changes, then shows the new node's editor and raises SelectionChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Configuration;
using System.Drawing;
using System.Windows.Forms;

using CalleFen.Platform.Tools.CardManager.Extensibility;
using CalleFen.Platform.Tools.CardManager.Extensibility.Commands;
using CalleFen.Platform.Tools.CardManager.MetadataEditor;

namespace CalleFen.Platform.Tools.CardManager
{
	using Resources = CalleFen.Platform.Tools.CardManager.Properties.CardManagerResources;

	/// <summary>
	/// The main window: the menu bar built from the command tables, the hierarchy on the left, the
	/// result list and the editor of the selected node on the right. It is the service provider
	/// that the extensions, panes and editors are given; services that an extension adds go into
	/// its IServiceContainer. While an editor is shown it is also offered as IEditorControl.
	/// </summary>
	internal sealed class MainForm : Form, IServiceProvider, IHierarchyService, IEditorControlHost, IProgressViewer
	{
		private readonly ServiceContainer services;
		private readonly ExtensionMenuCommandService menuCommandService;
		private readonly ExtensionManager extensionManager;
		/// <summary>
		/// A duplicate Id replaces the earlier entry. Lookups by GetTreeNode throw
		/// KeyNotFoundException for a node that was never added or has been removed.
		/// </summary>
		private readonly Dictionary<Guid, TreeNode> treeNodes = new Dictionary<Guid, TreeNode>();
		/// <summary>
		/// Only ShowEditor and CloseEditor set this. It is null while no editor is shown.
		/// </summary>
		private IEditorControl activeEditor;
		/// <summary>
		/// Kept so the previous shortcut menu is disposed when the next one opens.
		/// </summary>
		private ContextMenuStrip contextMenu;
		/// <summary>
		/// False between BeginShowProgress and EndShowProgress.
		/// </summary>
		private bool isReady = true;

		private MenuStrip menuStrip;
		private SplitContainer splitMain;
		private SplitContainer splitRight;
		private TreeView tvHierarchy;
		private ResultPane resultPane;
		private Label lblEditorCaption;
		private Panel pnlEditor;
		private StatusStrip statusStrip;
		private ToolStripStatusLabel lblStatus;
		private ToolStripProgressBar progressBar;

		public MainForm()
		{
			// Must run first, because resultPane is created here and registered below.
			InitializeComponent();

			services = new ServiceContainer();
			menuCommandService = new ExtensionMenuCommandService(this);
			// The container registers itself, so an extension can add services of its own.
			services.AddService(typeof(IServiceContainer), services);
			services.AddService(typeof(IMenuCommandService), menuCommandService);
			services.AddService(typeof(IHierarchyService), this);
			services.AddService(typeof(IResultViewItemService), resultPane);
			services.AddService(typeof(IEditorControlHost), this);
			services.AddService(typeof(IProgressViewer), this);
			resultPane.Initialize(this);

			menuCommandService.LoadCommandResources(null, typeof(MainForm).Namespace, "CommandTable.xml");
			// The reference is not kept, so anything this set provides must be set up by its
			// constructor.
			new MainCommandSet(this);

			extensionManager = new ExtensionManager(this, ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None));
			// Registered before LoadExtensions, so the extensions being loaded can already find
			// it.
			services.AddService(typeof(IExtensionManager), extensionManager);
			extensionManager.LoadExtensions();

			// Built after the extensions have loaded their command tables, so their items show.
			AddMenuItems(menuStrip.Items, MainCommands.MainMenu, false);
		}

		#region IServiceProvider Members

		object IServiceProvider.GetService(Type serviceType)
		{
			// Answered from the field rather than the container, so callers get the editor shown
			// now, or null.
			if (serviceType == typeof(IEditorControl))
				return activeEditor;

			return services.GetService(serviceType);
		}

		#endregion

		#region Menus

		/// <summary>
		/// Shows the items of a shortcut menu of the command tables at a screen position.
		/// </summary>
		public void ShowContextMenu(CommandID menuID, int x, int y)
		{
			if (contextMenu != null)
				contextMenu.Dispose();

			contextMenu = new ContextMenuStrip();
			AddMenuItems(contextMenu.Items, menuID, true);
			UpdateCommandStates(contextMenu.Items);
			contextMenu.Show(x, y);
		}

		/// <summary>
		/// Adds the items of a menu, with a separator between its groups where separators are
		/// wanted (not on the menu bar).
		/// </summary>
		private void AddMenuItems(ToolStripItemCollection menuItems, CommandID menuID, bool separateGroups)
		{
			// No separator goes before the first item, because group starts as null. If A and B
			// come from group G1 and C from G2, the menu reads A, B, separator, C.
			CommandID group = null;
			foreach (CommandTableItem item in menuCommandService.GetCommandItems(menuID, MenuType.Menu))
			{
				if (separateGroups && group != null && !group.Equals(item.Parent))
					menuItems.Add(new ToolStripSeparator());

				group = item.Parent;
				menuItems.Add(CreateMenuItem(item));
			}
		}

		private ToolStripMenuItem CreateMenuItem(CommandTableItem item)
		{
			ToolStripMenuItem menuItem = new ToolStripMenuItem(item.Text);
			menuItem.Tag = item;
			menuItem.ToolTipText = item.ToolTip;

			CommandButton button = item as CommandButton;
			if (button != null)
			{
				menuItem.Image = menuCommandService.GetCommandImage(button);
				// The command is found by ID when the item is clicked, so whatever command is
				// registered for that ID at that moment runs.
				menuItem.Click += delegate { menuCommandService.GlobalInvoke(button.ID); };
			}
			else
			{
				// A non-button item is a menu. Its items are built now, and their states are
				// refreshed each time its drop-down opens.
				AddMenuItems(menuItem.DropDownItems, item.ID, true);
				menuItem.DropDownOpening += delegate { UpdateCommandStates(menuItem.DropDownItems); };
			}

			return menuItem;
		}

		/// <summary>
		/// A button shows only while a command is registered for it, in the command's state.
		/// </summary>
		private void UpdateCommandStates(ToolStripItemCollection menuItems)
		{
			foreach (ToolStripItem menuItem in menuItems)
			{
				CommandButton button = menuItem.Tag as CommandButton;
				if (button != null)
				{
					MenuCommand command = menuCommandService.FindCommand(button.ID);
					// Available is the item's own setting. Visible would also depend on whether
					// its parent is shown.
					menuItem.Available = (command != null) && command.Visible;
					menuItem.Enabled = (command != null) && command.Enabled;
					((ToolStripMenuItem)menuItem).Checked = (command != null) && command.Checked;
				}
			}
		}

		#endregion

		#region IHierarchyService Members

		public HierarchyNode Selection
		{
			get { return (tvHierarchy.SelectedNode != null) ? (HierarchyNode)tvHierarchy.SelectedNode.Tag : null; }
		}

		public event EventHandler<HierarchyEventArgs> SelectionChanged;
		public event EventHandler<HierarchyEventArgs> PropertyChanged;
		public event EventHandler<HierarchyEventArgs> Expanded;
		public event EventHandler<HierarchyChildrenAddedEventArgs> ChildrenAdded;
		public event EventHandler<HierarchyChildrenRemovedEventArgs> ChildrenRemoved;

		public HierarchyNode Find(Guid nodeId)
		{
			TreeNode treeNode;
			return treeNodes.TryGetValue(nodeId, out treeNode) ? (HierarchyNode)treeNode.Tag : null;
		}

		public void Select(HierarchyNode node)
		{
			tvHierarchy.SelectedNode = GetTreeNode(node);
		}

		public void Expand(HierarchyNode node)
		{
			GetTreeNode(node).Expand();
		}

		public void Refresh(HierarchyNode node)
		{
			GetTreeNode(node).Text = node.Caption;

			if (PropertyChanged != null)
				PropertyChanged(this, new HierarchyEventArgs(node));
		}

		public void Remove(HierarchyNode node)
		{
			TreeNode treeNode = GetTreeNode(node);
			// An open editor of the removed node is closed without applying its changes.
			if (node == Selection)
				CloseEditor();

			// Unregister walks the whole TreeNode subtree, so descendants' Ids leave the map too.
			Unregister(treeNode);
			treeNode.Remove();
			// node.Parent itself stays set, which lets RemoveNode select the parent afterwards.
			if (node.Parent != null)
				node.Parent.ChildList.Remove(node);

			if (ChildrenRemoved != null)
				ChildrenRemoved(this, new HierarchyChildrenRemovedEventArgs(node.Parent));
		}

		/// <summary>
		/// Adds nodes under node, or at the top for a null node, each with the nodes of its
		/// content's children.
		/// </summary>
		public void AddChildren(HierarchyNode node, IEnumerable<HierarchyNode> children)
		{
			if (children == null)
				throw Error.ArgumentNull("children");

			// A null node means the top level. Any other node must already be registered, or
			// GetTreeNode throws.
			TreeNodeCollection treeNodeCollection = (node != null) ? GetTreeNode(node).Nodes : tvHierarchy.Nodes;
			foreach (HierarchyNode child in children)
			{
				child.Parent = node;
				if (node != null)
					node.ChildList.Add(child);

				TreeNode treeNode = new TreeNode(child.Caption);
				treeNode.Tag = child;
				treeNodes[child.Id] = treeNode;
				treeNodeCollection.Add(treeNode);

				// Recurses depth first, and every call raises ChildrenAdded once, at its end.
				// Adding one leaf L under P raises ChildrenAdded for L, then for P.
				AddChildren(child, child.CreateChildNodes());
			}

			if (ChildrenAdded != null)
				ChildrenAdded(this, new HierarchyChildrenAddedEventArgs(node));
		}

		private TreeNode GetTreeNode(HierarchyNode node)
		{
			if (node == null)
				throw Error.ArgumentNull("node");

			return treeNodes[node.Id];
		}

		private void Unregister(TreeNode treeNode)
		{
			treeNodes.Remove(((HierarchyNode)treeNode.Tag).Id);
			foreach (TreeNode child in treeNode.Nodes)
				Unregister(child);
		}

		#endregion

		#region IEditorControlHost Members

		/// <summary>
		/// Adds the node of an object that the editor has just added under the selected node's
		/// content.
		/// </summary>
		public void AddNode(object content)
		{
			HierarchyNode parent = Selection;
			// With no selection there is no node to add under, and this is refused like an
			// unsupported object.
			HierarchyNode child = (parent != null) ? parent.CreateChildNode(content) : null;
			if (child == null)
				throw Error.NotSupported(Resources.Error_NodeNotSupported);

			AddChildren(parent, new HierarchyNode[] { child });
			// Expanded so that the new node is visible.
			Expand(parent);
		}

		/// <summary>
		/// Removes the selected node, whose object the editor has just removed, and selects its
		/// parent.
		/// </summary>
		public void RemoveNode()
		{
			HierarchyNode node = Selection;
			if (node != null)
			{
				Remove(node);
				// A top-level node has no parent, so no new selection is made here.
				if (node.Parent != null)
					Select(node.Parent);
			}
		}

		#endregion

		#region IProgressViewer Members

		public void BeginShowProgress(string caption)
		{
			isReady = false;
			lblStatus.Text = caption;
			progressBar.Value = 0;
			progressBar.Visible = true;
			Cursor = Cursors.WaitCursor;
			// Repaints the status strip at once, so the caption shows before the work starts.
			statusStrip.Refresh();
		}

		public void ShowProgress(int percent)
		{
			// Clamped to the bar's range: -5 gives 0 and 150 gives 100.
			progressBar.Value = Math.Max(0, Math.Min(100, percent));
		}

		public void EndShowProgress()
		{
			progressBar.Visible = false;
			lblStatus.Text = string.Empty;
			Cursor = Cursors.Default;
			isReady = true;
		}

		public bool IsReady
		{
			get { return isReady; }
		}

		public void ErrorNotify(Exception ex)
		{
			UIServiceHelper.ShowError(this, ex);
		}

		#endregion

		#region Editor

		/// <summary>
		/// Applies the shown editor's changes to its object. False when the editor refused them
		/// (it has shown why).
		/// </summary>
		private bool ApplyEditor()
		{
			// An absent or unchanged editor counts as success, so the selection may move.
			if (activeEditor == null || !activeEditor.IsChanged)
				return true;

			if (!activeEditor.SaveChanges())
				return false;

			// Cleared only after SaveChanges succeeds. Refresh then updates the node's caption and
			// raises PropertyChanged.
			activeEditor.IsChanged = false;
			if (Selection != null)
				Refresh(Selection);

			return true;
		}

		private void ShowEditor(HierarchyNode node)
		{
			// The old editor always closes, even when the new node has no editor.
			CloseEditor();

			IEditorControl editor = (node != null) ? node.CreateEditor() : null;
			if (editor != null)
			{
				// The editor gets the form as its service provider before SetContent hands it the
				// node's object.
				editor.Initialize(this);
				editor.SetContent(node.Content);
				editor.PropertyChanged += editor_PropertyChanged;

				// Every editor must be a Control. Any other editor throws InvalidCastException
				// here.
				Control control = (Control)editor;
				control.Dock = DockStyle.Fill;
				pnlEditor.Controls.Add(control);
				activeEditor = editor;
				UpdateEditorCaption();
			}
		}

		private void CloseEditor()
		{
			if (activeEditor != null)
			{
				activeEditor.PropertyChanged -= editor_PropertyChanged;
				Control control = (Control)activeEditor;
				activeEditor = null;
				pnlEditor.Controls.Remove(control);
				control.Dispose();
			}

			UpdateEditorCaption();
		}

		private void UpdateEditorCaption()
		{
			// An editor captioned "Orders" with unsaved changes shows "Orders *".
			lblEditorCaption.Text = (activeEditor == null) ? string.Empty :
				activeEditor.Caption + (activeEditor.IsChanged ? " *" : string.Empty);
		}

		private void editor_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			UpdateEditorCaption();
		}

		#endregion

		#region Event handlers

		private void tvHierarchy_BeforeSelect(object sender, TreeViewCancelEventArgs e)
		{
			// A node whose changes are refused keeps the selection, so they are not lost.
			if (!ApplyEditor())
				e.Cancel = true;
		}

		private void tvHierarchy_AfterSelect(object sender, TreeViewEventArgs e)
		{
			HierarchyNode node = (HierarchyNode)e.Node.Tag;
			ShowEditor(node);

			if (SelectionChanged != null)
				SelectionChanged(this, new HierarchyEventArgs(node));
		}

		private void tvHierarchy_AfterExpand(object sender, TreeViewEventArgs e)
		{
			if (Expanded != null)
				Expanded(this, new HierarchyEventArgs((HierarchyNode)e.Node.Tag));
		}

		private void tvHierarchy_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				// Setting SelectedNode runs BeforeSelect, which can cancel. Then Selection stays
				// on the old node, and no menu opens.
				tvHierarchy.SelectedNode = e.Node;
				// The shortcut menu of a node is its editor's.
				if (activeEditor != null && Selection == e.Node.Tag)
				{
					// e.Location is in tree-view coordinates, and the menu needs screen
					// coordinates.
					Point position = tvHierarchy.PointToScreen(e.Location);
					activeEditor.ShowContextMenu(position.X, position.Y);
				}
			}
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			// Base raises FormClosing handlers first. The extensions are asked only when nothing
			// has cancelled yet.
			base.OnFormClosing(e);

			if (!e.Cancel)
				extensionManager.UnloadExtensions(e);
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			// Closes the editor without applying its changes before the extensions are disposed.
			CloseEditor();
			extensionManager.Dispose();
			base.OnFormClosed(e);
		}

		#endregion

		/// <summary>
		/// The menu strip is added last, so it docks outermost at the top, above the status strip
		/// and the filled split area. SplitterDistance is set after PerformLayout, once the
		/// containers have their size.
		/// </summary>
		private void InitializeComponent()
		{
			this.menuStrip = new MenuStrip();
			this.splitMain = new SplitContainer();
			this.splitRight = new SplitContainer();
			this.tvHierarchy = new TreeView();
			this.resultPane = new ResultPane();
			this.lblEditorCaption = new Label();
			this.pnlEditor = new Panel();
			this.statusStrip = new StatusStrip();
			this.lblStatus = new ToolStripStatusLabel();
			this.progressBar = new ToolStripProgressBar();
			this.SuspendLayout();

			this.menuStrip.Name = "menuStrip";

			this.tvHierarchy.Dock = DockStyle.Fill;
			this.tvHierarchy.HideSelection = false;
			this.tvHierarchy.Name = "tvHierarchy";
			this.tvHierarchy.BeforeSelect += new TreeViewCancelEventHandler(this.tvHierarchy_BeforeSelect);
			this.tvHierarchy.AfterSelect += new TreeViewEventHandler(this.tvHierarchy_AfterSelect);
			this.tvHierarchy.AfterExpand += new TreeViewEventHandler(this.tvHierarchy_AfterExpand);
			this.tvHierarchy.NodeMouseClick += new TreeNodeMouseClickEventHandler(this.tvHierarchy_NodeMouseClick);

			this.resultPane.Dock = DockStyle.Fill;
			this.resultPane.Name = "resultPane";

			this.lblEditorCaption.Dock = DockStyle.Top;
			this.lblEditorCaption.Height = 20;
			this.lblEditorCaption.Font = new Font(this.Font, FontStyle.Bold);
			this.lblEditorCaption.Name = "lblEditorCaption";

			this.pnlEditor.AutoScroll = true;
			this.pnlEditor.Dock = DockStyle.Fill;
			this.pnlEditor.Name = "pnlEditor";

			this.splitRight.Dock = DockStyle.Fill;
			this.splitRight.Orientation = Orientation.Horizontal;
			this.splitRight.Name = "splitRight";
			this.splitRight.Panel1.Controls.Add(this.resultPane);
			this.splitRight.Panel2.Controls.Add(this.pnlEditor);
			this.splitRight.Panel2.Controls.Add(this.lblEditorCaption);

			this.splitMain.Dock = DockStyle.Fill;
			this.splitMain.Name = "splitMain";
			this.splitMain.Panel1.Controls.Add(this.tvHierarchy);
			this.splitMain.Panel2.Controls.Add(this.splitRight);

			this.progressBar.Visible = false;
			this.statusStrip.Items.AddRange(new ToolStripItem[] { this.lblStatus, this.progressBar });
			this.statusStrip.Name = "statusStrip";

			this.ClientSize = new Size(1200, 800);
			this.Controls.Add(this.splitMain);
			this.Controls.Add(this.statusStrip);
			this.Controls.Add(this.menuStrip);
			this.MainMenuStrip = this.menuStrip;
			this.Name = "MainForm";
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = Resources.Caption_MainForm;
			this.ResumeLayout(false);
			this.PerformLayout();

			this.splitMain.SplitterDistance = 250;
			this.splitRight.SplitterDistance = 150;
		}
	}
}
