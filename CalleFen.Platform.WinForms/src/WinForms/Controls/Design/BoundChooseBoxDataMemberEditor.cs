/*
 * Supplies a resizable drop-down editor for the data member of a BoundChooseBox at design time.
 * EditValue lists the item property names exposed by the control's BindingSource in a
 * DataMemberList, preselects the current value, and shows the list through the Windows Forms
 * editor service. It then returns the chosen name.
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel;

namespace CalleFen.Platform.WinForms.Controls.Design
{
	internal sealed class BoundChooseBoxDataMemberEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// Without a context, a provider or an editor service, the incoming value is returned
			// unchanged.
			if (context != null && provider != null)
			{
				IWindowsFormsEditorService editorService = ServiceUtil.QueryService<IWindowsFormsEditorService>(provider);
				if (editorService != null)
				{
					using (DataMemberList dataMemberList = new DataMemberList(editorService))
					{
						BoundChooseBox control = (BoundChooseBox)context.Instance;

						if (control.BindingSource != null)
						{
							foreach (PropertyDescriptor item in control.BindingSource.GetItemProperties(null))
								dataMemberList.AddDataMember(item.Name);
						}

						dataMemberList.SetSelection(value as String);

						editorService.DropDownControl(dataMemberList);

						// If no node is selected when the drop-down closes, the old value is kept.
						// A node whose text equals Resources.DataSource_None clears the member to
						// null.
						if (dataMemberList.SelectedNode != null)
							value = dataMemberList.SelectedNode.Text != Resources.DataSource_None ? dataMemberList.SelectedNode.Text : null;
					}
				}
			}

			return value;
		}

		public override bool IsDropDownResizable
		{
			get { return true; }
		}
	}
}
