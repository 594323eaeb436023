/*
 * Modal settings dialog for the search utility. The caller passes whether the database supports
 * fulltext, sets the four properties, shows the form and reads the properties back. That flag
 * gates the fulltext and inflection options twice: their setters force them off, and
 * RefreshButtons disables their checkboxes. RefreshButtons runs on Load and on later checkbox
 * changes, which keeps control enabling in step with the current choices.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CalleFen.Platform.Tools.SearchUtil
{
    public class Settings : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.CheckBox chkFulltext;
        private System.Windows.Forms.CheckBox chkForPreview;
		private System.Windows.Forms.CheckBox chkUseInflection;
		private System.Windows.Forms.CheckBox chkSearchLimit;
		private System.Windows.Forms.NumericUpDown numTopCount;
		private System.Windows.Forms.Label lblItems;
		private System.Windows.Forms.Button cmdOK;
		private System.Windows.Forms.Button cmdCancel;
	
		/// <summary>
		/// Set only by the constructor; when false, the fulltext and inflection options cannot end
		/// up checked through their setters.
		/// </summary>
		private bool m_ftDatabase = false;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.chkFulltext = new System.Windows.Forms.CheckBox();
            this.chkForPreview = new System.Windows.Forms.CheckBox();
            this.chkUseInflection = new System.Windows.Forms.CheckBox();
            this.chkSearchLimit = new System.Windows.Forms.CheckBox();
            this.numTopCount = new System.Windows.Forms.NumericUpDown();
            this.lblItems = new System.Windows.Forms.Label();
            this.cmdOK = new System.Windows.Forms.Button();
            this.cmdCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.numTopCount)).BeginInit();
            this.SuspendLayout();
            // 
            // chkFulltext
            // 
            this.chkFulltext.AutoSize = true;
            this.chkFulltext.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkFulltext.Location = new System.Drawing.Point(12, 35);
            this.chkFulltext.Name = "chkFulltext";
            this.chkFulltext.Size = new System.Drawing.Size(146, 18);
            this.chkFulltext.TabIndex = 1;
            this.chkFulltext.Text = "Generate &fulltext queries";
            this.chkFulltext.UseVisualStyleBackColor = true;
            this.chkFulltext.CheckedChanged += new System.EventHandler(this.chkFulltext_CheckedChanged);
            // 
            // chkForPreview
            // 
            this.chkForPreview.AutoSize = true;
            this.chkForPreview.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkForPreview.Location = new System.Drawing.Point(12, 12);
            this.chkForPreview.Name = "chkForPreview";
            this.chkForPreview.Size = new System.Drawing.Size(196, 18);
            this.chkForPreview.TabIndex = 0;
            this.chkForPreview.Text = "Generate extended &preview scripts";
            this.chkForPreview.UseVisualStyleBackColor = true;
            // 
            // chkUseInflection
            // 
            this.chkUseInflection.AutoSize = true;
            this.chkUseInflection.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkUseInflection.Location = new System.Drawing.Point(12, 58);
            this.chkUseInflection.Name = "chkUseInflection";
            this.chkUseInflection.Size = new System.Drawing.Size(177, 18);
            this.chkUseInflection.TabIndex = 2;
            this.chkUseInflection.Text = "Use i&nflection in fulltext queries";
            this.chkUseInflection.UseVisualStyleBackColor = true;
            // 
            // chkSearchLimit
            // 
            this.chkSearchLimit.AutoSize = true;
            this.chkSearchLimit.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkSearchLimit.Location = new System.Drawing.Point(12, 81);
            this.chkSearchLimit.Name = "chkSearchLimit";
            this.chkSearchLimit.Size = new System.Drawing.Size(102, 18);
            this.chkSearchLimit.TabIndex = 3;
            this.chkSearchLimit.Text = "&Limit search by";
            this.chkSearchLimit.UseVisualStyleBackColor = true;
            this.chkSearchLimit.CheckedChanged += new System.EventHandler(this.chkSearchLimit_CheckedChanged);
            // 
            // numTopCount
            // 
            this.numTopCount.Location = new System.Drawing.Point(114, 80);
            this.numTopCount.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
            this.numTopCount.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numTopCount.Name = "numTopCount";
            this.numTopCount.Size = new System.Drawing.Size(77, 20);
            this.numTopCount.TabIndex = 4;
            this.numTopCount.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            // 
            // lblItems
            // 
            this.lblItems.AutoSize = true;
            this.lblItems.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblItems.Location = new System.Drawing.Point(197, 85);
            this.lblItems.Name = "lblItems";
            this.lblItems.Size = new System.Drawing.Size(31, 13);
            this.lblItems.TabIndex = 5;
            this.lblItems.Text = "items";
            // 
            // cmdOK
            // 
            this.cmdOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cmdOK.Location = new System.Drawing.Point(130, 129);
            this.cmdOK.Name = "cmdOK";
            this.cmdOK.Size = new System.Drawing.Size(83, 24);
            this.cmdOK.TabIndex = 6;
            this.cmdOK.Text = "OK";
            this.cmdOK.UseVisualStyleBackColor = true;
            this.cmdOK.Click += new System.EventHandler(this.cmdOK_Click);
            // 
            // cmdCancel
            // 
            this.cmdCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cmdCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cmdCancel.Location = new System.Drawing.Point(219, 129);
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.Size = new System.Drawing.Size(83, 24);
            this.cmdCancel.TabIndex = 7;
            this.cmdCancel.Text = "Cancel";
            this.cmdCancel.UseVisualStyleBackColor = true;
            this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
            // 
            // Settings
            // 
            this.AcceptButton = this.cmdOK;
            this.CancelButton = this.cmdCancel;
            this.ClientSize = new System.Drawing.Size(314, 165);
            this.Controls.Add(this.cmdCancel);
            this.Controls.Add(this.cmdOK);
            this.Controls.Add(this.lblItems);
            this.Controls.Add(this.numTopCount);
            this.Controls.Add(this.chkSearchLimit);
            this.Controls.Add(this.chkUseInflection);
            this.Controls.Add(this.chkForPreview);
            this.Controls.Add(this.chkFulltext);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Settings";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Settings";
            this.Load += new System.EventHandler(this.Settings_Load);
            ((System.ComponentModel.ISupportInitialize)(this.numTopCount)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		public Settings(bool ftDatabase)
		{
			InitializeComponent();
			m_ftDatabase = ftDatabase;
		}

		public bool PreviewScripts
		{
			set 
			{ 
				chkForPreview.Checked = value; 
			}
			get 
			{ 
				return chkForPreview.Checked; 
			}
		}

        public bool FulltextScripts
        {
            // Asking for true on a non-fulltext database leaves the box unchecked.
            set { chkFulltext.Checked = m_ftDatabase && value; }
            get { return chkFulltext.Checked; }
        }

        public bool UseInflection
		{
            set { chkUseInflection.Checked = m_ftDatabase && value; }
		    get{ return chkUseInflection.Checked; }
		}

        /// <summary>
        /// Zero or less means no limit. Setting 250 checks the limit box and shows 250, while
        /// setting 0 only unchecks it. Values above 1,000,000 fall outside numTopCount's range.
        /// </summary>
        public int TopNumber
        {
            set
            {
                if (value > 0)
                {
                    chkSearchLimit.Checked = true;
                    numTopCount.Value = value;
                }
                else
                    chkSearchLimit.Checked = false;
            }
            get
            {
                // When the limit is off, this returns 0 whatever number the spinner still shows.
                if (chkSearchLimit.Checked) return (int)numTopCount.Value;
                else return 0;
            }
        }

		private void RefreshButtons()
		{
			chkFulltext.Enabled = m_ftDatabase;
			// Inflection is enabled only when fulltext is both available and checked. Disabling it
			// does not clear its checked state.
			chkUseInflection.Enabled = m_ftDatabase && chkFulltext.Checked;

		    numTopCount.Enabled = chkSearchLimit.Checked;
		}

		private void Settings_Load(object sender, System.EventArgs e)
		{
			RefreshButtons();
		}

		private void chkFulltext_CheckedChanged(object sender, System.EventArgs e)
		{
			// Setters called before the form is shown skip this, because Load performs the first
			// refresh.
			if ( Visible ) RefreshButtons();
		}

		private void chkSearchLimit_CheckedChanged(object sender, System.EventArgs e)
		{
			if ( Visible ) RefreshButtons();
		}

		private void cmdOK_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.OK;
			Close();
		}

		private void cmdCancel_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}
    }
}
