/*
 * Component editor that opens the settings wizard for an InfoRowDataSource. It returns true only
 * when the user confirms with OK; other components and a cancelled wizard give false.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace CalleFen.Platform.WinForms.DataSource.Design
{
    internal sealed class InfoRowDataSourceEditor : ComponentEditor
    {
        public override bool EditComponent(ITypeDescriptorContext context, object component)
        {
            InfoRowDataSource dataSource = component as InfoRowDataSource;

            if (dataSource != null)
            {
                using (InfoRowDataSourceWizardForm form = new InfoRowDataSourceWizardForm(dataSource, dataSource.Container))
                {
                    if (form.ShowDialog() == DialogResult.OK)
                        return true;
                }
            }

            return false;
        }
    }
}
