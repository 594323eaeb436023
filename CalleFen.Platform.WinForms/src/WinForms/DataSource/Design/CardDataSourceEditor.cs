using System.ComponentModel;
using System.Windows.Forms;

namespace CalleFen.Platform.WinForms.DataSource.Design
{
	/// <summary>
	/// Редактор компонента CardDataSource: мастер настройки.
	/// </summary>
	internal sealed class CardDataSourceEditor : ComponentEditor
	{
		/// <returns><b>true</b>, если мастер закрыт кнопкой OK</returns>
		public override bool EditComponent(ITypeDescriptorContext context, object component)
		{
			CardDataSource dataSource = component as CardDataSource;
			if (dataSource == null)
				return false;
			using (CardDataSourceWizardForm form = new CardDataSourceWizardForm(dataSource, dataSource.Container))
				return form.ShowDialog() == DialogResult.OK;
		}
	}
}
