using System;
using System.ComponentModel.Design;

namespace CalleFen.Platform.WinForms.DataSource.Design
{
	/// <summary>
	/// ComponentDesigner для ReportDataSource: просмотр данных отчёта.
	/// </summary>
	internal sealed class ReportDataSourceDesigner : ComponentDesigner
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
					verbs = new DesignerVerbCollection(new[] { previewVerb });
				}
				// The report runs over the source's session, so preview needs one and a report.
				ReportDataSource dataSource = (ReportDataSource)Component;
				previewVerb.Enabled = dataSource.ReportId != Guid.Empty && dataSource.SessionSource != null && dataSource.SessionSource.Session != null;
				return verbs;
			}
		}

		private void OnPreviewData(object sender, EventArgs e)
		{
			using (DataSourcePreviewForm form = new DataSourcePreviewForm(((ReportDataSource)Component).GetInnerList()))
				form.ShowDialog();
		}
	}
}
