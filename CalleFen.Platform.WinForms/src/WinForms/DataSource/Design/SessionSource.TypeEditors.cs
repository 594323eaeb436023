/*
 * Provides a drop-down property editor for choosing a SessionSource. EditValue fills a
 * SessionSourceList with every SessionSource component found in the design container, below a
 * fixed "none" node, and preselects the current value. It then opens the list through the editor
 * service. Any node click closes the drop-down, and the clicked node's Tag becomes the new value.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using CalleFen.Platform.ObjectManager;
using Resources = CalleFen.Platform.Resources;


namespace CalleFen.Platform.WinForms.DataSource.Design
{
	internal sealed class SessionSourceEditor : UITypeEditor
	{
		#region Методы
		#region EditValue
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			if (context != null && provider != null)
			{
				// If the editor service is unavailable, no list is shown and the incoming value is
				// returned unchanged.
				IWindowsFormsEditorService edSvc = (IWindowsFormsEditorService)ServiceUtil.QueryService<IWindowsFormsEditorService>(provider);
				if (edSvc != null)
				{
					using (SessionSourceList selectorControl = new SessionSourceList(edSvc))
					{
						foreach (IComponent component in context.Container.Components)
						{
							SessionSource sessionSource = component as SessionSource;
							if (sessionSource != null)
								selectorControl.AddSessionSource(sessionSource);
						}

						selectorControl.SetSelection(value as SessionSource);

						// DropDownControl blocks until the list calls CloseDropDown. The "none"
						// node has no Tag, so choosing it yields null and clears the property.
						edSvc.DropDownControl(selectorControl);
						if (selectorControl.SelectedNode != null)
							value = selectorControl.SelectedNode.Tag as SessionSource;
					}
				}
			}
			return value;
		}
		#endregion

		#region GetEditStyle
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}
		#endregion
		#endregion

		#region Свойства
		#region IsDropDownResizable
		public override bool IsDropDownResizable
		{
			get
			{
				return true;
			}
		}
		#endregion
		#endregion

		#region Класс SessionSourceList
		private sealed class SessionSourceList : TreeView
		{
			#region Константы
			/// <summary>
			/// These are indexes into imageList and must match the order of the Add calls in
			/// InitializeComponent: 0 is Icon_None, 1 is Icon_Session.
			/// </summary>
			private const int NoneImage = 0;
			private const int SessionSourceImage = 1;
			#endregion

			#region Переменные
			private IWindowsFormsEditorService service;
			private ImageList imageList;
			#endregion
			#region Конструкторы

			public SessionSourceList(IWindowsFormsEditorService service)
			{
				this.InitializeComponent();

				this.service = service;
				this.Nodes.Add(new TreeNode(Resources.Binding_NoneNode, NoneImage, NoneImage));
			}
			#endregion

			#region Методы
			#region OnNodeMouseClick
			protected override void OnNodeMouseClick(TreeNodeMouseClickEventArgs e)
			{
				base.OnNodeMouseClick(e);
				// Closing on any node click ends the wait in EditValue, so a single click commits
				// the choice.
				this.service.CloseDropDown();
			}
			#endregion

			#region AddSessionSource
			public void AddSessionSource(SessionSource sessionSource)
			{
				TreeNode node = new TreeNode(sessionSource.Site.Name, SessionSourceImage, SessionSourceImage);
				node.Tag = sessionSource;

				this.Nodes.Add(node);
			}
			#endregion

			#region SetSelection
			public void SetSelection(SessionSource value)
			{
				if (value != null)
				{
					foreach (TreeNode node in this.Nodes)
					{
						SessionSource tag = node.Tag as SessionSource;
						// Matches by reference. The "none" node's null Tag never matches, because
						// value is non-null here.
						if (object.ReferenceEquals(value, tag))
						{
							this.SelectedNode = node;
							break;
						}
					}
				}
			}
			#endregion

			private void InitializeComponent()
			{
				this.imageList = new System.Windows.Forms.ImageList();
				this.imageList.Images.Add(CalleFen.Platform.Resources.Icon_None);
				this.imageList.Images.Add(CalleFen.Platform.Resources.Icon_Session);
				this.BorderStyle = BorderStyle.None;
				this.HotTracking = true;
				this.ImageList = this.imageList;
				this.ShowRootLines = false;
			}
			#endregion
		}
		#endregion
	}

}
