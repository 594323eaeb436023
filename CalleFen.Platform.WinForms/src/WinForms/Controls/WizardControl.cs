/*
 * Implements a multi-page wizard container. WizardPage children are shown one at a time between a
 * top caption band and a bottom row of Help, Cancel, Finish, Next and Back buttons. Navigation
 * goes through SelectedIndex, which first raises SelectedIndexChanging; there the current page may
 * veto a forward move through its Leaving event, and handlers may redirect the target.
 * SelectedIndexChanged then fires the new page's Entering event and refreshes page visibility,
 * buttons and caption. Controls added through the Controls collection are routed to WizardPages,
 * while the chrome is added through AddInternal. UpdateLayout places the chrome and stretches
 * pages between the two dividers.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using CalleFen.Platform.WinForms.Controls.Design;

namespace CalleFen.Platform.WinForms.Controls
{
	[ResDescription("WizardControl")]
	[
	System.ComponentModel.Designer(typeof(WizardControlDesigner)),
	ToolboxItem(true),
	ToolboxBitmap(typeof(WizardControl), "WizardControl.png"),
	DefaultProperty("WizardPages"),
	DefaultEvent("WizardFinished")
	]
	public class WizardControl : ContainerControl
	{
		/// <summary>
		/// wizardPages must exist before InitializeControl, because UpdatePageSelection inside it
		/// reads wizardPages.Count.
		/// </summary>
		public WizardControl()
		{
			wizardPages = new WizardPageCollection(this);
			InitializeComponent();
			InitializeControl();
		}

		[ResDescription("WizardControl_FlatStyle")]
		[ResCategory("Appearance")]
		[DefaultValue(FlatStyle.Standard)]
		public FlatStyle FlatStyle
		{
			// The getter reads topBackground as the representative value. The setter applies the
			// style to all eight chrome controls, but not to pageCaption.
			get { return topBackground.FlatStyle; }
			set
			{
				topBackground.FlatStyle = value;
				topDivider.FlatStyle = value;
				bottomDivider.FlatStyle = value;
				helpButton.FlatStyle = value;
				finishButton.FlatStyle = value;
				cancelButton.FlatStyle = value;
				nextButton.FlatStyle = value;
				backButton.FlatStyle = value;
			}
		}

		[ResDescription("WizardControl_HelpButtonText")]
		[ResCategory("Appearance")]
		[DefaultValue("Help")]
		[Localizable(true)]
		public string HelpButtonText
		{
			get { return helpButton.Text; }
			set { helpButton.Text = value; }
		}

		[ResDescription("WizardControl_FinishButtonText")]
		[ResCategory("Appearance")]
		[DefaultValue("Finish")]
		[Localizable(true)]
		public string FinishButtonText
		{
			get { return finishButton.Text; }
			set { finishButton.Text = value; }
		}

		[ResDescription("WizardControl_CancelButtonText")]
		[ResCategory("Appearance")]
		[DefaultValue("Cancel")]
		[Localizable(true)]
		public string CancelButtonText
		{
			get { return cancelButton.Text; }
			set { cancelButton.Text = value; }
		}

		[ResDescription("WizardControl_NextButtonText")]
		[ResCategory("Appearance")]
		[DefaultValue("Next >")]
		[Localizable(true)]
		public string NextButtonText
		{
			get { return nextButton.Text; }
			set { nextButton.Text = value; }
		}

		[ResDescription("WizardControl_BackButtonText")]
		[ResCategory("Appearance")]
		[DefaultValue("< Back")]
		[Localizable(true)]
		public string BackButtonText
		{
			get { return backButton.Text; }
			set { backButton.Text = value; }
		}

		/// <summary>
		/// A layout pass is needed because UpdateLayout puts Cancel in the Help button's slot when
		/// Help is hidden.
		/// </summary>
		[ResDescription("WizardControl_HelpButtonVisible")]
		[ResCategory("Appearance")]
		[DefaultValue(false)]
		public bool HelpButtonVisible
		{
			get { return helpButton.Visible; }
			set
			{
                helpButton.Visible = value;
                PerformLayout();
			}
		}

		[ResDescription("WizardControl_ButtonWidth")]
		[ResCategory("Appearance")]
		[DefaultValue(DefaultButtonWidth)]
		public int ButtonWidth
		{
			// Reads helpButton as the representative width. The setter gives all five buttons the
			// same width and relayouts, since each button's Left is derived from its neighbour's
			// Left and width.
			get { return helpButton.Width; }
			set
			{
				helpButton.Width = value;
				finishButton.Width = value;
				cancelButton.Width = value;
				nextButton.Width = value;
				backButton.Width = value;
			    PerformLayout();
			}
		}

		[ResDescription("WizardControl_ButtonHeight")]
		[ResCategory("Appearance")]
		[DefaultValue(DefaultButtonHeight)]
		public int ButtonHeight
		{
			// The bottom divider's Top is derived from this height in UpdateLayout, so a new
			// height also moves the page area's lower edge.
			get { return helpButton.Height; }
			set
			{
				helpButton.Height = value;
				finishButton.Height = value;
				cancelButton.Height = value;
				nextButton.Height = value;
				backButton.Height = value;
                PerformLayout();
			}
		}

		/// <summary>
		/// UpdateLayout uses this spacing above and below the button row. The caption's offset
		/// inside the top band takes it only once, in InitializeControl.
		/// </summary>
		[ResDescription("WizardControl_VerticalSpacing")]
		[ResCategory("Appearance")]
		[DefaultValue(DefaultVerticalSpacing)]
		public int VerticalSpacing
		{
			get { return verticalSpacing; }
			set
			{
				verticalSpacing = value;
                PerformLayout();
			}
		}

		/// <summary>
		/// Used as the gap between adjacent buttons and between the rightmost button and the right
		/// edge. The caption's left offset takes it once, in InitializeControl.
		/// </summary>
		[ResDescription("WizardControl_HorizontalSpacing")]
		[ResCategory("Appearance")]
		[DefaultValue(DefaultHorizontalSpacing)]
		public int HorizontalSpacing
		{
			get { return horizontalSpacing; }
			set
			{
				horizontalSpacing = value;
                PerformLayout();
			}
		}

		[ResDescription("WizardControl_WizardPages")]
		[DefaultValue(null)]
		[ResCategory("Misc")]
		public WizardPageCollection WizardPages
		{
			// The collection is created in the constructor and never replaced, so this is
			// read-only.
			get { return wizardPages; }
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		[Bindable(false)]
		public int SelectedIndex
		{
			// Any value outside 0..Count-1 throws, so with no pages every assignment throws.
			// Assigning the current index raises no events.
			get { return selectedIndex; }
			set
			{
				if (value < 0 || value >= wizardPages.Count)
					throw Error.ArgumentOutOfRange("value", value);

				if (selectedIndex != value)
				{
					SelectedIndexChangingEventArgs e = new SelectedIndexChangingEventArgs(value);
					OnSelectedIndexChanging(e);

					// The index left in NextIndex after the Changing handlers run is the one
					// stored. A handler can redirect navigation to another page, or cancel it by
					// restoring the current index, which suppresses SelectedIndexChanged.
					if (selectedIndex != e.NextIndex)
					{
						selectedIndex = e.NextIndex;
						OnSelectedIndexChanged(EventArgs.Empty);
					}
				}
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		[Bindable(false)]
		public WizardPage SelectedPage
		{
			// Returns null when selectedIndex is out of range, for example with an empty
			// collection, where selectedIndex is 0 but Count is 0.
			get
			{
				if (selectedIndex < 0 || selectedIndex >= wizardPages.Count)
					return null;

				return wizardPages[selectedIndex];
			}
		}
		
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		[Bindable(false)]
		public override string Text
		{
			get { return base.Text; }
			set { base.Text = value; }
		}

		#region constants

		/// <summary>
		/// DefaultWidth and DefaultHeight feed DefaultSize. The button, spacing and text constants
		/// match the DefaultValue attributes on the properties, so unchanged values are not
		/// serialized by the designer.
		/// </summary>
		private const int DefaultWidth = 300;
		private const int DefaultHeight = 200;
		private const int DefaultButtonWidth = 75;
		private const int DefaultButtonHeight = 23;
		private const int DefaultHorizontalSpacing = 6;
		private const int DefaultVerticalSpacing = 8;
		private const string DefaultHelpButtonText = "Help";
		private const string DefaultFinishButtonText = "Finish";
		private const string DefaultCancelButtonText = "Cancel";
		private const string DefaultNextButtonText = "Next >";
		private const string DefaultBackButtonText = "< Back";

		#endregion constants

		#region events

        /// <summary>
        /// Unique keys into the control's Events list, so each event needs no field of its own.
        /// </summary>
        private static class ControlEvents
        {
		    public static readonly object SelectedIndexChanging = new object();
		    public static readonly object SelectedIndexChanged = new object();
		    public static readonly object WizardFinished = new object();
		    public static readonly object WizardCanceled = new object();
        }

		[Browsable(true)]
		[ResDescription("WizardControl_SelectedIndexChanging")]
		[ResCategory("PropertyChanging")]
		public event EventHandler<SelectedIndexChangingEventArgs> SelectedIndexChanging
		{
			add { Events.AddHandler(ControlEvents.SelectedIndexChanging, value); }
			remove { Events.RemoveHandler(ControlEvents.SelectedIndexChanging, value); }
		}

        /// <summary>
        /// Only forward moves consult the current page. For example, going from index 1 to 2 raises
        /// page 1's Leaving, and a cancel resets NextIndex to 1 and returns before subscribers are
        /// called. Backward moves are never vetoed by the page. Overrides must call base to keep
        /// this veto.
        /// </summary>
        protected virtual void OnSelectedIndexChanging(SelectedIndexChangingEventArgs e)
        {
        	if (selectedIndex < e.NextIndex)
			{
				WizardPage wizardPage = SelectedPage;
				if (wizardPage != null && !wizardPage.ProcessBeforeLeave())
				{
					e.NextIndex = selectedIndex;
                    return;
				}
			}

        	EventHandler<SelectedIndexChangingEventArgs> handler = (EventHandler<SelectedIndexChangingEventArgs>)Events[ControlEvents.SelectedIndexChanging];
            if (handler != null)
            	handler(this, e);
        }

		[Browsable(true)]
		[ResDescription("WizardControl_SelectedIndexChanged")]
		[ResCategory("PropertyChanged")]
		public event EventHandler SelectedIndexChanged
		{
			add { Events.AddHandler(ControlEvents.SelectedIndexChanged, value); }
			remove { Events.RemoveHandler(ControlEvents.SelectedIndexChanged, value); }
		}

        /// <summary>
        /// The new page's Entering fires before UpdatePageSelection makes it visible and before
        /// SelectedIndexChanged subscribers run.
        /// </summary>
        protected virtual void OnSelectedIndexChanged(EventArgs e)
		{
			WizardPage wizardPage = SelectedPage;
			if (wizardPage != null)
				wizardPage.ProcessBeforeEnter();

			UpdatePageSelection();

            EventHandler handler = (EventHandler)Events[ControlEvents.SelectedIndexChanged];
            if (handler != null)
            	handler(this, e);
        }

		[ResDescription("WizardControl_WizardFinished")]
		[ResCategory("Behavior")]
		public event EventHandler WizardFinished
		{
			add { Events.AddHandler(ControlEvents.WizardFinished, value); }
			remove { Events.RemoveHandler(ControlEvents.WizardFinished, value); }
		}

		/// <summary>
		/// Raised from the Finish click only after the current page's Leaving was not canceled.
		/// </summary>
		protected virtual void OnWizardFinished(EventArgs e)
		{
			EventHandler handler = (EventHandler)Events[ControlEvents.WizardFinished];
			if (handler != null)
				handler(this, e);
		}        

        [ResDescription("WizardControl_WizardCanceled")]
        [ResCategory("Behavior")]
        public event EventHandler WizardCanceled
        {
            add { Events.AddHandler(ControlEvents.WizardCanceled, value); }
            remove { Events.RemoveHandler(ControlEvents.WizardCanceled, value); }
        }

        /// <summary>
        /// Raised directly by the Cancel click; the page's Leaving event is not consulted.
        /// </summary>
        protected virtual void OnWizardCanceled(EventArgs e)
        {
            EventHandler handler = (EventHandler)Events[ControlEvents.WizardCanceled];
            if (handler != null)
                handler(this, e);
        }        

		#endregion events

        protected override Size DefaultSize
        {
            get { return new Size(DefaultWidth, DefaultHeight); }
        }

		/// <summary>
		/// Replaces the default collection so that Add and Remove accept only WizardPage instances.
		/// GetControlsInternal's cast depends on this override.
		/// </summary>
		protected override Control.ControlCollection CreateControlsInstance()
		{
			return new ControlCollection(this);
		}

		/// <summary>
		/// The initial selection at index 0 is set without going through SelectedIndex, so the
		/// first page's Entering is raised here when the control is first laid out.
		/// </summary>
		protected override void InitLayout()
		{
			base.InitLayout();

			WizardPage wizardPage = SelectedPage;
			if (wizardPage != null)
				wizardPage.ProcessBeforeEnter();

			UpdateLayout();
        }

        /// <summary>
        /// Runs on every layout pass, including those triggered by resizing and by the
        /// PerformLayout calls in the property setters.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            UpdateLayout();
        }

        /// <summary>
        /// Public Add and Remove reject anything that is not a WizardPage with ArgumentException
        /// and send pages to owner.WizardPages. AddInternal and RemoveInternal go straight to the
        /// base collection for chrome controls.
        /// </summary>
        public class ControlCollection : Control.ControlCollection
        {
            private WizardControl owner;

            internal ControlCollection(WizardControl owner)
                : base(owner)
            {
                if (owner == null)
                    throw Error.ArgumentNull("owner");
                
                this.owner = owner;
            }

            public override void Add(Control value)
            {
                if (value == null)
                    throw Error.ArgumentNull("value");

                WizardPage wizardPage = value as WizardPage;
                if (wizardPage == null)
                    throw new ArgumentException("Invalid control type");

                // The page goes to WizardPages, not to the base collection.
                owner.WizardPages.Add(wizardPage);
            }

            /// <summary>
            /// Used by InitializeControl to add the labels and buttons, which Add would reject.
            /// </summary>
            internal void AddInternal(Control control)
            {
                if (control == null)
                    throw Error.ArgumentNull("control");

                base.Add(control);
            }

            public override void Remove(Control value)
            {
                if (value == null)
                    throw Error.ArgumentNull("value");

                WizardPage wizardPage = value as WizardPage;
                if (wizardPage == null)
                    throw new ArgumentException("Invalid control type");

                owner.WizardPages.Remove(wizardPage);
            }

            internal void RemoveInternal(Control control)
            {
                if (control == null)
                    throw Error.ArgumentNull("control");

                base.Remove(control);
            }
        }

		/// <summary>
		/// NextIndex is writable so that Changing handlers can redirect or cancel the move.
		/// </summary>
		public sealed class SelectedIndexChangingEventArgs : EventArgs
		{
			private int nextIndex;

			public SelectedIndexChangingEventArgs(int nextIndex)
			{
				this.nextIndex = nextIndex;
			}

			public int NextIndex
			{
				get { return nextIndex; }
                set { nextIndex = value; }
			}
		}
		
		internal ControlCollection GetControlsInternal()
		{
			return (ControlCollection)Controls;
		}

		/// <summary>
		/// The page area spans the full width between the two dividers. In a 300x200 client area,
		/// topDivider covers 45..47 and bottomDivider starts at 161, giving (0, 47, 300, 114).
		/// </summary>
		internal Rectangle GetClientRectangleInternal()
		{
			return new Rectangle(0, topDivider.Bottom, ClientRectangle.Width, bottomDivider.Top - topDivider.Bottom);
		}

		/// <summary>
		/// Keeps selectedIndex valid after the collection changes. An index past the end becomes
		/// Count-1, which is -1 when the collection is empty. A negative index becomes 0 once there
		/// are pages. With no pages, last is true, so Finish is shown and Next hidden.
		/// </summary>
		internal void UpdatePageSelection()
		{
			if (selectedIndex >= wizardPages.Count)
				selectedIndex = wizardPages.Count - 1;
			else if (selectedIndex < 0 && wizardPages.Count > 0)
				selectedIndex = 0;

			// Back is enabled only past the first page. For example, with 3 pages at index 2, Back
			// is enabled and Finish replaces Next.
			bool enabled = (selectedIndex > 0);
			backButton.Enabled = enabled;
			
            bool last = (selectedIndex >= wizardPages.Count - 1);
			finishButton.Visible = last;
			nextButton.Visible = !last;

			for (int wizardPageIndex = 0; wizardPageIndex < wizardPages.Count; wizardPageIndex++)
				wizardPages[wizardPageIndex].Visible = (wizardPageIndex == selectedIndex);

			UpdateCaption();
		}

		/// <summary>
		/// Also called from WizardPage.Text, so renaming the selected page updates the caption
		/// immediately.
		/// </summary>
		internal void UpdateCaption()
		{
			WizardPage wizardPage = SelectedPage;
			if (wizardPage != null)
				pageCaption.Text = wizardPage.Text;
            else
                pageCaption.Text = String.Empty;
		}
		
		private int horizontalSpacing = DefaultHorizontalSpacing;
		private int verticalSpacing = DefaultVerticalSpacing;
		private WizardPageCollection wizardPages;
		/// <summary>
		/// Starts at 0 rather than -1, so the first page added becomes selected without an index
		/// change event.
		/// </summary>
		private int selectedIndex;
		private Label topBackground;
		private Label topDivider;
		private Label bottomDivider;
		private Label pageCaption;
		private Button helpButton;
		private Button finishButton;
		private Button cancelButton;
		private Button nextButton;
		private Button backButton;

		/// <summary>
		/// Layout is suspended while the chrome is created. ResumeLayout(false) defers the
		/// positioning to UpdateLayout in InitLayout or OnLayout. Help starts hidden to match
		/// HelpButtonVisible's default of false.
		/// </summary>
		private void InitializeControl()
		{
			ControlCollection controls = GetControlsInternal();

			SuspendLayout();

			topBackground = new Label();
			topBackground.BorderStyle = BorderStyle.None;
			topBackground.BackColor = Color.FromKnownColor(KnownColor.Window);
			topBackground.Top = 0;
			topBackground.Left = 0;
			topBackground.Height = 45;
			controls.AddInternal(topBackground);

			pageCaption = new Label();
			pageCaption.AutoSize = true;
			pageCaption.Top = verticalSpacing;
			pageCaption.Left = horizontalSpacing;
			// The caption is a child of topBackground rather than of the wizard, so it moves with
			// the band and bypasses the wizard's collection.
			topBackground.Controls.Add(pageCaption);

			topDivider = new Label();
			topDivider.BorderStyle = BorderStyle.Fixed3D;
			topDivider.Left = 0;
			topDivider.Height = 2;
			controls.AddInternal(topDivider);

			bottomDivider = new Label();
			bottomDivider.BorderStyle = BorderStyle.Fixed3D;
			bottomDivider.Left = 0;
			bottomDivider.Height = 2;
			controls.AddInternal(bottomDivider);

			helpButton = new Button();
			helpButton.Width = DefaultButtonWidth;
			helpButton.Height = DefaultButtonHeight;
			helpButton.Text = DefaultHelpButtonText;
			helpButton.Click += new EventHandler(helpButton_Click);
		    helpButton.Visible = false;
			controls.AddInternal(helpButton);

			finishButton = new Button();
			finishButton.Width = DefaultButtonWidth;
			finishButton.Height = DefaultButtonHeight;
			finishButton.Text = DefaultFinishButtonText;
			finishButton.Click += new EventHandler(finishButton_Click);
			controls.AddInternal(finishButton);

			cancelButton = new Button();
			cancelButton.Width = DefaultButtonWidth;
			cancelButton.Height = DefaultButtonHeight;
			cancelButton.Text = DefaultCancelButtonText;
			cancelButton.Click += new EventHandler(cancelButton_Click);
			controls.AddInternal(cancelButton);

			nextButton = new Button();
			nextButton.Width = DefaultButtonWidth;
			nextButton.Height = DefaultButtonHeight;
			nextButton.Text = DefaultNextButtonText;
			nextButton.Click += new EventHandler(nextButton_Click);
			controls.AddInternal(nextButton);

			backButton = new Button();
			backButton.Width = DefaultButtonWidth;
			backButton.Height = DefaultButtonHeight;
			backButton.Text = DefaultBackButtonText;
			backButton.Click += new EventHandler(backButton_Click);
			controls.AddInternal(backButton);

			UpdatePageSelection();

			ResumeLayout(false);
		}
		
		/// <summary>
		/// Buttons are laid out from the right edge leftwards. With a width of 300, default sizes
		/// and Help hidden, Help and Cancel sit at 219, Finish and Next at 138, and Back at 57.
		/// Finish and Next share a slot because only one of them is visible at a time.
		/// </summary>
		private void UpdateLayout()
		{
		    int controlWidth = ClientSize.Width;
		    int controlHeight = ClientSize.Height;

			// top background
			topBackground.Width = controlWidth;

			// top divider bar
			topDivider.Top = topBackground.Bottom;
			topDivider.Width = controlWidth;

			// bottom divider bar
			bottomDivider.Top = controlHeight - ButtonHeight - verticalSpacing * 2;
			bottomDivider.Width = controlWidth;

			// buttons
			helpButton.Top = bottomDivider.Top + verticalSpacing;
			helpButton.Left = controlWidth - helpButton.Width - horizontalSpacing;

			if (helpButton.Visible)
			{
				cancelButton.Top = helpButton.Top;
				cancelButton.Left = helpButton.Left - cancelButton.Width - horizontalSpacing;
			}
			else
			{
				cancelButton.Top = helpButton.Top;
				cancelButton.Left = helpButton.Left;
			}

			finishButton.Top = cancelButton.Top;
			finishButton.Left = cancelButton.Left - finishButton.Width - horizontalSpacing;
            
			nextButton.Top = cancelButton.Top;
			nextButton.Left = cancelButton.Left - nextButton.Width - horizontalSpacing;

			backButton.Top = nextButton.Top;
			backButton.Left = nextButton.Left - backButton.Width - horizontalSpacing;

			// Each page gets the same rectangle; WizardPage.SetBoundsCore also forces this
			// rectangle for any other bounds request.
			Rectangle clientRect = GetClientRectangleInternal();
			foreach (WizardPage wizardPage in wizardPages)
				wizardPage.SetBounds(clientRect.X, clientRect.Y, clientRect.Width, clientRect.Height);
		}

		private void nextButton_Click(object sender, EventArgs e)
		{
			// Clamped to the last page, where the value equals the current index and the setter
			// does nothing.
			int selectedIndex = this.selectedIndex + 1;
			if (selectedIndex >= wizardPages.Count)
				selectedIndex = wizardPages.Count - 1;

			SelectedIndex = selectedIndex;
		}

		private void backButton_Click(object sender, EventArgs e)
		{
			// Clamped at 0. Backward moves pass through SelectedIndex, but the page's Leaving is
			// not asked.
			int selectedIndex = this.selectedIndex - 1;
			if (selectedIndex < 0)
				selectedIndex = 0;

			SelectedIndex = selectedIndex;
		}

		private void helpButton_Click(object sender, EventArgs e)
		{
			// Routes to Control.OnHelpRequested, so the control's standard HelpRequested event
			// reports a point of (0, 0).
			OnHelpRequested(new HelpEventArgs(new Point(0, 0)));
		}

		private void finishButton_Click(object sender, EventArgs e)
		{
			WizardPage wizardPage = SelectedPage;
			// With no selected page, finishing is not vetoed.
			if (wizardPage == null || wizardPage.ProcessBeforeLeave())
				OnWizardFinished(EventArgs.Empty);
		}

		private void cancelButton_Click(object sender, EventArgs e)
		{
			OnWizardCanceled(EventArgs.Empty);
		}

    	/// <summary>
    	/// Only suspends and resumes layout; all chrome is built in InitializeControl.
    	/// </summary>
    	private void InitializeComponent()
    	{
    		SuspendLayout();
    		// WizardControl
    		ResumeLayout(false);
    	}

	}
}
