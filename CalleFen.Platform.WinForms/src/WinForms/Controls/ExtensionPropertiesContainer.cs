/*
 * Hosts one settings editor control, chosen at run time by type, and relays its change
 * notifications. Initialize creates an instance of the given type, or of the editor type named by
 * its EditorAttribute. If that instance implements IExtensionPropertiesControl, it fills the
 * container, gets the settings string and hides the "no properties" label. Clear removes the
 * editor and shows the label again. Type, Settings and Save pass through to the hosted editor, and
 * OnChanged is raised whenever the editor raises OnPropertiesChanged.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CalleFen.Platform.WinForms;
using System.Drawing;
using System.ComponentModel;
using System.Security;

namespace CalleFen.Platform.WinForms.Controls
{
	[ResDescriptionAttribute("CardChooseBox")]
	[System.ComponentModel.ToolboxItem(true)]
	public class ExtensionPropertiesContainer : System.Windows.Forms.UserControl
	{
		public event EventHandler OnChanged;
        
		private System.Windows.Forms.Label lblNoProperties;
		private System.ComponentModel.IContainer components = null;

		public ExtensionPropertiesContainer()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		public void Initialize(Type controlType, string settings)
		{
			if (controlType == null)
			{
				throw new ArgumentNullException("controlType");
			}

			CreateControl(controlType, settings);
		}

		public Type Type
		{
			get
			{
				if (ExtensionPropertiesControl != null)
					return ExtensionPropertiesControl.GetType();
				return null;
			}
		}

		public string Settings
		{
			get
			{
				if (ExtensionPropertiesControl != null)
					return ExtensionPropertiesControl.Settings;
				// Returns null when no editor is hosted.
				return null;
			}
		}

		public bool Save()
		{
			// With no hosted editor there is nothing to save, so the save counts as successful.
			return (ExtensionPropertiesControl == null) ? true : ExtensionPropertiesControl.Save();
		}

		public void Clear()
		{
			if (_extensionPropertiesControl != null)
			{
				// The editor is unsubscribed before its reference is dropped, so a removed editor
				// no longer raises OnChanged through this container.
				UnadviseEvents();
				Controls.Remove((Control)_extensionPropertiesControl);
				_extensionPropertiesControl = null;
				lblNoProperties.Visible = true;
			}
		}

		public IExtensionPropertiesControl ExtensionPropertiesControl
		{
			get
			{
				return _extensionPropertiesControl;
			}
		}

		#region Implementation
		private void CreateControl(Type controlType, string settings)
		{
			// Each call replaces the current editor, so the old one is unsubscribed and removed
			// first.
			Clear();
			object control = System.Activator.CreateInstance(GetEditorType(controlType));
			// An instance that does not implement the interface is dropped without an error, so
			// the container stays empty and the label stays visible.
			if (!(control is IExtensionPropertiesControl))
			 {
				return;
			}

			_extensionPropertiesControl = control as IExtensionPropertiesControl;
			Control ctrl = (Control)control;
			if (_extensionPropertiesControl == null)
			{
				throw new ArgumentException("controlType does not implement IExtensionPropertiesControl");
			}			
			ctrl.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
			Controls.Add(ctrl);
			ctrl.Location = new Point(0, 0);
			// The editor starts at the container's current size, and the four-side anchor keeps it
			// filling the container on resize.
			ctrl.Size = Size;
			_extensionPropertiesControl.Initialize(settings);
			lblNoProperties.Visible = false;
			AdviseEvents();
		}

		private Type GetEditorType(Type type)
		{
			object[] ettrs = type.GetCustomAttributes(typeof(EditorAttribute), false);
			// Only the first EditorAttribute declared on the type itself is used, because
			// inherited attributes are excluded. Its type name is resolved with Type.GetType.
			return (ettrs == null || ettrs.Length == 0) ? type : Type.GetType(((EditorAttribute)ettrs[0]).EditorTypeName);
		}

		private void ExtensionPropertiesControl_OnPropertiesChanged(object sender, EventArgs e)
		{
			if (OnChanged != null)
				OnChanged(this, e);
		}

		#endregion

		#region Events
		private void AdviseEvents()
		{
			ExtensionPropertiesControl.OnPropertiesChanged += new EventHandler(ExtensionPropertiesControl_OnPropertiesChanged);
		}

		private void UnadviseEvents()
		{
			ExtensionPropertiesControl.OnPropertiesChanged -= new EventHandler(ExtensionPropertiesControl_OnPropertiesChanged);
		}
		#endregion
        
		#region Component Designer generated code
		private IExtensionPropertiesControl _extensionPropertiesControl;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof (ExtensionPropertiesContainer));
			this.lblNoProperties = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// lblNoProperties
			// 
			resources.ApplyResources(this.lblNoProperties, "lblNoProperties");
			this.lblNoProperties.Name = "lblNoProperties";
			// 
			// ExtensionPropertiesContainer
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.lblNoProperties);
			this.Name = "ExtensionPropertiesContainer";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
