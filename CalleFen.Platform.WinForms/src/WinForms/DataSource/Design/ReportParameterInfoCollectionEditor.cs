using System;
using System.ComponentModel.Design;

namespace CalleFen.Platform.WinForms.DataSource.Design
{
	/// <summary>
	/// Редактор значений параметров отчёта: параметры задаёт отчёт, поэтому их нельзя добавлять и
	/// удалять, можно менять только значения.
	/// </summary>
	internal sealed class ReportParameterInfoCollectionEditor : CollectionEditor
	{
		public ReportParameterInfoCollectionEditor()
			: base(typeof(ReportParameterInfoCollection))
		{
		}

		protected override Type CreateCollectionItemType()
		{
			return typeof(ReportParameterInfo);
		}

		protected override Type[] CreateNewItemTypes()
		{
			return new Type[0];
		}

		protected override bool CanRemoveInstance(object value)
		{
			return false;
		}

		protected override string GetDisplayText(object value)
		{
			ReportParameterInfo parameter = value as ReportParameterInfo;
			return parameter != null ? parameter.Name : base.GetDisplayText(value);
		}
	}
}
