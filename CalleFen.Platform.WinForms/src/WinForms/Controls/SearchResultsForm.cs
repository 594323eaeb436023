/*
 * Borderless pop-up list of search results that a caller fills with AddItem and steers with
 * SelectUp, SelectDown, AcceptResult and RejectResult. Accepting stores the chosen item's Guid,
 * closes with OK and then raises ResultChanged, so handlers can read SelectedId. While shown, the
 * form follows its owner's movements and closes when the owner closes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CalleFen.Platform.WinForms.Controls
{
	internal sealed class SearchResultsForm : Form
	{
		private Guid selectedId;
		private Form ownerForm;
		private Point ownerOldLocation;
		private IContainer components;
		private ListBox resultList;
		private Graphics graphics;

		public SearchResultsForm()
		{
			InitializeComponent();
			this.MaximumSize = new System.Drawing.Size(1920, 300);
			// Kept for the form's lifetime so AddItem can measure text; released in Dispose.
			graphics = CreateGraphics();
		}

		public object SelectedId
		{
			get { return this.selectedId; }
		}

		internal bool IsMouseOverForm
		{
			get { return this.Focused || this.resultList.Focused; }
		}

		#region Events

		public event EventHandler ResultChanged
		{
			add { Events.AddHandler(ControlEvents.ResultChanged, value); }
			remove { Events.RemoveHandler(ControlEvents.ResultChanged, value); }
		}

		#endregion

		#region Public Methods

		public void AddItem(Guid itemId, string displayName)
		{
			if (displayName == null)
				throw Error.ArgumentNull("displayName");

			SearchResultItem item = new SearchResultItem(itemId, displayName);
			resultList.Items.Add(item);

			// Height fits all items plus a small margin: 3 items of height 13 in a 9-point font
			// give 39 + 6.75, truncated to 45, and MaximumSize caps it at 300.
			int height = (int)(resultList.Items.Count * resultList.ItemHeight + resultList.Font.SizeInPoints * 0.75);
			int width = (int)graphics.MeasureString(resultList.GetItemText(item), resultList.Font).Width;

			// Width only grows, to the widest item measured so far.
			this.Size = new Size(width > this.Size.Width ? width : this.Size.Width, height);

			// Only an add with no current selection selects the first item, so later adds keep the
			// user's choice.
			if (resultList.SelectedIndex == -1)
				resultList.SelectedIndex = 0;
		}

		public void Clear()
		{
			resultList.Items.Clear();
		}

		public void SelectUp()
		{
			if (resultList.Items.Count > 0)
				resultList.SelectedIndex = Math.Max(resultList.SelectedIndex - 1, 0);
		}

		public void SelectDown()
		{
			if (resultList.Items.Count > 0)
				resultList.SelectedIndex = Math.Min(Math.Max(resultList.SelectedIndex, 0) + 1, resultList.Items.Count - 1);
		}

		public void AcceptResult()
		{
			SearchResultItem selectedResult = resultList.SelectedItem as SearchResultItem;
			if (selectedResult != null)
			{
				selectedId = selectedResult.Id;
				DialogResult = DialogResult.OK;
				Close();
				OnValueChanged(this, EventArgs.Empty);
			}
		}

		public void RejectResult()
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		#endregion

		#region Protected Methods

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			if (Owner != null)
			{
				Owner.LocationChanged += Owner_LocationChanged;
				Owner.FormClosing += Owner_FormClosing;
				ownerOldLocation = Owner.Location;
			}

			// Stored so the move handler can read the owner's position.
			ownerForm = Owner;
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			base.OnClosing(e);
			// Removes what OnShown added so the owner no longer calls into a closed pop-up.
			if (Owner != null)
			{
				Owner.LocationChanged -= Owner_LocationChanged;
				Owner.FormClosing -= Owner_FormClosing;
			}
		}

		#endregion

		#region Private Methods

		private void resultList_Click(object sender, EventArgs e)
		{
			AcceptResult();
		}

		private void Owner_FormClosing(object sender, FormClosingEventArgs e)
		{
			this.Close();
		}

		private void Owner_LocationChanged(object sender, EventArgs e)
		{
			// Moves by the owner's offset since the last move: an owner going from (100,100) to
			// (120,90) shifts the pop-up by +20, -10.
			Location = new Point(Location.X + (ownerForm.Location.X - ownerOldLocation.X), Location.Y + (ownerForm.Location.Y - ownerOldLocation.Y));
			ownerOldLocation = ownerForm.Location;
		}

		private void OnValueChanged(object sender, EventArgs e)
		{
			// Handlers live in the base Events list under the shared key object.
			EventHandler handler = (EventHandler)Events[ControlEvents.ResultChanged];
			if (handler != null)
				handler(this, e);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
					components.Dispose();
				if (graphics != null)
				{
					graphics.Dispose();
					graphics = null;
				}
			}
			base.Dispose(disposing);
		}

		private sealed class SearchResultItem
		{
			public SearchResultItem(Guid itemId, string displayString)
			{
				this.Id = itemId;
				this.DisplayString = displayString;
			}

			public Guid Id { get; set; }

			public string DisplayString { get; set; }

			public override string ToString()
			{
				return DisplayString;
			}
		}

		private static class ControlEvents
		{
			public static readonly object ResultChanged = new object();
		}

		#endregion

		#region Windows Forms Designer

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SearchResultsForm));
			this.resultList = new System.Windows.Forms.ListBox();

			this.SuspendLayout();
			resources.ApplyResources(this.resultList, "resultList");
			this.resultList.FormattingEnabled = true;
			this.resultList.Name = "resultList";
			this.resultList.Click += new System.EventHandler(this.resultList_Click);

			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.resultList);
			this.DoubleBuffered = true;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "SearchResultsForm";
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
		}

		#endregion

	}
}
