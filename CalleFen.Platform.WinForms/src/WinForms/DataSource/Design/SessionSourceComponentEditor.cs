/*
 * Opens the session source wizard as a modal dialog when the component editor runs on a
 * SessionSource, and reports whether the user confirmed it.
 */
using System.Windows.Forms;
using System.ComponentModel;

namespace CalleFen.Platform.WinForms.DataSource.Design
{
    internal sealed class SessionSourceComponentEditor : System.ComponentModel.ComponentEditor
    {
        #region ComponentEditor Members

        public override bool EditComponent(ITypeDescriptorContext context, object component)
        {
            SessionSource sessionSource = component as SessionSource;
            if (sessionSource != null)
            {
                using (SessionSourceWizardForm wizard = new SessionSourceWizardForm(sessionSource))
                {
                    if (wizard.ShowDialog() == DialogResult.OK)
                        return true;
                }
            }
            // Returns false for any other component type, and also when the wizard is cancelled or
            // closed without OK, so no change is reported.
            return false;
        }

        #endregion
    }
}
