/*
 * Shows a breadcrumb bar for the owner's current NavigationPath and lets the user switch it to a
 * typed path. ChangePath turns the path's ancestor chain into buttons, and the drop-downs list
 * children from the owner's PathProvider. UpdateControls moves the leading crumbs into the root
 * button's drop-down when the row is too wide, and moves them back out when there is room again.
 * Clicking empty space or the root button swaps the crumbs for a combo box. Return parses the
 * box's text and sets owner.Path, while Escape or leaving the box rebuilds the crumbs from
 * owner.Path.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace CalleFen.Platform.WinForms.Controls
{
	internal sealed class NavigationPathToolStrip : ToolStrip
	{
		NavigationToolStrip owner;

		PathComboBoxItem comboBox;

		/// <summary>
		/// Set when Return commits, so that the Leave and LostFocus handlers do not also exit edit
		/// mode. StartEditMode clears it again.
		/// </summary>
		bool isComboBoxDirty;

		/// <exception cref="ArgumentNullException"></exception>
		public NavigationPathToolStrip(NavigationToolStrip owner)
		{
			if (owner == null)
				throw Error.ArgumentNull("owner");

			this.owner = owner;

			// Initialize component
			InitializeComponent();
		}

		public bool InEditMode
		{
			get
			{
				// The combo box has an Owner only while it sits in this strip's Items, and only
				// StartEditMode puts it there.
				return this.comboBox.Owner != null;
			}
		}

		#region Events

		protected override void OnResize(EventArgs e)
		{
            base.OnResize(e);

            // Keeps the edit box 2 px narrower than the strip, then fits the breadcrumbs to the
            // new width.
            this.comboBox.Width = this.Width - 2;
            this.UpdateControls();
        }

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);

			// A click that lands on no item, that is on the empty part of the row, opens edit
			// mode.
			if (this.GetItemAt(e.X, e.Y) == null && !InEditMode)
				StartEditMode();
		}

		protected override void OnMouseHover(EventArgs e)
		{
			base.OnMouseHover(e);

			Invalidate();
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);

			Invalidate();
		}

		#endregion

		public void ChangePath(NavigationPath newPath)
		{
			// Clearing also removes the combo box, so building crumbs always leaves edit mode.
			Items.Clear();

			if (newPath != null)
			{
				// Fills the box ahead of time, so that edit mode opens showing the full current
				// path.
				comboBox.Text = newPath.ToString();

				Stack<ToolStripItem> pathItems = new Stack<ToolStripItem>();

				NavigationPath temp = newPath;

				// A path with no parent has no crumbs to show, so the strip goes straight to the
				// text box.
				if (temp.Parent == null && !InEditMode)
					StartEditMode();

				// Walks up from newPath and pushes the crumbs onto a stack, so that popping them
				// later gives root-first order. A node with no children gets a plain button, and
				// any other node gets a split button. Example: for top > a > b with b a leaf, the
				// stack gets Final(b), Path(a), Root(a) pushed in that order, and they pop out as
				// Root, a, b.
				while (temp.Parent != null)
				{
					if (owner.PathProvider.GetChildren(temp).Count == 0)
					{
                        FinalPathItem fpItem = new FinalPathItem(this, temp);
                        fpItem.Click += this.OnPathItemClicked;

                        pathItems.Push(fpItem);
					}
					else
					{
                        PathItem pathItem = new PathItem(this, temp);
                        pathItem.ButtonClick += this.OnPathItemClicked;
                        pathItem.DropDownItemClicked += this.OnPathDropDownItemClicked;

                        pathItems.Push(pathItem);
                    }

                    // The node just below the top also gets an image-only root button. It is
                    // pushed last so that it shows first.
                    if (temp.Parent.Parent == null)
                    {
						RootPathItem rootItem = new RootPathItem(this, temp);

						// The icon comes from the full newPath, not from the node that this button
						// represents.
						rootItem.Image = owner.PathProvider.GetImage(newPath);
						rootItem.DisplayStyle = ToolStripItemDisplayStyle.Image;
						rootItem.Margin = new Padding(1, 0, 0, 0);
						rootItem.ButtonClick += this.OnPathItemClicked;
						rootItem.DropDownItemClicked += this.OnPathDropDownItemClicked;

						pathItems.Push(rootItem);
					}

					temp = temp.Parent;
				}

				int height = 0;

				while (pathItems.Count > 0)
				{
					ToolStripItem item = pathItems.Pop();
					item.Overflow = ToolStripItemOverflow.Never;
					item.Margin = new Padding(item.Margin.Left, 1, 0, 0);

					Items.Add(item);

					// Takes the tallest item plus 3 px. Example: items 22 and 24 px high give 27.
					height = height < item.Height + 3 ? item.Height + 3 : height;
				}	
				
				if (NavigationPathToolStripVisualStyleRenderer.IsSupported && height > 0)
                    Height = height;

				// Each item's auto-sized width is read before AutoSize is turned off, so the width
				// stays fixed. The height is set to the strip height minus 3.
				foreach (ToolStripItem item in Items)
				{
					int width = item.Width;
					int height1 = item.Height;

					item.AutoSize = false;

					item.Width = width;
					item.Height = this.Height - 3;

				}

				UpdateControls();
			}
		}

		/// <summary>
		/// Sums the widths of the items and compares the total with the strip width. It acts only
		/// on the first RootPathItem it finds and then stops.
		/// </summary>
		void UpdateControls()
		{
			int requiredWidth = 0;

			foreach (ToolStripItem item in this.Items)
				requiredWidth += item.Width;

			foreach (ToolStripItem item in Items)
			{
				if (item is RootPathItem)
				{
					RootPathItem rootItem = (RootPathItem)item;

					if (requiredWidth > this.Width)
					{
						int index = Items.IndexOf(rootItem) + 1;

						// When the root is followed by at most one crumb, there is nothing to
						// collapse.
						if (index >= Items.Count - 1)
							break;

						// Moves the crumbs just after the root into the root drop-down, from left
						// to right, until the row fits. Example: a 300 px strip with items
						// 30+120+120+100 needs 370, and moving the first 120 px crumb brings that
						// down to 250. The last crumb is never moved.
						while (requiredWidth > this.Width)
						{
							ToolStripItem tsitem = Items[index];

							if (Items.Count == index + 1)
							{
								requiredWidth = 0;
								break;
							}

							PathMenuItem pathItem = new PathMenuItem(this, ((IPathItem)tsitem).Path);

							// PathMenuItem compares by path, so the same path is never listed
							// twice. Each insert at position 0 fires DropDown_ItemAdded, which
							// pushes the item onto ExternalItems.
							if (!rootItem.DropDown.Items.Contains(pathItem))
								rootItem.DropDown.Items.Insert(0, pathItem);

							Items.Remove(tsitem);

							requiredWidth -= tsitem.Width; 
						}

						break;
					}
					else if (rootItem.ExternalItems.Count > 0)
					{
						int index = Items.IndexOf(rootItem);

						// Pops the most recently collapsed crumb first and inserts it right after
						// the root. This restores the crumbs in their original left-to-right
						// order.
						while (requiredWidth < this.Width)
						{
							if (rootItem.ExternalItems.Count == 0)
								break;

							PathMenuItem pathItem = rootItem.ExternalItems.Pop();
							PathItem item1 = new PathItem(this, pathItem.Path);
							item1.ButtonClick += this.OnPathItemClicked;
							item1.DropDownItemClicked += this.OnPathDropDownItemClicked;

							Items.Insert(index + 1, item1);
							// When the last collapsed entry goes, DropDown_ItemRemoved also takes
							// out the separator.
							rootItem.DropDown.Items.Remove(pathItem);

							requiredWidth += pathItem.Width;
						}
						break;
					}

					break;
				}
			}			
		}

		/// <summary>
		/// Offers the current path's children both as the combo box list and as its autocomplete
		/// source. Autocomplete is only set up when there is at least one child.
		/// </summary>
		void StartEditMode()
		{
			comboBox.Items.Clear();

			AutoCompleteStringCollection collection = new AutoCompleteStringCollection();
			
			foreach(NavigationPath path in owner.PathProvider.GetChildren(owner.Path))
            {
				collection.Add(path.ToString());
				comboBox.Items.Add(path.ToString());
			}

			Items.Clear();
			Items.Add(comboBox);

			if (collection.Count > 0)
			{
				comboBox.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
				comboBox.AutoCompleteSource = AutoCompleteSource.CustomSource;
				comboBox.AutoCompleteCustomSource = collection;
			}
			
			comboBox.Focus();
			isComboBoxDirty = false;
		}

		void CommitEditMode()
		{
			Items.Clear();

			if (!string.IsNullOrEmpty(comboBox.Text))
			{
				// An unparsable path, or one equal to the current path, just puts the crumbs back.
				// Any other path is handed to the owner.
				NavigationPath path = owner.PathProvider.ParsePath(comboBox.Text);	
				
				if (path != null && !path.Equals(owner.Path))
					owner.Path = path;
				else
                    ExitEditMode();
			}
		}

		void ExitEditMode()
		{
			Items.Clear();
			// Rebuilds the crumbs from the owner's path, which throws away any text typed into the
			// box.
			ChangePath(owner.Path);
		}

		/// <summary>
		/// Wires up the combo box but keeps it out of Items until edit mode starts. The flow layout
		/// without wrapping keeps all the crumbs on one row.
		/// </summary>
		void InitializeComponent()
		{
			//
			// comboBox
			//

			comboBox = new PathComboBoxItem();
			comboBox.KeyDown += this.OnComboBoxKeyDown;
			comboBox.LostFocus += this.OnComboBoxLostFocus;
			comboBox.ComboBox.PreviewKeyDown += this.OnComboBoxPreviewKeyDown;
			comboBox.ComboBox.Leave += this.OnComboBoxLeave;		

			comboBox.Overflow = ToolStripItemOverflow.Never;
			comboBox.AutoSize = false;

			// 
			// NavigationPathToolStrip
			// 
			this.SuspendLayout();

			if (NavigationPathToolStripVisualStyleRenderer.IsSupported)
				this.Renderer = new NavigationPathToolStripVisualStyleRenderer();
			else
				this.Renderer = new NavigationPathToolStripRenderer();

			this.TabIndex = 0;
			this.TabStop = true;
			this.GripStyle = ToolStripGripStyle.Hidden;
			this.LayoutStyle = ToolStripLayoutStyle.Flow;
			((FlowLayoutSettings)this.LayoutSettings).WrapContents = false;

			this.ResumeLayout(false);

		}

		void OnPathItemClicked(object sender, EventArgs e)
		{
			// The root button's own part opens edit mode. Clicking any other crumb navigates to
			// it.
			if (sender is RootPathItem)
			{
				if (!InEditMode)
					StartEditMode();
			}
			else
			{
				owner.Path = ((IPathItem)sender).Path;
			}
		}

		void OnPathDropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			// Navigates to the path of whichever drop-down entry was clicked.
			owner.Path = ((IPathItem)e.ClickedItem).Path;
		}

		void OnComboBoxKeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{
				isComboBoxDirty = true;

				e.Handled = true;
				CommitEditMode();
			}
			else if (e.KeyCode == Keys.Escape)
			{
				e.Handled = true;

				ExitEditMode();
			}
		}

		void OnComboBoxLeave(object sender, EventArgs e)
		{
			if (!isComboBoxDirty)
				ExitEditMode();
		}

		void OnComboBoxLostFocus(object sender, EventArgs e)
		{
			if (!isComboBoxDirty)
				ExitEditMode();
		}

		void OnComboBoxPreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
		{
			// Marks Tab, Escape and F4 as input keys, so they reach the combo box and are not
			// taken as dialog navigation keys.
			if (e.KeyCode == Keys.Tab || e.KeyCode == Keys.Escape || e.KeyCode == Keys.F4)
			{
				e.IsInputKey = true;
			}
		}

		[System.ComponentModel.DesignerCategory("Code")]
        sealed class PathComboBoxItem : ToolStripComboBox
        {
            public PathComboBoxItem()
			{
			}

			protected override bool IsInputKey(Keys keyData)
			{
				// Return has to count as an input key so that OnComboBoxKeyDown receives it and
				// can commit.
				if (this.Enabled && keyData == Keys.Return)
					return true;

				return base.IsInputKey(keyData);
			}
		}

		[System.ComponentModel.DesignerCategory("Code")]
        sealed class RootPathItem : ToolStripSplitButton, IPathItem
        {
            NavigationPathToolStrip parent;

			NavigationPath path;

			string text;

			bool isArrowHovered;

			/// <summary>
			/// True while Reset fills the drop-down, so that DropDown_ItemAdded does not take those
			/// entries for collapsed crumbs.
			/// </summary>
			bool internalEvents;

			/// <summary>
			/// Menu items for the provider root's children. They are built once and reused on every
			/// Reset.
			/// </summary>
			List<PathMenuItem> rootItems;

			/// <summary>
			/// Collapsed crumbs, with the most recently collapsed on top, so that they come back
			/// out in reverse order.
			/// </summary>
			Stack<PathMenuItem> externalItems;

			ToolStripSeparator separator = new ToolStripSeparator();

			public RootPathItem(NavigationPathToolStrip parent, NavigationPath path)
			{
				if (parent == null)
					throw Error.ArgumentNull("parent");

				if (path == null)
					throw Error.ArgumentNull("path");

				this.path = path;
				this.parent = parent;
				this.text = path.Name;
				this.DropDownButtonWidth = 15;

				this.DropDown.ItemAdded += DropDown_ItemAdded;
				this.DropDown.ItemRemoved += DropDown_ItemRemoved;

				this.externalItems = new Stack<PathMenuItem>();
				Reset();
			}

			protected override void OnDropDownShow(EventArgs e)
			{
				parent.SuspendLayout();
				this.DropDown.SuspendLayout();

				try
				{
					// Makes bold the first top-level entry that is a prefix of the current path.
					foreach (PathMenuItem item in rootItems)
					{
						if (parent.owner.Path.StartsWith(item.Path))
						{
							item.Font = new Font(item.Font, FontStyle.Bold);
							break;
						}
					}
				}
				finally
				{
					this.DropDown.ResumeLayout(false);
					parent.ResumeLayout();
				}

				base.OnDropDownShow(e);
			}

			protected override void OnMouseMove(MouseEventArgs e)
			{
				// Tracks whether the pointer is over the arrow part, so that the button can
				// repaint that part.
				if (this.DropDownButtonBounds.Contains(e.Location))
					IsArrowHovered = true;
				else
					IsArrowHovered = false;

				base.OnMouseMove(e);
			}	
		
			protected override bool ProcessDialogKey(Keys keyData)
			{
				// The Down arrow opens the closed drop-down from the keyboard.
				if (this.Enabled && !this.DropDown.Visible && keyData == Keys.Down)
				{
					this.ShowDropDown();
					return true;
				}

				return base.ProcessDialogKey(keyData);
			}

			protected override Point DropDownLocation
			{
				get
				{
					Point location = base.DropDownLocation;

					if (this.Owner != null && this.Owner is ToolStripDropDownMenu)
					{
						// Inside a menu, the drop-down is shifted by the arrow's width and dropped
						// below it. On the strip, it is shifted by the main button's width.
						// RightToLeft mirrors the X shift, and both cases lift it by 4 px.
						if (this.RightToLeft != RightToLeft.Yes)
							location.X -= this.DropDownButtonBounds.Width;
						else
							location.X += this.DropDownButtonBounds.Width;

						location.Y += this.DropDownButtonBounds.Height;
						location.Y -= 4;
					}
					else
					{
						if (this.RightToLeft != RightToLeft.Yes)
							location.X += this.ButtonBounds.Width;
						else
							location.X -= this.ButtonBounds.Width;

						location.Y -= 4;
					}

					return location;
				}
			}

            public NavigationPath Path
            {
                get { return path; }
            }

			public Stack<PathMenuItem> ExternalItems
			{
				get { return externalItems; }
			}

            public override string Text
            {
                get { return text; }
            }

            bool IsArrowHovered
			{
				set
				{
					// Repaints only when the value changes, not on every mouse move.
					if (this.isArrowHovered != value)
					{
						this.isArrowHovered = value;
						Invalidate();
					}
				}
			}

			public void Reset()
			{
				this.DropDown.SuspendLayout();

				try
				{
					internalEvents = true;

					this.externalItems.Clear();
					this.DropDown.Items.Clear();

					// Calculating root items only once
					if (this.rootItems == null)
					{
						this.rootItems = new List<PathMenuItem>();

						foreach (NavigationPath child in parent.owner.PathProvider.GetChildren(parent.owner.PathProvider.RootPath))
							this.rootItems.Add(new PathMenuItem(this.parent, child));
					}

					this.DropDown.Items.AddRange(this.rootItems.ToArray());
				}
				finally
				{
					this.DropDown.ResumeLayout();
					this.internalEvents = false;
				}
			}

			void DropDown_ItemAdded(object sender, ToolStripItemEventArgs e)
			{
				if (!internalEvents && !(e.Item is ToolStripSeparator))
				{
					if (!this.DropDown.Items.Contains(separator))
					{
						// The first collapsed crumb gets the separator placed just after it. Later
						// crumbs are inserted at the top, so the separator stays between them and
						// the top-level entries. Any entry added here other than a separator must
						// be a PathMenuItem.
						int index = this.DropDown.Items.IndexOf(e.Item) + 1;
						this.DropDown.Items.Insert(index, separator);
					}

					this.externalItems.Push((PathMenuItem)e.Item);
				}
			}

			void DropDown_ItemRemoved(object sender, ToolStripItemEventArgs e)
			{
				// Runs after each removal. ExternalItems is popped before the drop-down entry is
				// removed, so the count is already 0 when the last one goes.
				if (this.ExternalItems.Count == 0 && this.DropDown.Items.Contains(separator))
					this.DropDown.Items.Remove(separator);
			}
		}

		[System.ComponentModel.DesignerCategory("Code")]
        sealed class PathItem : ToolStripSplitButton, IPathItem
        {
            NavigationPathToolStrip parent;

			NavigationPath path;

			string text;

			bool isArrowHovered;

			public PathItem(NavigationPathToolStrip parent, NavigationPath path)
			{
				if (parent == null)
					throw Error.ArgumentNull("parent");

				if (path == null)
					throw Error.ArgumentNull("path");

				this.path = path;
				this.parent = parent;
				this.text = path.Name;
				this.DropDownButtonWidth = 15;
				// Caps the drop-down height at 396 px and keeps whatever maximum width it already
				// had.
				this.DropDown.MaximumSize = new Size(this.DropDown.MaximumSize.Width, 396);
			}

			protected override void OnDropDownShow(EventArgs e)
			{
				parent.SuspendLayout();
				this.DropDown.SuspendLayout();

				try
				{
					ToolStripItemCollection items = this.DropDownItems;

					// Children are fetched on the first opening only, and a null result leaves the
					// list empty.
					if (items.Count == 0)
					{
						IEnumerable<NavigationPath> children = parent.owner.PathProvider.GetChildren(this.path);

						if (children != null)
						{
							foreach (NavigationPath child in children)
								items.Add(new PathMenuItem(this.parent, child));
						}
					}

					// Makes bold the first child that is a prefix of the current path.
					for (int i = 0; i < items.Count; i++)
					{
						PathMenuItem item = (PathMenuItem)items[i];

						if (parent.owner.Path.StartsWith(item.Path))
						{
							item.Font = new Font(item.Font, FontStyle.Bold);
							break;
						}
					}
				}
				finally
				{
					this.DropDown.ResumeLayout(false);
					parent.ResumeLayout();
				}
			}	
		
			protected override void OnMouseMove(MouseEventArgs e)
			{
				if (this.DropDownButtonBounds.Contains(e.Location))
					IsArrowHovered = true;
				else
					IsArrowHovered = false;

				base.OnMouseMove(e);
			}	
		
			protected override bool ProcessDialogKey(Keys keyData)
			{
				if (this.Enabled && !this.DropDown.Visible && keyData == Keys.Down)
				{
					this.ShowDropDown();
					return true;
				}

				return base.ProcessDialogKey(keyData);
			}

			protected override Point DropDownLocation
			{
				get
				{
					Point location = base.DropDownLocation;

					if (this.Owner != null && this.Owner is ToolStripDropDownMenu)
					{
						if (this.RightToLeft != RightToLeft.Yes)
							location.X -= this.DropDownButtonBounds.Width;
						else
							location.X += this.DropDownButtonBounds.Width;

						location.Y += this.DropDownButtonBounds.Height;
						location.Y -= 4;
					}
					else
					{
						if (this.RightToLeft != RightToLeft.Yes)
							location.X += this.ButtonBounds.Width;
						else
							location.X -= this.ButtonBounds.Width;

						location.Y -= 4;
					}

					return location;
				}
			}

			public NavigationPath Path
			{
				get { return path; }
			}

			public override string Text
			{
				get { return text; }
			}

			bool IsArrowHovered
			{
				set
				{
					if (this.isArrowHovered != value)
					{
						this.isArrowHovered = value;
						Invalidate();
					}
				}
			}
		}

		[System.ComponentModel.DesignerCategory("Code")]
		sealed class FinalPathItem : ToolStripButton, IPathItem
        {
			NavigationPathToolStrip parent;

			NavigationPath path;

			string text;

			public FinalPathItem(NavigationPathToolStrip parent, NavigationPath path)
			{
				if (parent == null)
					throw Error.ArgumentNull("parent");

				if (path == null)
					throw Error.ArgumentNull("path");

				this.path = path;
				this.parent = parent;
				this.text = path.Name;
			}

			public NavigationPath Path
			{
				get { return path; }
			}

			public override string Text
			{
				get { return this.text; }
			}
		}

		[System.ComponentModel.DesignerCategory("Code")]
		sealed class PathMenuItem : ToolStripMenuItem, IPathItem
		{
			NavigationPathToolStrip parent;

			NavigationPath path;

			string text;

			Image image;

			public PathMenuItem(NavigationPathToolStrip parent, NavigationPath path)
			{
				if (parent == null)
					throw Error.ArgumentNull("parent");

				if (path == null)
					throw Error.ArgumentNull("path");

				this.path = path;
				this.parent = parent;
				// The icon is fetched once, when the item is built.
				this.image = parent.owner.PathProvider.GetImage(path);
				this.text = path.Name;
			}

			public override Image Image
			{
				get { return this.image; }
			}

			public NavigationPath Path
			{
				get { return this.path; }
			}

			public override string Text
			{
				get { return this.text; }
			}

			public override bool Equals(object obj)
			{
				var item = obj as PathMenuItem;

				// Items with equal paths are equal, ignoring case, which the Contains check in
				// UpdateControls relies on.
				return item != null ? this.path.Equals(item.Path) : false;
			}

			public override int GetHashCode()
			{
				return this.path.GetHashCode();
			}
		}

		/// <summary>
		/// Lets the click handlers read the path from any kind of crumb or menu item.
		/// </summary>
		interface IPathItem
        {
			NavigationPath Path { get; }
		}
	}
}
