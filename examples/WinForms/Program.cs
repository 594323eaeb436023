// The shortest host of part 007's card controls: it opens a session of the storage server (through the
// ObjectManager, which hosts the server in this process and reads its databases from this program's
// configuration file), then shows a note card through the navigator stand-in. The note card's control shows
// the card its note names in a CardChooseBox, the categories dictionary in a BoundTreeView over a
// RowDataSource, and a WizardControl. Without a licence the server refuses the session, and the program
// shows that refusal and ends.
using System;
using System.Windows.Forms;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.WinForms;
using CalleFen.Platform.WinForms.Controls;
using CalleFen.Platform.WinForms.DataSource;
using CalleFen.Stubs.Navigator;

namespace CalleFen.Examples.WinForms
{
	public static class Program
	{
		/// <summary>The note shown when the command line names none.</summary>
		public static readonly Guid DefaultNoteId = new Guid("{A0070000-0000-4000-8000-000000000051}");

		[STAThread]
		public static void Main(string[] args)
		{
			Application.EnableVisualStyles();
			ConnectionString connection = new ConnectionString { ConnectAddress = "127.0.0.1", BaseName = "WinFormsDB" };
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
			using (session)
				Application.Run(ShowNote(session, args.Length > 0 ? new Guid(args[0]) : DefaultNoteId));
		}

		/// <summary>Shows the note through the navigator stand-in: its window, with the note card's control in it.</summary>
		public static CardWindow ShowNote(UserSession session, Guid noteId)
		{
			return new Navigator(session).ShowCard(noteId);
		}
	}

	/// <summary>
	/// The control of the note card type (its definition names this class as its ProgID).
	/// </summary>
	public class NoteCard : CardControl
	{
		private static readonly Guid MainInfoSection = new Guid("{A0070000-0000-4000-8000-000000000010}");
		private static readonly Guid CategoryType = new Guid("{A0070000-0000-4000-8000-000000000002}");
		private static readonly Guid ItemsSection = new Guid("{A0070000-0000-4000-8000-000000000020}");

		public NoteCard()
		{
			Document = new CardChooseBox { Dock = DockStyle.Top, Caption = "Document" };
			Categories = new BoundTreeView { Dock = DockStyle.Fill, RootNodeText = "Categories", FormatString = "{Name}" };
			Wizard = new WizardControl { Dock = DockStyle.Bottom, Height = 120 };
			Wizard.WizardPages.Add(new WizardPage { Text = "Check the document" });
			Wizard.WizardPages.Add(new WizardPage { Text = "Choose a category" });
			Controls.AddRange(new Control[] { Categories, Wizard, Document });
			Size = new System.Drawing.Size(480, 360);
		}

		public CardChooseBox Document { get; private set; }

		public BoundTreeView Categories { get; private set; }

		public WizardControl Wizard { get; private set; }

		protected override void OnCardActivated(CardActivatedEventArgs e)
		{
			base.OnCardActivated(e);
			string document = CardData.Sections[MainInfoSection].FirstRow.GetString("Document");
			Document.CardsTypeId = CardData.Type.Id;
			if (!String.IsNullOrEmpty(document))
				Document.Value = new Guid(document);

			RowDataSource items = new RowDataSource
			{
				SessionSource = new SessionSource { UseCardSession = true, Owner = this },
				CardTypeId = CategoryType,
				SectionTypeId = ItemsSection,
				FromDictionary = true,
			};
			// As a designer binds it: the tree fills when the binding source's initialization ends.
			BindingSource binding = new BindingSource();
			((System.ComponentModel.ISupportInitialize)binding).BeginInit();
			binding.DataSource = items;
			Categories.BindingSource = binding;
			((System.ComponentModel.ISupportInitialize)binding).EndInit();
		}
	}
}
