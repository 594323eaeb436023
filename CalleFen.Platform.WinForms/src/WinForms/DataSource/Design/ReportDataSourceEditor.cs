/*
 * Lets the user pick one of the session's reports in a dialog built in code, then stores the
 * report's id and rebuilds the parameters from that report. It returns false and changes nothing
 * when there is no session, the session has no reports, or the dialog is cancelled. It returns
 * true only after OK.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using CalleFen.Platform.ObjectManager;

namespace CalleFen.Platform.WinForms.DataSource.Design
{
	/// <summary>
	/// Редактор компонента ReportDataSource: выбор отчёта сессии; параметры источника берутся из
	/// параметров выбранного отчёта.
	/// </summary>
	internal sealed class ReportDataSourceEditor : ComponentEditor
	{
		public override bool EditComponent(ITypeDescriptorContext context, object component)
		{
			ReportDataSource dataSource = component as ReportDataSource;
			if (dataSource == null || dataSource.SessionSource == null || dataSource.SessionSource.Session == null)
				return false;

			Report[] reports = dataSource.SessionSource.Session.ReportManager.Reports.ToArray();
			if (reports.Length == 0)
			{
				UIServiceHelper.ShowMessage(dataSource.Site, Resources.ReportDataSource_NoReports);
				return false;
			}

			using (Form form = new Form { Text = Resources.ReportDataSource_SelectReport, FormBorderStyle = FormBorderStyle.FixedDialog, MinimizeBox = false, MaximizeBox = false, ClientSize = new System.Drawing.Size(320, 90) })
			{
				// DisplayMember shows each report's Name property in the list.
				ComboBox list = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = "Name", Bounds = new System.Drawing.Rectangle(12, 28, 296, 21) };
				list.Items.AddRange(reports);
				// The current report is preselected when its id is among the session's reports;
				// otherwise, for example with an empty ReportId, the first report is.
				list.SelectedItem = reports.FirstOrDefault(r => r.Id == dataSource.ReportId) ?? reports[0];
				Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Bounds = new System.Drawing.Rectangle(152, 58, 75, 23) };
				Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Bounds = new System.Drawing.Rectangle(233, 58, 75, 23) };
				form.Controls.AddRange(new Control[] { new Label { Text = Resources.ReportDataSource_ReportInfo, Bounds = new System.Drawing.Rectangle(12, 9, 296, 16) }, list, ok, cancel });
				form.AcceptButton = ok;
				form.CancelButton = cancel;
				if (form.ShowDialog() != DialogResult.OK)
					return false;

				Report report = (Report)list.SelectedItem;
				dataSource.ReportId = report.Id;
				// A new collection replaces the old one, so values set earlier for the previous
				// report's parameters are not carried over here.
				dataSource.Parameters = new ReportParameterInfoCollection(report.Parameters);
				return true;
			}
		}
	}
}
