/*
 * Designer for RowDataSource offering two verbs: previewing data in DataSourcePreviewForm and
 * editing settings in RowDataSourceWizardForm.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace CalleFen.Platform.WinForms.DataSource.Design
{
	/// <summary>
	/// ComponentDesigner для RowDataSource.
	/// </summary>
	internal sealed class RowDataSourceDesigner : System.ComponentModel.Design.ComponentDesigner
	{
		#region Public interface

		/// <summary>
		/// Меню команд RowDataSourceDesigner.
		/// </summary>
		public override System.ComponentModel.Design.DesignerVerbCollection Verbs
		{
			get
			{
				// The verbs are built once and reused; only the preview verb's Enabled state is
				// recomputed on each read.
				if (verbs == null)
				{
					verbs = new DesignerVerbCollection();
					previewVerb = new DesignerVerb(Resources.DataSource_PreviewData, OnPreviewData);
					settingsVerb = new DesignerVerb(Resources.DataSource_EditSettings, OnEditSettings);
					verbs.AddRange(new DesignerVerb[] { previewVerb, settingsVerb });
				}
				previewVerb.Enabled = CanPreviewData();
				return verbs;
			}
		}

		#endregion

		#region Methods

		private bool CanPreviewData()
		{
			SessionSource sessionSource = ((RowDataSource)Component).SessionSource;
			// Preview needs a session source that has both a connection string and a session.
			return sessionSource != null && sessionSource.ConnectionString != null && sessionSource.Session != null;
		}

		private void OnPreviewData(object sender, EventArgs e)
		{
			using (DataSourcePreviewForm form = new DataSourcePreviewForm((RowDataSource)Component))
			{
				form.ShowDialog();
			}
		}

		private void OnEditSettings(object sender, EventArgs e)
		{
			using (RowDataSourceWizardForm form = new RowDataSourceWizardForm((RowDataSource)Component, this.Component.Site.Container))
			{
				if (form.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				{
					// The designer is notified only when the wizard returns OK, so a cancelled
					// wizard leaves nothing marked as changed.
					RaiseComponentChanged(null, null, null);
				}
			}
		}

		#endregion

		#region Private stuff

		private DesignerVerbCollection verbs;
		private DesignerVerb previewVerb;
		private DesignerVerb settingsVerb;

		#endregion
	}
}
