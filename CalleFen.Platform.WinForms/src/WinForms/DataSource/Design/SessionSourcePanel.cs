/*
 * User control that lets a designer pick a SessionSource from the components of a container, or
 * create a new one through the wizard form. Initialize must be called with the container first,
 * because btnNewSource_Click adds new sources to that stored container. Changing the selection
 * shows the chosen source's connection string in the read-only text box and raises
 * SessionSourceChanged.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;

using CalleFen.Platform.WinForms.DataSource;
using CalleFen.Platform.ObjectManager;

namespace CalleFen.Platform.WinForms.DataSource.Design
{
    internal partial class SessionSourcePanel : UserControl
    {
        /// <summary>
        /// Set by Initialize; new sources created through the button are added here.
        /// </summary>
        private IContainer container;

        public SessionSourcePanel()
        {
            InitializeComponent();
        }

        [Browsable(false)]
        public SessionSource SessionSource
        {
            get
            {
                // Null while nothing is selected, for example when the container held no
                // SessionSource.
                if (cmbSource.SelectedIndex >= 0)
                    return (SessionSource) cmbSource.SelectedItem;
                else
                    return null;
            }
        }

        /// <summary>
        /// Key into the control's Events list; the single static instance ties add, remove and
        /// raise to the same entry.
        /// </summary>
        private static class ControlEvents
        {
            public static readonly object SessionSourceChanged = new object();
        }

        [ResCategory("Behavior")]
        public event EventHandler SessionSourceChanged
        {
            add { Events.AddHandler(ControlEvents.SessionSourceChanged, value); }
            remove { Events.RemoveHandler(ControlEvents.SessionSourceChanged, value); }
        }

        protected virtual void OnSessionSourceChanged(EventArgs e)
        {
            EventHandler handler = (EventHandler) Events[ControlEvents.SessionSourceChanged];

            if (handler != null)
                handler(this, e);
        }

        public void Initialize(IContainer container)
        {
            this.container = container;

            // The combo box is filled only on the first call; later calls just replace the stored
            // container.
            if (cmbSource.Items.Count == 0)
            {
                foreach (IComponent component in container.Components)
                    if (component is SessionSource)
                        cmbSource.Items.Add(component);

                // Setting index 0 fires SelectedIndexChanged, so the connection text is filled and
                // the event is raised right away.
                if (cmbSource.Items.Count > 0)
                    cmbSource.SelectedIndex = 0;
            }
        }

        private void cmbSource_SelectedIndexChanged(object sender, EventArgs e)
        {
            SessionSource sessionSource = (SessionSource) cmbSource.SelectedItem;
            txtConnection.Text = sessionSource.ConnectionString.ToString();

            OnSessionSourceChanged(EventArgs.Empty);
        }

        private void btnNewSource_Click(object sender, EventArgs e)
        {
            SessionSource source = new SessionSource();

            using (SessionSourceWizardForm dialog = new SessionSourceWizardForm(source))
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    // The source joins the container and the list only after OK; on cancel the new
                    // object is dropped. It is added to the list but not selected, so
                    // SessionSource does not change.
                    container.Add(source);
                    cmbSource.Items.Add(source);
                }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
