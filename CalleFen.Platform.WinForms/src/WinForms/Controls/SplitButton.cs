/*
 * Button that also fronts its ContextMenuStrip. With one menu item a click runs that item and
 * shows its image; with two or more the button widens and draws an arrow area on the right that
 * drops the menu down; with no menu it shows a browse icon. A private PushButtonState, changed by
 * focus and mouse events, decides how ButtonRenderer paints the face. The showMenu flag links
 * OnMouseDown, OnClick and the menu's Opening and Closed events, so a press on the arrow opens the
 * menu instead of clicking.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace CalleFen.Platform.WinForms.Controls
{

	[ToolboxItem(false)]
	public class SplitButton : Button
	{
		private const int PushButtonWidth = 12;
		private const int PushButtonLeft = 1;

		private PushButtonState state;
		private bool showMenu;
		private bool splitMode;
		private int oldWidth;
		private IContainer components;
		private Rectangle dropDownRect = Rectangle.Empty;

		public SplitButton()
		{
			InitializeComponent();
			RefreshBounds();
		}

		[Browsable(false)]
		public bool SplitMode
		{
			get { return splitMode; }
			set
			{
				if (splitMode != value)
				{
					splitMode = value;

					if (value)
					{
						oldWidth = this.Width;
						// Adds the arrow area plus one pixel; the earlier width is kept so leaving
						// split mode restores it.
						this.Width += (PushButtonWidth + 1);
					}
					else
						this.Width = oldWidth;
				}
			}
		}

		private PushButtonState State
		{
			get { return state; }
			set
			{
				// Repaints only on an actual change of state.
				if (!state.Equals(value))
				{
					state = value;
					Invalidate();
				}
			}
		}

		protected override void OnGotFocus(System.EventArgs e)
		{
			// Pressed and Disabled are kept so focus changes don't override them.
			if (State != PushButtonState.Pressed && State != PushButtonState.Disabled)
				State = PushButtonState.Default;
			base.OnGotFocus(e);
		}

		protected override void OnLostFocus(System.EventArgs e)
		{
			if (State != PushButtonState.Pressed && State != PushButtonState.Disabled)
				State = PushButtonState.Normal;
			base.OnLostFocus(e);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				if (ContextMenuStrip != null && dropDownRect.Contains(e.Location))
				{
					showMenu = true;
					// Opens the menu just below the button's bottom left corner.
					ContextMenuStrip.Show(this, new Point(0, Height));
				}
				State = PushButtonState.Pressed;
			}
			base.OnMouseDown(e);
		}

		protected override void OnClick(EventArgs e)
		{
			// A press on the arrow area already opened the menu, so no click is performed.
			if (!showMenu)
			{
				if (ContextMenuStrip != null && ContextMenuStrip.Items.Count > 0)
					ContextMenuStrip.Items[0].PerformClick();
				base.OnClick(e);
			}
		}

		protected override void OnMouseEnter(EventArgs e)
		{
			this.Cursor = System.Windows.Forms.Cursors.Default;
			if (State != PushButtonState.Pressed && State != PushButtonState.Disabled)
				State = PushButtonState.Hot;
			base.OnMouseEnter(e);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			if (State != PushButtonState.Pressed && State != PushButtonState.Disabled)
				State = this.Focused ? PushButtonState.Default : PushButtonState.Normal;
			base.OnMouseLeave(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				// While the drop-down is open the button keeps its pressed look.
				if (ContextMenuStrip == null || (ContextMenuStrip != null && !ContextMenuStrip.Visible))
					State = this.ClientRectangle.Contains(e.Location) ? PushButtonState.Hot : PushButtonState.Normal;
			}
			base.OnMouseUp(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			Graphics g = e.Graphics;
			Rectangle r = new Rectangle(0, 0, Width, Height);
			// The arrow hit area is cleared on each paint and set again only by DrawSplit, so it
			// exists only while two or more items are shown.
			dropDownRect = Rectangle.Empty;

			ButtonRenderer.DrawButton(g, r, State);

			if (ContextMenuStrip != null && ContextMenuStrip.Items.Count >= 1)
			{
				if (ContextMenuStrip.Items.Count > 1)
				{
					DrawSplit(g, r);
					// Narrows the image area to the left part so the image centers beside the
					// arrow.
					r.Width -= (PushButtonWidth);
				}
				ToolStripItem item = ContextMenuStrip.Items[0];

				if (item.Image != null)
					g.DrawImage(item.Image, GetImageRectangle(item.Image.Size, r));
			}
			else
				g.DrawIcon(Resources.Icon_Browse, GetImageRectangle(Resources.Icon_Browse.Size, r));
		}

		protected override void OnContextMenuStripChanged(System.EventArgs e)
		{
			base.OnContextMenuStripChanged(e);

			if (ContextMenuStrip != null)
			{
				// Item changes on the new strip re-evaluate split mode.
				ContextMenuStrip.Opening += new CancelEventHandler(contextMenuStrip_Opening);
				ContextMenuStrip.Closed += new ToolStripDropDownClosedEventHandler(contextMenuStrip_Closed);
				ContextMenuStrip.ItemAdded += new ToolStripItemEventHandler(contextMenuStrip_ItemAdded);
				ContextMenuStrip.ItemRemoved += new ToolStripItemEventHandler(contextMenuStrip_ItemRemoved);
			}

			RefreshBounds();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				ContextMenuStrip cms = ContextMenuStrip;
				if (cms != null)
				{
					cms.Opening -= new CancelEventHandler(contextMenuStrip_Opening);
					cms.Closed -= new ToolStripDropDownClosedEventHandler(contextMenuStrip_Closed);
					cms.ItemAdded -= new ToolStripItemEventHandler(contextMenuStrip_ItemAdded);
					cms.ItemRemoved -= new ToolStripItemEventHandler(contextMenuStrip_ItemRemoved);
				}
				if (components != null)
				{
					components.Dispose();
					components = null;
				}
			}
			base.Dispose(disposing);
		}

		private void contextMenuStrip_Opening(object sender, CancelEventArgs e)
		{
			// Cancels an opening by other means, such as a right-click, while the button has focus
			// and the arrow was not pressed.
			if (Focused && !showMenu)
				e.Cancel = true;
		}

		private void contextMenuStrip_Closed(object sender, ToolStripDropDownClosedEventArgs e)
		{
			if (Focused)
			{
				State = PushButtonState.Normal;
				showMenu = false;
			}
		}

		private void contextMenuStrip_ItemRemoved(object sender, ToolStripItemEventArgs e)
		{
			RefreshBounds();
		}

		private void contextMenuStrip_ItemAdded(object sender, ToolStripItemEventArgs e)
		{
			RefreshBounds();
		}

		/// <summary>
		/// Centers the image, shrinking it to the bounds less two borders on each side. For a 75×23
		/// area, a 16×16 image and 1-pixel borders, the size stays 16×16, left is max(29, 2) = 29
		/// and top is max(3, 2) = 3.
		/// </summary>
		private static Rectangle GetImageRectangle(Size imageSize, Rectangle bounds)
		{
			int widthMargin = Math.Min(imageSize.Width, bounds.Width - 4 * SystemInformation.BorderSize.Width);
			int heightMargin = Math.Min(imageSize.Height, bounds.Height - 4 * SystemInformation.BorderSize.Height);
			int left = Math.Max((bounds.Width - widthMargin) / 2, bounds.Left + 2 * SystemInformation.BorderSize.Width);
			int top = Math.Max((bounds.Height - heightMargin) / 2, bounds.Top + 2 * SystemInformation.BorderSize.Height);
			return new Rectangle(left, top, widthMargin, heightMargin);
		}

		private void DrawSplit(Graphics g, Rectangle bounds)
		{
			int dy = 4 * SystemInformation.BorderSize.Height;
			// r is the 12-pixel arrow strip one pixel in from the right edge, inset dy at top and
			// bottom; the two light lines just left of it form the divider.
			Rectangle r = new Rectangle(bounds.Right - PushButtonWidth - PushButtonLeft, dy, PushButtonWidth, bounds.Height - 2 * dy);

			g.DrawLine(SystemPens.ButtonHighlight, bounds.Right - PushButtonWidth, dy, bounds.Right - PushButtonWidth, bounds.Bottom - dy);
			g.DrawLine(SystemPens.ButtonHighlight, bounds.Right - PushButtonWidth - 1, dy, bounds.Right - PushButtonWidth - 1, bounds.Bottom - dy);

			// For a 75×23 button with 1-pixel borders, dy is 4 and r is (62,4,12,15). The center
			// is (68,11) and the triangle points are (66,10), (71,10) and (68,13), and the
			// drop-down area covers x from 62 to the right edge.
			Point p = new Point(System.Convert.ToInt32(r.Left + (r.Width / 2)), System.Convert.ToInt32(r.Top + r.Height / 2));

			p.X += (r.Width % 2);

			Point[] pts = new Point[3];

			pts[0] = new Point(p.X - 2, p.Y - 1);
			pts[1] = new Point(p.X + 3, p.Y - 1);
			pts[2] = new Point(p.X, p.Y + 2);

			g.FillPolygon(SystemBrushes.ControlText, pts);

			dropDownRect = new Rectangle(r.Left, 0, Width - r.Left, Height);
		}

		private void RefreshBounds()
		{
			// Split mode needs more than one item; a single item acts through a plain click.
			SplitMode = ContextMenuStrip != null && ContextMenuStrip.Items.Count > 1;
			Invalidate();
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.ResumeLayout(false);
		}
	}
}
