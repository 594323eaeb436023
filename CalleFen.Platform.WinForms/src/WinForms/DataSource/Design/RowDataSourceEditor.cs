using System.ComponentModel;

namespace CalleFen.Platform.WinForms.DataSource.Design
{
	/// <summary>
	/// Редактор компонента RowDataSource.
	/// </summary>
	internal sealed class RowDataSourceEditor : ComponentEditor
	{
		#region Public interface

		/// <summary>
		/// Начать редактирование компонента.
		/// </summary>
		/// <param name="context">Дополнительная информация</param>
		/// <param name="component">Компонент RowDataSource</param>
		/// <returns><b>true</b>, если компонент был отредактирован пользователем</returns>
		public override bool EditComponent(ITypeDescriptorContext context, object component)
		{
			// Anything other than a RowDataSource is left alone and reported as not edited.
			RowDataSource ds = component as RowDataSource;
			if (ds != null)
			{
				using (RowDataSourceWizardForm form = new RowDataSourceWizardForm(ds, ds.Container))
				{
					// Only OK counts as an edit; cancelling returns false.
					if (form.ShowDialog() == System.Windows.Forms.DialogResult.OK)
						return true;
				}
			}
			return false;
		}

		#endregion
	}
}
