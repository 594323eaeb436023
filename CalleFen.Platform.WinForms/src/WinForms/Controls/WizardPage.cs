/*
 * Panel that serves as one page of a WizardControl. Position, size, docking, tab and visibility
 * members are hidden from the designer and editor, because the parent wizard sets them.
 * SetBoundsCore forces the wizard's page area, and the wizard toggles Visible to match the
 * selection. The wizard calls ProcessBeforeEnter and ProcessBeforeLeave to raise Entering and the
 * cancelable Leaving. The Text setter refreshes the parent wizard's caption.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.ComponentModel.Design;
using CalleFen.Platform.WinForms.Controls.Design;

namespace CalleFen.Platform.WinForms.Controls
{
	[
	System.ComponentModel.Designer(typeof(WizardPageDesigner)),
	ToolboxItem(false),
	DefaultEvent("Leaving")
	]
	public class WizardPage : Panel
	{
		public WizardPage()
		{
			InitializeComponent();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		[Bindable(false)]
		public new AnchorStyles Anchor
		{
			get { return base.Anchor; }
			set { base.Anchor = value; }
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		[Bindable(false)]
		public new DockStyle Dock
		{
			get { return base.Dock; }
			set { base.Dock = value; }
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		[Bindable(false)]
		public new Point Location
		{
			get { return base.Location; }
			set { base.Location = value; }
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		[Bindable(false)]
		public new Size Size
		{
			get { return base.Size; }
			set { base.Size = value; }
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		[Bindable(false)]
		public new bool TabStop
		{
			get { return base.TabStop; }
			set { base.TabStop = value; }
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		[Bindable(false)]
		public new int TabIndex
		{
			get { return base.TabIndex; }
			set { base.TabIndex = value; }
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		[Bindable(false)]
		public new bool Visible
		{
			get { return base.Visible; }
			set { base.Visible = value; }
		}

		[
		Browsable(true),
		Bindable(true),
		Localizable(true),
		ResCategory("Appearance")
		]
		public override string Text
		{
			get { return base.Text; }
			set
			{ 
                base.Text = value;
				// The caption always shows the selected page's text, so renaming an unselected
				// page leaves it unchanged.
				WizardControl wizard = Parent as WizardControl;
				if (wizard != null)
					wizard.UpdateCaption();
            }
		}

		#region events

		private static class ControlEvents
		{
            public static readonly object Entering = new object();
            public static readonly object Leaving = new object();
        }

		public event EventHandler Entering
		{
			add { Events.AddHandler(ControlEvents.Entering, value); }
			remove { Events.RemoveHandler(ControlEvents.Entering, value); }
		}

		/// <summary>
		/// Raised by the wizard through ProcessBeforeEnter when this page becomes selected, or on
		/// the wizard's first layout.
		/// </summary>
		protected virtual void OnEntering(object sender, EventArgs e)
		{
			EventHandler handler = (EventHandler)Events[ControlEvents.Entering];
			if (handler != null) 
				handler(this, e);
		}

		public event CancelEventHandler Leaving
		{
			add { Events.AddHandler(ControlEvents.Leaving, value); }
			remove { Events.RemoveHandler(ControlEvents.Leaving, value); }
		}

		/// <summary>
		/// Leaving is raised before forward navigation and before Finish, but not for Back or
		/// Cancel.
		/// </summary>
		protected virtual void OnLeaving(object sender, CancelEventArgs e)
		{
			CancelEventHandler handler = (CancelEventHandler)Events[ControlEvents.Leaving];
			if (handler != null)
				handler(this, e);
		}

		#endregion events

		/// <summary>
		/// Inside a WizardControl, any requested bounds are replaced by the page area, for example
		/// (0, 47, 300, 114) in a 300x200 wizard. Outside one, the request passes through
		/// unchanged.
		/// </summary>
		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
		{
			WizardControl wizard = Parent as WizardControl;
			if (wizard != null)
			{
				Rectangle clientRect = wizard.GetClientRectangleInternal();
				base.SetBoundsCore(clientRect.Left, clientRect.Top, clientRect.Width, clientRect.Height, specified);
			}
			else
				base.SetBoundsCore(x, y, width, height, specified);
		}

		internal void ProcessBeforeEnter()
		{
			OnEntering(this, EventArgs.Empty);
		}

		internal bool ProcessBeforeLeave()
		{
			// Cancel starts false, so a page without Leaving handlers always allows leaving.
			CancelEventArgs e = new CancelEventArgs(false);
			OnLeaving(this, e);

            // A true return lets the wizard move forward or finish; false keeps the current page.
            return !e.Cancel;
		}
		
    	private void InitializeComponent()
    	{
    		this.SuspendLayout();
    		// WizardPage
    		this.ResumeLayout(false);
    	}

	}
}
