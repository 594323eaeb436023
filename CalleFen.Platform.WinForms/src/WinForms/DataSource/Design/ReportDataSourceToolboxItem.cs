using System;
using System.Runtime.Serialization;

namespace CalleFen.Platform.WinForms.DataSource.Design
{
	/// <summary>
	/// Элемент Toolbox для ReportDataSource; отчёт выбирается редактором компонента.
	/// </summary>
	[Serializable]
	internal sealed class ReportDataSourceToolboxItem : System.Drawing.Design.ToolboxItem
	{
		private ReportDataSourceToolboxItem(SerializationInfo info, StreamingContext context)
		{
			Deserialize(info, context);
		}

		public ReportDataSourceToolboxItem()
			: base(typeof(ReportDataSource))
		{
		}
	}
}
