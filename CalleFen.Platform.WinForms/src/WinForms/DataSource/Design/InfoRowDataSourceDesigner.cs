/*
 * Designer for InfoRowDataSource that adds two verbs. One previews the component's data in
 * DataSourcePreviewForm and the other opens the settings wizard. The verb collection is built
 * once, but the preview verb's enabled state is worked out again each time the verbs are
 * requested.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;

namespace CalleFen.Platform.WinForms.DataSource.Design
{
    internal sealed class InfoRowDataSourceDesigner : ComponentDesigner
    {
        private DesignerVerbCollection verbs;
        private DesignerVerb previewVerb;
        private DesignerVerb settingsVerb;

        // ctor.
        public InfoRowDataSourceDesigner()
        {
        }

        public override DesignerVerbCollection Verbs
        {
            get
            {
                if (this.verbs == null)
                {
                    this.verbs = new DesignerVerbCollection();

                    this.previewVerb = new DesignerVerb(Resources.DataSource_PreviewData, this.OnPreviewData);
                    this.settingsVerb = new DesignerVerb(Resources.DataSource_EditSettings, this.OnEditSettings);

                    this.verbs.AddRange(new DesignerVerb[] { this.previewVerb, this.settingsVerb });
                }

                // Updated on every request, so the verb follows changes to the session source made
                // after the verbs were first built.
                this.previewVerb.Enabled = this.CanPreviewData();

                return this.verbs;
            }
        }

        private bool CanPreviewData()
        {
            SessionSource source = ((InfoRowDataSource)this.Component).SessionSource;
            // Preview needs a session source that has both a connection string and a session.
            return source != null && source.ConnectionString != null && source.Session != null;
        }

        private void OnPreviewData(object sender, EventArgs e)
        {
            InfoRowDataSource dataSource = (InfoRowDataSource)this.Component;

            // The preview form binds to the component's inner list rather than to the component
            // itself.
            using (DataSourcePreviewForm form = new DataSourcePreviewForm(dataSource.GetInnerList()))
            {
                form.ShowDialog();
            }
        }

        private void OnEditSettings(object sender, EventArgs e)
        {
            InfoRowDataSource dataSource = (InfoRowDataSource)this.Component;
            
            // The component must be sited, since the wizard gets the site's container.
            using (InfoRowDataSourceWizardForm form = new InfoRowDataSourceWizardForm(dataSource, this.Component.Site.Container))
            {
                if (form.ShowDialog() == DialogResult.OK)
                {
                    // Null arguments report a change to the component as a whole, so the designer
                    // records that its settings were edited.
                    this.RaiseComponentChanged(null, null, null);
                }
            }
        }
    }
}
