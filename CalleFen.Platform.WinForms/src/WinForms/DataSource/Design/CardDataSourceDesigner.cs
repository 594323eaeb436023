/*
 * Gives a CardDataSource on the design surface two designer verbs: one previews its data and one
 * opens its settings wizard. The verb collection is built on the first read of Verbs and cached in
 * the two fields. The preview verb's Enabled is recomputed on every read. When the wizard closes
 * with OK, the designer raises ComponentChanged without naming a member, so the designer records
 * the component as modified.
 */
using System;
using System.ComponentModel.Design;
using System.Windows.Forms;

namespace CalleFen.Platform.WinForms.DataSource.Design
{
	/// <summary>
	/// ComponentDesigner для CardDataSource: просмотр данных и мастер настройки.
	/// </summary>
	internal sealed class CardDataSourceDesigner : ComponentDesigner
	{
		private DesignerVerbCollection verbs;
		private DesignerVerb previewVerb;

		public override DesignerVerbCollection Verbs
		{
			get
			{
				if (verbs == null)
				{
					previewVerb = new DesignerVerb(Resources.DataSource_PreviewData, OnPreviewData);
					verbs = new DesignerVerbCollection(new[] { previewVerb, new DesignerVerb(Resources.DataSource_EditSettings, OnEditSettings) });
				}
				// Preview follows the current session source, so it is checked on every read.
				SessionSource source = ((CardDataSource)Component).SessionSource;
				// All three must hold, so a source that has a session but a null connection string
				// leaves preview disabled.
				previewVerb.Enabled = source != null && source.ConnectionString != null && source.Session != null;
				return verbs;
			}
		}

		private void OnPreviewData(object sender, EventArgs e)
		{
			using (DataSourcePreviewForm form = new DataSourcePreviewForm(((CardDataSource)Component).GetInnerList()))
				form.ShowDialog();
		}

		private void OnEditSettings(object sender, EventArgs e)
		{
			using (CardDataSourceWizardForm form = new CardDataSourceWizardForm((CardDataSource)Component, Component.Site.Container))
			{
				if (form.ShowDialog() == DialogResult.OK)
					RaiseComponentChanged(null, null, null);
			}
		}
	}
}
