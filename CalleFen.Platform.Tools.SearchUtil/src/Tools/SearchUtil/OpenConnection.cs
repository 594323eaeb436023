/*
 * Builds the connection form, fills its fields from a connection string, and lists the known
 * servers when the form loads. On OK the fields are turned back into a connection string that
 * builds DatabaseParameters. The authentication choice is an index into a list filled in the
 * constructor, and two constants tie that order to the enabling of the user and password boxes.
 */
using System;
using System.Windows.Forms;
using CalleFen.Platform.StorageServer;
using CalleFen.Platform.StorageServer.Database;

namespace CalleFen.Platform.Tools.SearchUtil
{
	/// <summary>
	/// Asks for the server, the authentication, the user and the database, and on OK loads the
	/// database's parameters through a new connection. A connection that fails is reported and the
	/// dialog stays open.
	/// </summary>
	internal class OpenConnection : Form
	{
		/// <summary>
		/// These indices must match the order in which the constructor adds the two authentication
		/// items.
		/// </summary>
		private const int WindowsAuthIndex = 0;
		private const int SqlServerAuthIndex = 1;

		private System.ComponentModel.IContainer components = null;
		private Label lblServer;
		private ComboBox cboServer;
		private Label lblAuthentication;
		private ComboBox cboAuthentication;
		private Label lblUserName;
		private TextBox txtUserName;
		private Label lblPassword;
		private TextBox txtPassword;
		private Label lblDatabase;
		private TextBox txtDatabase;
		private Button cmdOK;
		private Button cmdCancel;

		private DatabaseParameters m_dbInfo;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.lblServer = new Label();
			this.cboServer = new ComboBox();
			this.lblAuthentication = new Label();
			this.cboAuthentication = new ComboBox();
			this.lblUserName = new Label();
			this.txtUserName = new TextBox();
			this.lblPassword = new Label();
			this.txtPassword = new TextBox();
			this.lblDatabase = new Label();
			this.txtDatabase = new TextBox();
			this.cmdOK = new Button();
			this.cmdCancel = new Button();
			this.SuspendLayout();
			//
			// lblServer
			//
			this.lblServer.AutoSize = true;
			this.lblServer.Location = new System.Drawing.Point(12, 15);
			this.lblServer.Name = "lblServer";
			this.lblServer.TabIndex = 0;
			this.lblServer.Text = "&Server:";
			//
			// cboServer
			//
			this.cboServer.Location = new System.Drawing.Point(110, 12);
			this.cboServer.Name = "cboServer";
			this.cboServer.Size = new System.Drawing.Size(228, 21);
			this.cboServer.TabIndex = 1;
			//
			// lblAuthentication
			//
			this.lblAuthentication.AutoSize = true;
			this.lblAuthentication.Location = new System.Drawing.Point(12, 42);
			this.lblAuthentication.Name = "lblAuthentication";
			this.lblAuthentication.TabIndex = 2;
			this.lblAuthentication.Text = "&Authentication:";
			//
			// cboAuthentication
			//
			this.cboAuthentication.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cboAuthentication.Location = new System.Drawing.Point(110, 39);
			this.cboAuthentication.Name = "cboAuthentication";
			this.cboAuthentication.Size = new System.Drawing.Size(228, 21);
			this.cboAuthentication.TabIndex = 3;
			this.cboAuthentication.SelectedIndexChanged += new EventHandler(this.cboAuthentication_SelectedIndexChanged);
			//
			// lblUserName
			//
			this.lblUserName.AutoSize = true;
			this.lblUserName.Location = new System.Drawing.Point(28, 69);
			this.lblUserName.Name = "lblUserName";
			this.lblUserName.TabIndex = 4;
			this.lblUserName.Text = "&User name:";
			//
			// txtUserName
			//
			this.txtUserName.Location = new System.Drawing.Point(126, 66);
			this.txtUserName.Name = "txtUserName";
			this.txtUserName.Size = new System.Drawing.Size(212, 20);
			this.txtUserName.TabIndex = 5;
			//
			// lblPassword
			//
			this.lblPassword.AutoSize = true;
			this.lblPassword.Location = new System.Drawing.Point(28, 96);
			this.lblPassword.Name = "lblPassword";
			this.lblPassword.TabIndex = 6;
			this.lblPassword.Text = "&Password:";
			//
			// txtPassword
			//
			this.txtPassword.Location = new System.Drawing.Point(126, 93);
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.Size = new System.Drawing.Size(212, 20);
			this.txtPassword.TabIndex = 7;
			this.txtPassword.UseSystemPasswordChar = true;
			//
			// lblDatabase
			//
			this.lblDatabase.AutoSize = true;
			this.lblDatabase.Location = new System.Drawing.Point(12, 123);
			this.lblDatabase.Name = "lblDatabase";
			this.lblDatabase.TabIndex = 8;
			//
			// txtDatabase
			//
			this.txtDatabase.Location = new System.Drawing.Point(110, 120);
			this.txtDatabase.Name = "txtDatabase";
			this.txtDatabase.Size = new System.Drawing.Size(228, 20);
			this.txtDatabase.TabIndex = 9;
			//
			// cmdOK
			//
			this.cmdOK.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
			this.cmdOK.FlatStyle = FlatStyle.System;
			this.cmdOK.Location = new System.Drawing.Point(166, 156);
			this.cmdOK.Name = "cmdOK";
			this.cmdOK.Size = new System.Drawing.Size(83, 24);
			this.cmdOK.TabIndex = 10;
			this.cmdOK.Text = "OK";
			this.cmdOK.UseVisualStyleBackColor = true;
			this.cmdOK.Click += new EventHandler(this.cmdOK_Click);
			//
			// cmdCancel
			//
			this.cmdCancel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
			this.cmdCancel.DialogResult = DialogResult.Cancel;
			this.cmdCancel.FlatStyle = FlatStyle.System;
			this.cmdCancel.Location = new System.Drawing.Point(255, 156);
			this.cmdCancel.Name = "cmdCancel";
			this.cmdCancel.Size = new System.Drawing.Size(83, 24);
			this.cmdCancel.TabIndex = 11;
			this.cmdCancel.Text = "Cancel";
			this.cmdCancel.UseVisualStyleBackColor = true;
			//
			// OpenConnection
			//
			this.AcceptButton = this.cmdOK;
			this.CancelButton = this.cmdCancel;
			this.ClientSize = new System.Drawing.Size(350, 192);
			this.Controls.Add(this.cmdCancel);
			this.Controls.Add(this.cmdOK);
			this.Controls.Add(this.txtDatabase);
			this.Controls.Add(this.lblDatabase);
			this.Controls.Add(this.txtPassword);
			this.Controls.Add(this.lblPassword);
			this.Controls.Add(this.txtUserName);
			this.Controls.Add(this.lblUserName);
			this.Controls.Add(this.cboAuthentication);
			this.Controls.Add(this.lblAuthentication);
			this.Controls.Add(this.cboServer);
			this.Controls.Add(this.lblServer);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "OpenConnection";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Connect to Database";
			this.Load += new EventHandler(this.OpenConnection_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		/// <summary>
		/// The fields start from the given connection string; an empty string leaves them empty with
		/// SQL Server authentication chosen.
		/// </summary>
		public OpenConnection(string connectionString)
		{
			// Must run first, since every line below writes to controls it creates.
			InitializeComponent();

			this.lblDatabase.Text = Resources.Msg_Name + ":";
			this.cboAuthentication.Items.Add(Resources.Msg_WindowsAuth);
			this.cboAuthentication.Items.Add(Resources.Msg_SqlServerAuth);

			this.cboServer.Text = SqlHelper.GetNamedValue(connectionString, SqlHelper.ConnectionStringServer);
			this.txtDatabase.Text = SqlHelper.GetNamedValue(connectionString, SqlHelper.ConnectionStringBase);
			this.txtUserName.Text = SqlHelper.GetNamedValue(connectionString, SqlHelper.ConnectionStringAccount);
			this.txtPassword.Text = SqlHelper.GetNamedValue(connectionString, SqlHelper.ConnectionStringPassword);
			// Any non-empty security value picks Windows authentication; setting SelectedIndex
			// raises SelectedIndexChanged, which enables or disables the user and password boxes.
			this.cboAuthentication.SelectedIndex =
				SqlHelper.GetNamedValue(connectionString, SqlHelper.ConnectionStringSecurity).Length > 0
				? WindowsAuthIndex : SqlServerAuthIndex;
		}

		/// <summary>
		/// The parameters of the database connected to; null until OK succeeds.
		/// </summary>
		public DatabaseParameters DbInfo
		{
			get { return m_dbInfo; }
		}

		private string ConnectionString
		{
			get
			{
				// Server and database are trimmed, but the user name and password are passed as
				// typed; the index test becomes the Windows-authentication flag.
				return SqlHelper.GenerateConnectionString(cboServer.Text.Trim(), txtDatabase.Text.Trim(),
					cboAuthentication.SelectedIndex == WindowsAuthIndex, txtUserName.Text, txtPassword.Text);
			}
		}

		private void OpenConnection_Load(object sender, EventArgs e)
		{
			try
			{
				Cursor = Cursors.WaitCursor;
				// The finally block restores the cursor even when the server lookup throws.
				foreach (string server in SqlHelper.GetSqlServerList())
					this.cboServer.Items.Add(server);
			}
			finally
			{
				Cursor = Cursors.Default;
			}
		}

		private void cboAuthentication_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Only SQL Server authentication uses a user and password, so Windows authentication
			// disables both boxes.
			bool sqlServerAuth = cboAuthentication.SelectedIndex == SqlServerAuthIndex;
			this.txtUserName.Enabled = sqlServerAuth;
			this.txtPassword.Enabled = sqlServerAuth;
		}

		private void cmdOK_Click(object sender, EventArgs e)
		{
			try
			{
				Cursor = Cursors.WaitCursor;
				// DialogResult and Close are reached only if this constructor succeeds; if it
				// throws, m_dbInfo keeps its earlier value and the form stays open.
				m_dbInfo = new DatabaseParameters(ConnectionString);
				DialogResult = DialogResult.OK;
				Close();
			}
			catch (Exception ex)
			{
				Cursor = Cursors.Default;
				Diagnostics.DebugHelper.DisplayError(ex, this);
			}
		}
	}
}
