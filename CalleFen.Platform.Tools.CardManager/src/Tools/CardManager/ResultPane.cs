/*
 * Shows in a list the result items of whichever node the hierarchy service selects, and exposes
 * the list's selection through IResultViewItemService. Initialize takes the hierarchy service from
 * the provider and subscribes to its SelectionChanged; each change clears the list and refills it
 * when the node is an IResultViewItemProvider. Every ListViewItem carries its IResultViewItem in
 * Tag, which Selection, right-click and double-click read back. Right-click shows the first
 * selected item's context menu, and double-click invokes its default command through
 * IMenuCommandService, each only when that item has the ID.
 */
namespace CalleFen.Platform.Tools.CardManager {
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;

	using CalleFen.Platform.Tools.CardManager.Extensibility;

	using Resources = CalleFen.Platform.Tools.CardManager.Properties.CardManagerResources;
	using IMenuCommandService = System.ComponentModel.Design.IMenuCommandService;

	internal sealed class ResultPane : UserControl, IResultViewItemService {
		private IServiceProvider serviceProvider;
		private IHierarchyService hierarchyService;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ListView lvResultView;

		public ResultPane() {
			InitializeComponent();
		}

		#region IResultViewItemService Members

		public void Initialize(IServiceProvider serviceProvider) {
			if (serviceProvider == null)
				throw Error.ArgumentNull("serviceProvider");

			this.serviceProvider = serviceProvider;

			hierarchyService = ServiceUtil.GetService<IHierarchyService>(serviceProvider);
			// The list stays empty until this subscription is in place, so Initialize must run
			// before any node selection.
			hierarchyService.SelectionChanged += hierarchyService_SelectionChanged;
		}

		/// <summary>
		/// Each read builds a new snapshot list, so later list changes do not alter a returned
		/// collection.
		/// </summary>
		public ReadOnlyCollection<IResultViewItem> Selection {
			get {
				List<IResultViewItem> list = new List<IResultViewItem>();

				foreach (ListViewItem item in lvResultView.SelectedItems)
					list.Add((IResultViewItem) item.Tag);

				return list.AsReadOnly();
			}
		}

		public event EventHandler SelectionChanged;

		#endregion

		private void OnSelectionChanged() {
			if (SelectionChanged != null)
				SelectionChanged(this, EventArgs.Empty);
		}

		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
				// Nulling components makes a second Dispose skip disposing them again.
				components = null;
			}
			base.Dispose(disposing);
		}

		#region Private Members

		private ListViewItem CreateListViewItem(IResultViewItem item) {
			ListViewItem viewItem = new ListViewItem(item.Caption);
			viewItem.Tag = item;
			return viewItem;
		}

		#endregion

		#region Event handlers

		private void hierarchyService_SelectionChanged(object sender, HierarchyEventArgs e) {
			lvResultView.Items.Clear();
			// A node that does not provide result items leaves the list empty.
			IResultViewItemProvider provider = e.Node as IResultViewItemProvider;

			if (provider != null) {
				foreach (IResultViewItem item in provider.GetResultViewItems(e.Node))
					lvResultView.Items.Add(CreateListViewItem(item));
			}
		}

		private void lvResultView_SelectedIndexChanged(object sender, EventArgs e) {
			OnSelectionChanged();
		}

		private void lvResultView_MouseUp(object sender, MouseEventArgs e) {
			if ((e.Button == MouseButtons.Right) && (lvResultView.SelectedItems.Count > 0)) {
				Point position = new Point(e.X, e.Y);
				// With several items selected, only the first in the list's ascending sort order
				// decides the menu.
				IResultViewItem resultItem = ((IResultViewItem)(lvResultView.SelectedItems[0].Tag));
				
				if (resultItem.ContextMenuID != null) {
					IMenuCommandService commandService = ServiceUtil.GetService<IMenuCommandService>(serviceProvider);
					// Converted to screen coordinates, which ShowContextMenu expects.
					position = this.PointToScreen(position);
					commandService.ShowContextMenu(resultItem.ContextMenuID, position.X, position.Y);
				}
			}
		}

		private void lvResultView_DoubleClick(object sender, EventArgs e) {
			if (lvResultView.SelectedItems.Count > 0) {
				IResultViewItem resultItem = ((IResultViewItem)(lvResultView.SelectedItems[0].Tag));

				if (resultItem.DefaultCommandID != null) {
					IMenuCommandService commandService = ServiceUtil.GetService<IMenuCommandService>(serviceProvider);
					commandService.GlobalInvoke(resultItem.DefaultCommandID);
				}
			}
		}
		#endregion

		#region Component Designer generated code
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ResultPane));
			this.lvResultView = new System.Windows.Forms.ListView();
			this.SuspendLayout();
			// 
			// lvResultView
			// 
			resources.ApplyResources(this.lvResultView, "lvResultView");
			this.lvResultView.HideSelection = false;
			this.lvResultView.Name = "lvResultView";
			this.lvResultView.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.lvResultView.UseCompatibleStateImageBehavior = false;
			this.lvResultView.View = System.Windows.Forms.View.List;
			this.lvResultView.SelectedIndexChanged += new System.EventHandler(this.lvResultView_SelectedIndexChanged);
			this.lvResultView.DoubleClick += new System.EventHandler(this.lvResultView_DoubleClick);
			this.lvResultView.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lvResultView_MouseUp);
			// 
			// ResultPane
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.lvResultView);
			this.Name = "ResultPane";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
