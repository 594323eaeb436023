// The shortest host of part 004's settings extensions: the navigator's window "card project settings". It
// opens a session of the storage server (through the ObjectManager, which hosts the server in this process and
// reads its databases from this program's configuration file) and shows the settings card through the navigator
// stand-in; the card's control (SettingsCardControl) loads the extensions its rows name and shows their pages.
// Without a licence the server refuses the session, and the program shows that refusal and ends.
//
//   CalleFen.Examples.Settings.exe [/readonly]
using System;
using System.Linq;
using System.Windows.Forms;
using CalleFen.Platform.CardHost;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.WinForms.DataSource;
using CalleFen.Stubs.Navigator;

namespace CalleFen.Examples.Settings
{
	public static class Program
	{
		[STAThread]
		public static void Main(string[] args)
		{
			Application.EnableVisualStyles();
			ConnectionString connection = new ConnectionString { ConnectAddress = "127.0.0.1", BaseName = "SettingsDB" };
			UserSession session;
			try
			{
				SessionManager manager = SessionManager.CreateInstance();
				manager.Connect(connection.ToString());
				session = manager.CreateSession();
			}
			catch (Exception ex)
			{
				// As the session source's wizard reports a failed connection (its connection error and the
				// server's message).
				MessageBox.Show("The connection failed." + Environment.NewLine + ex.Message, Application.ProductName,
					MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}
			bool readOnly = args.Any(a => String.Equals(a, "/readonly", StringComparison.OrdinalIgnoreCase));
			using (session)
				Application.Run(ShowSettings(session, readOnly ? ActivateMode.ReadOnly : ActivateMode.Edit));
		}

		/// <summary>
		/// Shows the settings card through the navigator stand-in: its window, with the card's control in
		/// it; read-only, the extensions show their settings without changing them.
		/// </summary>
		public static CardWindow ShowSettings(UserSession session, ActivateMode mode)
		{
			return new Navigator(session).ShowCard(CalleFen.Platform.Cards.Constants.SettingsCard.ID, mode, ActivateFlags.None, null);
		}
	}
}
