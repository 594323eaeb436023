/*
 * Toolbox item that runs the settings wizard when an InfoRowDataSource is created from the
 * toolbox, and adds the new component only if the wizard is confirmed.
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Drawing.Design;

namespace CalleFen.Platform.WinForms.DataSource.Design
{
    [Serializable]
    internal sealed class InfoRowDataSourceToolboxItem : ToolboxItem
    {
        private InfoRowDataSourceToolboxItem(SerializationInfo info, StreamingContext context)
            : base()
        {
            // Rebuilds the item's state from serialized data.
            this.Deserialize(info, context);
        }

        public InfoRowDataSourceToolboxItem()
            : base(typeof(InfoRowDataSource))
        {
        }

        protected override IComponent[] CreateComponentsCore(IDesignerHost host)
        {
            InfoRowDataSource dataSource = new InfoRowDataSource();

            using (InfoRowDataSourceWizardForm form = new InfoRowDataSourceWizardForm(dataSource, host.Container))
            {
                if (form.ShowDialog() == DialogResult.OK)
                {
                    // The component joins the host's container only after OK, so a cancelled
                    // wizard leaves the design surface untouched.
                    host.Container.Add(dataSource);
                    return new IComponent[] {dataSource};
                }
            }

            // A cancelled wizard yields an empty array, so nothing is placed on the design
            // surface.
            return new IComponent[0];
        }
    }
}
