/*
 * Dialog that edits a connection string in a property grid and shows its text form beside it,
 * refreshed after each property change.
 */
using System.Windows.Forms;

using CalleFen.Platform.CardHost;
using CalleFen.Platform.ObjectManager;

namespace CalleFen.Platform.WinForms.DataSource.Design
{
	internal sealed partial class ConnectionStringEditorForm : Form
	{
		private ConnectionString connectionString;

		public ConnectionStringEditorForm(ConnectionString connectionString)
		{
			if (connectionString == null) throw Error.ArgumentNull("connectionString");

			// The dialog works on the object returned by Clone, and ConnectionString exposes that
			// object, not the argument.
			this.connectionString = connectionString.Clone();

			InitializeComponent();
			// Must come after InitializeComponent, which creates the grid and text box this fills.
			this.InitializeControls();
		}

		public ConnectionString ConnectionString
		{
			get { return this.connectionString; }
		}

		private void InitializeControls()
		{
			this.grdProperties.SelectedObject = this.connectionString;
			this.txtConnectAddress.Text = this.connectionString.ToString();
		}

		private void grdProperties_PropertyValueChanged(object sender, PropertyValueChangedEventArgs e)
		{
			// The grid edits connectionString in place, so rendering it again is enough to refresh
			// the text.
			this.txtConnectAddress.Text = this.connectionString.ToString();
		}
	}
}
