/*
 * Supplies a designer for SessionSource with one designer verb that opens the same settings wizard
 * as the component editor. When that wizard is accepted, the designer tells the design host that
 * the component changed.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;

namespace CalleFen.Platform.WinForms.DataSource.Design
{
    internal sealed class SessionSourceDesigner : ComponentDesigner
    {
        private DesignerVerbCollection verbs;
        private DesignerVerb settingsVerb;

        public SessionSourceDesigner()
        {
        }

        public override System.ComponentModel.Design.DesignerVerbCollection Verbs
        {
            get
            {
                // The verb collection is built once on first access and then cached, so repeated
                // queries by the host return the same verb instance.
                if (verbs == null)
                {
                    verbs = new DesignerVerbCollection();
                    settingsVerb = new DesignerVerb(Resources.DataSource_EditSettings, new EventHandler(OnEditSettings));
                    verbs.AddRange(new DesignerVerb[] { settingsVerb });
                }
                return verbs;
            }
        }

        private void OnEditSettings(object sender, EventArgs e)
        {
            using (SessionSourceWizardForm wizard = new SessionSourceWizardForm((SessionSource)Component))
            {
                // Only an OK result raises the change notification; the null member and null
                // values signal a general change of the component rather than of one property.
                if (wizard.ShowDialog() == DialogResult.OK)
                    RaiseComponentChanged(null, null, null);
            }
        }
    }
}
