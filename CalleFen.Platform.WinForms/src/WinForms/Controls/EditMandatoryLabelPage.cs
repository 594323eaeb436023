using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Security.AccessControl;
using CalleFen.Platform.Security.AccessControl;

namespace CalleFen.Platform.WinForms.Controls
{
	/// <summary>
	/// Страница диалога для редактирования мандатной метки в атрибутах защиты
	/// </summary>
	public class EditMandatoryLabelPage : PropertySheetPage
	{
		public EditMandatoryLabelPage()
		{
			InitializeComponent();
		}

		public ISecureObject SecureObject { get; set; }

		/// <summary>
		/// initialized is set only at the end, so control values applied before then do not mark
		/// the page changed.
		/// </summary>
		protected override void OnCreating(CancelEventArgs e)
		{
			base.OnCreating(e);

			if (SecureObject != null)
			{
				try
				{
					GenericAce ace = GetMandatoryAce();
					MandatoryAccessLevel accessLevel;
					MandatoryAccessRights accessRights;
					if (ace != null && SecurityManager.IsMandatoryLabelAce(ace, out accessLevel, out accessRights))
					{
						trkAccessLevel.Value = (int)accessLevel;
						chkNoReadUp.Checked = (accessRights & MandatoryAccessRights.NoReadUp) != 0;
						chkNoWriteUp.Checked = (accessRights & MandatoryAccessRights.NoWriteUp) != 0;
						chkNoExecuteUp.Checked = (accessRights & MandatoryAccessRights.NoExecuteUp) != 0;
					}
					else if (ace != null)
						ShowErrorInfo(Resources.Error_EditMandatoryLabelPage_IvalidAce);
					else
						ShowErrorInfo(Resources.Error_EditMandatoryLabelPage_NoAce);
				}
				catch
				{
					// Any failure reading the descriptor is reported as denied access.
					ShowErrorInfo(Resources.Error_EditMandatoryLabelPage_AccessDenied);
				}
			}
			else
			{
				ShowErrorInfo(Resources.Error_EditMandatoryLabelPage_InvalidSecurable);
			}

			initialized = true;
		}

		protected override void OnApplyChanges(CancelEventArgs e)
		{
			base.OnApplyChanges(e);

			// Once an error text has replaced the controls, nothing is applied.
			if (SecureObject != null && !errorState)
			{
				MandatoryAccessLevel accessLevel = (MandatoryAccessLevel)trkAccessLevel.Value;
				MandatoryAccessRights accessRights = 0;
				if (chkNoReadUp.Checked)
					accessRights |= MandatoryAccessRights.NoReadUp;
				if (chkNoWriteUp.Checked)
					accessRights |= MandatoryAccessRights.NoWriteUp;
				if (chkNoExecuteUp.Checked)
					accessRights |= MandatoryAccessRights.NoExecuteUp;

				GenericAce ace = SecurityManager.CreateMandatoryLabelAce(AceFlags.None, accessLevel, accessRights);
				SetMandatoryAce(ace);
			}
		}

		/// <summary>
		/// Replaces every control on the page with one filling label and sets errorState, so later
		/// applies are skipped. Layout is suspended so it is redone once.
		/// </summary>
		private void ShowErrorInfo(string errorText)
		{
			if (errorText == null)
				throw Error.ArgumentNull("errorText");

			errorState = true;

			SuspendLayout();
			try
			{
				Controls.Clear();
				Label label = new Label();
				label.Dock = DockStyle.Fill;
				label.TextAlign = ContentAlignment.TopLeft;
				label.Text = errorText;
				Controls.Add(label);
				Dock = DockStyle.Fill;
			}
			finally
			{
				ResumeLayout();
			}
		}

		private GenericAce GetMandatoryAce()
		{
			// Reads the audit section together with the label section.
			const AccessControlSections sections = AccessControlSections.Audit
				| MandatoryLabelSection;

			RawSecurityDescriptor secDesc = new RawSecurityDescriptor(SecureObject.GetAccessControl(sections), 0);

			// SystemAcl is null when the descriptor has none. The result is the first ACE of the
			// label type, or null.
			if (secDesc.SystemAcl != null)
			{
				foreach (GenericAce ace in secDesc.SystemAcl)
				{
					if (ace.AceType == SystemMandatoryLabelAceType)
						return ace;
				}
			}

			return null;
		}

		private void SetMandatoryAce(GenericAce mandatoryAce)
		{
			// Only the label section is written: a system ACL that holds the label entry alone.
			RawAcl sacl = new RawAcl(GenericAcl.AclRevision, 1);
			sacl.InsertAce(0, mandatoryAce);
			RawSecurityDescriptor secDesc = new RawSecurityDescriptor(ControlFlags.SystemAclPresent, null, null, sacl, null);
			byte[] descBytes = new byte[secDesc.BinaryLength];
			secDesc.GetBinaryForm(descBytes, 0);
			SecureObject.SetAccessControl(descBytes, MandatoryLabelSection, AccessControlPropagation.None);
		}

		private void OnCheckedChanged(object sender, EventArgs e)
		{
			if (initialized)
				SetChanged(true);
		}

		private void trkAccessLevel_ValueChanged(object sender, EventArgs e)
		{
			if (initialized)
			{
				// Snaps to the nearest multiple of AccessLevelStep, with halves rounding up. For
				// example, 6000 becomes 4096 because the remainder 1904 is below 2048, and 7000
				// becomes 8192 because the remainder is 2904.
				int value = trkAccessLevel.Value / AccessLevelStep * AccessLevelStep;
				if (trkAccessLevel.Value - value >= AccessLevelStep / 2)
					value += AccessLevelStep;
				if (value != trkAccessLevel.Value)
				{
					// Setting Value raises ValueChanged again. The snapped value already matches,
					// so the recursion stops there.
					trkAccessLevel.Value = value;
					SetChanged(true);
				}
			}
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditMandatoryLabelPage));
			this.lblAccessLevel = new System.Windows.Forms.Label();
			this.lblRightsUp = new System.Windows.Forms.Label();
			this.lblRightsDown = new System.Windows.Forms.Label();
			this.trkAccessLevel = new System.Windows.Forms.TrackBar();
			this.chkNoReadUp = new System.Windows.Forms.CheckBox();
			this.chkNoWriteUp = new System.Windows.Forms.CheckBox();
			this.chkNoExecuteUp = new System.Windows.Forms.CheckBox();
			this.chkNoReadDown = new System.Windows.Forms.CheckBox();
			this.chkNoWriteDown = new System.Windows.Forms.CheckBox();
			this.chkNoExecuteDown = new System.Windows.Forms.CheckBox();
			this.lblUnauthorized = new System.Windows.Forms.Label();
			this.lblLow = new System.Windows.Forms.Label();
			this.lblMedium = new System.Windows.Forms.Label();
			this.lblHigh = new System.Windows.Forms.Label();
			this.lblSystem = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.trkAccessLevel)).BeginInit();
			this.SuspendLayout();
			// 
			// lblAccessLevel
			// 
			resources.ApplyResources(this.lblAccessLevel, "lblAccessLevel");
			this.lblAccessLevel.Name = "lblAccessLevel";
			// 
			// lblRightsUp
			// 
			resources.ApplyResources(this.lblRightsUp, "lblRightsUp");
			this.lblRightsUp.Name = "lblRightsUp";
			// 
			// lblRightsDown
			// 
			resources.ApplyResources(this.lblRightsDown, "lblRightsDown");
			this.lblRightsDown.Name = "lblRightsDown";
			// 
			// trkAccessLevel
			// 
			this.trkAccessLevel.LargeChange = AccessLevelStep;
			resources.ApplyResources(this.trkAccessLevel, "trkAccessLevel");
			this.trkAccessLevel.Maximum = 16384;
			this.trkAccessLevel.Name = "trkAccessLevel";
			this.trkAccessLevel.SmallChange = AccessLevelStep;
			this.trkAccessLevel.TickFrequency = AccessLevelStep;
			this.trkAccessLevel.ValueChanged += new System.EventHandler(this.trkAccessLevel_ValueChanged);
			// 
			// chkNoReadUp
			// 
			resources.ApplyResources(this.chkNoReadUp, "chkNoReadUp");
			this.chkNoReadUp.Name = "chkNoReadUp";
			this.chkNoReadUp.UseVisualStyleBackColor = true;
			this.chkNoReadUp.CheckedChanged += new System.EventHandler(this.OnCheckedChanged);
			// 
			// chkNoWriteUp
			// 
			resources.ApplyResources(this.chkNoWriteUp, "chkNoWriteUp");
			this.chkNoWriteUp.Name = "chkNoWriteUp";
			this.chkNoWriteUp.UseVisualStyleBackColor = true;
			this.chkNoWriteUp.CheckedChanged += new System.EventHandler(this.OnCheckedChanged);
			// 
			// chkNoExecuteUp
			// 
			resources.ApplyResources(this.chkNoExecuteUp, "chkNoExecuteUp");
			this.chkNoExecuteUp.Name = "chkNoExecuteUp";
			this.chkNoExecuteUp.UseVisualStyleBackColor = true;
			this.chkNoExecuteUp.CheckedChanged += new System.EventHandler(this.OnCheckedChanged);
			// 
			// chkNoReadDown
			// 
			resources.ApplyResources(this.chkNoReadDown, "chkNoReadDown");
			this.chkNoReadDown.Name = "chkNoReadDown";
			this.chkNoReadDown.UseVisualStyleBackColor = true;
			this.chkNoReadDown.CheckedChanged += new System.EventHandler(this.OnCheckedChanged);
			// 
			// chkNoWriteDown
			// 
			resources.ApplyResources(this.chkNoWriteDown, "chkNoWriteDown");
			this.chkNoWriteDown.Name = "chkNoWriteDown";
			this.chkNoWriteDown.UseVisualStyleBackColor = true;
			this.chkNoWriteDown.CheckedChanged += new System.EventHandler(this.OnCheckedChanged);
			// 
			// chkNoExecuteDown
			// 
			resources.ApplyResources(this.chkNoExecuteDown, "chkNoExecuteDown");
			this.chkNoExecuteDown.Name = "chkNoExecuteDown";
			this.chkNoExecuteDown.UseVisualStyleBackColor = true;
			this.chkNoExecuteDown.CheckedChanged += new System.EventHandler(this.OnCheckedChanged);
			// 
			// lblUnauthorized
			// 
			resources.ApplyResources(this.lblUnauthorized, "lblUnauthorized");
			this.lblUnauthorized.Name = "lblUnauthorized";
			// 
			// lblLow
			// 
			resources.ApplyResources(this.lblLow, "lblLow");
			this.lblLow.Name = "lblLow";
			// 
			// lblMedium
			// 
			resources.ApplyResources(this.lblMedium, "lblMedium");
			this.lblMedium.Name = "lblMedium";
			// 
			// lblHigh
			// 
			resources.ApplyResources(this.lblHigh, "lblHigh");
			this.lblHigh.Name = "lblHigh";
			// 
			// lblSystem
			// 
			resources.ApplyResources(this.lblSystem, "lblSystem");
			this.lblSystem.Name = "lblSystem";
			// 
			// EditMandatoryLabelPage
			// 
			this.Controls.Add(this.lblSystem);
			this.Controls.Add(this.lblHigh);
			this.Controls.Add(this.lblMedium);
			this.Controls.Add(this.lblLow);
			this.Controls.Add(this.lblUnauthorized);
			this.Controls.Add(this.chkNoExecuteDown);
			this.Controls.Add(this.chkNoWriteDown);
			this.Controls.Add(this.chkNoReadDown);
			this.Controls.Add(this.chkNoExecuteUp);
			this.Controls.Add(this.chkNoWriteUp);
			this.Controls.Add(this.chkNoReadUp);
			this.Controls.Add(this.trkAccessLevel);
			this.Controls.Add(this.lblRightsDown);
			this.Controls.Add(this.lblRightsUp);
			this.Controls.Add(this.lblAccessLevel);
			this.Name = "EditMandatoryLabelPage";
			resources.ApplyResources(this, "$this");
			((System.ComponentModel.ISupportInitialize)(this.trkAccessLevel)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private bool errorState = false;
		private bool initialized = false;
		/// <summary>
		/// With Maximum 16384, the track snaps to five positions: 0, 4096, 8192, 12288 and 16384.
		/// </summary>
		private const int AccessLevelStep = 0x1000;
		private const AccessControlSections MandatoryLabelSection = (AccessControlSections)0x10;
		private const AceType SystemMandatoryLabelAceType = (AceType)0x11;

		private System.Windows.Forms.Label lblAccessLevel;
		private System.Windows.Forms.Label lblRightsUp;
		private System.Windows.Forms.Label lblRightsDown;
		private System.Windows.Forms.TrackBar trkAccessLevel;
		private System.Windows.Forms.CheckBox chkNoReadUp;
		private System.Windows.Forms.CheckBox chkNoWriteUp;
		private System.Windows.Forms.CheckBox chkNoExecuteUp;
		private System.Windows.Forms.CheckBox chkNoReadDown;
		private System.Windows.Forms.CheckBox chkNoWriteDown;
		private System.Windows.Forms.CheckBox chkNoExecuteDown;
		private System.Windows.Forms.Label lblUnauthorized;
		private System.Windows.Forms.Label lblLow;
		private System.Windows.Forms.Label lblMedium;
		private System.Windows.Forms.Label lblHigh;
		private System.Windows.Forms.Label lblSystem;
	}
}
