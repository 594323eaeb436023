/*
 * Document designer that drops Location from the designed component's property set after the base
 * designer has filtered it.
 */
using System.Collections;

namespace CalleFen.Platform.WinForms.Controls.Design
{
    internal sealed class PropertySheetPageDesigner : System.Windows.Forms.Design.DocumentDesigner
    {
        private static readonly string[] HiddenProps = new string[] { "Location" };

        public PropertySheetPageDesigner()
            : base()
        {
        }

        protected override void PreFilterProperties(IDictionary properties)
        {
            base.PreFilterProperties(properties);
            foreach (string propName in PropertySheetPageDesigner.HiddenProps)
            {
                // IDictionary.Remove leaves the dictionary unchanged when the key is absent.
                properties.Remove(propName);
            }
        }
    }
}
