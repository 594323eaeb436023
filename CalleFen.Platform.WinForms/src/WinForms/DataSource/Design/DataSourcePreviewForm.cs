/*
 * Dialog that binds a given data source to a grid on demand, using a background worker. While
 * loading it shows a cancel label and disables its buttons. The worker only checks for
 * cancellation and then moves the binding back onto the UI thread. When the work completes, the
 * controls are restored and any error is shown in a message box.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace CalleFen.Platform.WinForms.DataSource.Design
{
    internal sealed partial class DataSourcePreviewForm : Form
    {
        private object dataSource;

        public DataSourcePreviewForm(object dataSource)
        {
            if (dataSource == null)
                throw Error.ArgumentNull("dataSource");

            this.dataSource = dataSource;

            this.InitializeComponent();
        }

        private void btnPreview_Click(object sender, EventArgs e)
        {
            // Disabling Preview stops a second RunWorkerAsync while the worker is busy, which
            // would throw.
            this.SyncControls(true);

            this.bgdWorker.RunWorkerAsync();
        }

        private void lblCancel_Click(object sender, EventArgs e)
        {
            this.bgdWorker.CancelAsync();
        }

        private void bgdWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Cancellation is only seen if it is already pending when the work starts; once
            // binding begins, it runs to the end.
            if (!this.bgdWorker.CancellationPending)
            {
                this.BindDataSource();
            }
            else
            {
                e.Cancel =true;
            }
        }

        private void bgdWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.SyncControls(false);

            if (e.Error != null)
            {
                MessageBox.Show(this, e.Error.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void SyncControls(bool dataLoading)
        {
            this.lblCancel.Visible = dataLoading;

            if (lblCancel.Visible)
            {
                // Centers the label using the grid's size: for example, a 400×300 grid and a
                // 100×20 label give left 150 and top 140.
                int left = (this.dataGridPreview.Width - this.lblCancel.Width)/2; 
                int top = (this.dataGridPreview.Height - this.lblCancel.Height) / 2;

                this.lblCancel.SetBounds(left, top, this.lblCancel.Width, this.lblCancel.Height,
                    BoundsSpecified.Location);

                this.lblCancel.BringToFront();
            }

            this.btnClose.Enabled = !dataLoading;
            this.btnPreview.Enabled = !dataLoading;
        }

        private void BindDataSource()
        {
            // DoWork runs off the UI thread, so the grid assignment is run again on the UI thread
            // through Invoke.
            if (dataGridPreview.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(this.BindDataSource));
                return;
            }

            this.dataGridPreview.DataSource = this.dataSource;
        }
    }
}
