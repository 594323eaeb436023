using System;
using System.Drawing;
using System.Windows.Forms;

namespace CalleFen.Platform.Tools.CardManager.MetadataEditor.Controls
{
	/// <summary>
	/// The frame of the editors' dialogs: OK and Cancel at the bottom. OK closes the dialog only
	/// when Apply accepts the input; an error Apply throws is shown and the dialog stays open.
	/// </summary>
	internal class DialogForm : Form
	{
		private readonly IServiceProvider serviceProvider;

		protected DialogForm(IServiceProvider serviceProvider, string caption, Size clientSize)
		{
			this.serviceProvider = serviceProvider;
			// Sized first, so the buttons anchored to the bottom right stay where they are put.
			ClientSize = clientSize;

			Button btnOK = new Button();
			btnOK.Name = "btnOK";
			btnOK.Text = Resources.Caption_OK;
			btnOK.Size = new Size(80, 25);
			btnOK.Location = new Point(clientSize.Width - 176, clientSize.Height - 35);
			btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			btnOK.Click += btnOK_Click;

			Button btnCancel = new Button();
			btnCancel.Name = "btnCancel";
			btnCancel.Text = Resources.Caption_Cancel;
			btnCancel.Size = new Size(80, 25);
			btnCancel.Location = new Point(clientSize.Width - 90, clientSize.Height - 35);
			btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			btnCancel.DialogResult = DialogResult.Cancel;

			OKButton = btnOK;
			Controls.Add(btnOK);
			Controls.Add(btnCancel);
			AcceptButton = btnOK;
			CancelButton = btnCancel;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterScreen;
			Text = caption;
		}

		protected Button OKButton { get; private set; }

		protected IServiceProvider ServiceProvider
		{
			get { return serviceProvider; }
		}

		/// <summary>
		/// Takes over the input; throws to refuse it.
		/// </summary>
		protected virtual void Apply()
		{
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			try
			{
				Apply();
				DialogResult = DialogResult.OK;
			}
			catch (Exception ex)
			{
				UIServiceHelper.ShowError(serviceProvider, ex);
			}
		}
	}
}
