/*
 * Property grid editor that edits a connection string in a modal dialog, for properties typed as
 * string or as ConnectionString.
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms;

namespace CalleFen.Platform.WinForms.DataSource.Design
{
	internal sealed class ConnectionStringEditor : UITypeEditor
	{
		public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			ConnectionString connectionString;

			// A string property is parsed into a ConnectionString; otherwise a null or
			// non-ConnectionString value becomes a new empty instance.
			if (context.PropertyDescriptor.PropertyType == typeof(string))
			{
				connectionString = new ConnectionString(value as string);
			}
			else
			{
				connectionString = value as ConnectionString;
			}

			if (connectionString == null)
				connectionString = new ConnectionString();

			using (ConnectionStringEditorForm form = new ConnectionStringEditorForm(connectionString))
			{
				if (form.ShowDialog() == DialogResult.OK)
				{
					// The result goes back in the property's own type, so a string property gets
					// the text form.
					if (context.PropertyDescriptor.PropertyType == typeof(string))
					{
						return form.ConnectionString.ToString();
					}
					else
					{
						return form.ConnectionString;
					}
				}
				else
				{
					// On cancel the base editor returns the original value unchanged.
					return base.EditValue(context, provider, value);
				}
			}
		}

		public override UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}
	}
}
