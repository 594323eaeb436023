/*
 * Toolbox entry for SessionSource that runs the wizard form when the item is dropped on a
 * designer. The new source is added to the host's container and returned only if the user confirms
 * with OK; otherwise an empty array is returned, so nothing is created.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Runtime.Serialization;
using System.Windows.Forms;


namespace CalleFen.Platform.WinForms.DataSource.Design
{
    [Serializable]
    internal sealed class SessionSourceToolboxItem : ToolboxItem
    {
        /// <summary>
        /// Serialization constructor, which restores the item's state through
        /// ToolboxItem.Deserialize.
        /// </summary>
        private SessionSourceToolboxItem(SerializationInfo info, StreamingContext context)
        {
            Deserialize(info, context);
        }

        public SessionSourceToolboxItem()
            : base(typeof(SessionSource))
        {
        }

        protected override IComponent[] CreateComponentsCore(IDesignerHost host)
        {
            SessionSource sessionSource = new SessionSource();
            using (SessionSourceWizardForm form = new SessionSourceWizardForm(sessionSource))
            {
                if (form.ShowDialog() == DialogResult.OK)
                {
                    host.Container.Add(sessionSource);
                    return new IComponent[] { sessionSource };
                }
            }

            return new IComponent[] { };
        }
    }
}
