// Stand-in for the navigator: the native (COM) program that hosts the cards of the card libraries. It shows a
// card in a frame window and serves the card host (ICardHost) and the card's frame (ICardFrame) to the card's
// user interface. The native navigator creates the card's control from the ProgID of its card type's definition
// through COM and drives it through the native ICardUI; this stand-in finds the managed class of that ProgID
// among the loaded assemblies and drives it through the managed ICardUI path of part 007
// (CalleFen.Platform.CardHost): Init, QueryActivate, GetWindowSize, Load, Activate, and on closing QueryClose,
// Close, Unload. It has no folders, pickers or loaded extensions.
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml.Linq;
using CalleFen.Platform.CardHost;
using CalleFen.Platform.Extensibility;
using CalleFen.Platform.ObjectManager;

namespace CalleFen.Stubs.Navigator
{
	/// <summary>
	/// The card host over a session: opens cards in frame windows and serves the session to them.
	/// </summary>
	public sealed class Navigator : ICardHost
	{
		public Navigator(UserSession session)
		{
			if (session == null)
				throw new ArgumentNullException("session");
			Session = session;
		}

		public UserSession Session { get; private set; }

		/// <summary>Opens the card for editing.</summary>
		public CardWindow ShowCard(Guid cardId)
		{
			return ShowCard(cardId, ActivateMode.Edit, ActivateFlags.None, null);
		}

		/// <summary>
		/// Opens the card: creates the control of its card type, hands it the session and the card's
		/// data, asks it to activate, loads it into a new frame window, shows the window and activates
		/// the card. The flags the card answers to QueryActivate (saving, shortcuts, frame and status
		/// bar) are not acted on here.
		/// </summary>
		public CardWindow ShowCard(Guid cardId, ActivateMode activateMode, ActivateFlags activateFlags, object activateParams)
		{
			CardData cardData = Session.CardManager.GetCardData(cardId);
			ICardUI cardUI = CreateCardUI(cardData);
			Control control = (Control)cardUI;

			ICardInitialize initialize = cardUI as ICardInitialize;
			if (initialize != null)
				initialize.Init(Session, cardData);

			cardUI.QueryActivate(this, activateMode, activateFlags, Guid.Empty, Guid.Empty, Guid.Empty, activateParams);

			int width = control.Width, height = control.Height, minWidth = 0, minHeight = 0;
			bool canResize = true;
			cardUI.GetWindowSize(activateMode, activateFlags, ref width, ref height, ref minWidth, ref minHeight, ref canResize);

			CardWindow window = new CardWindow(this, cardUI, cardData.Description);
			window.SetCardSize(width, height, minWidth, minHeight, canResize);
			control.Dock = DockStyle.Fill;
			window.Controls.Add(control);

			cardUI.Load(window.Frame);
			window.Show();
			cardUI.Activate(activateMode, activateFlags, Guid.Empty, Guid.Empty, Guid.Empty, activateParams);
			return window;
		}

		/// <summary>
		/// The control of the card type: the class whose ProgId (given by <see cref="ProgIdAttribute"/>,
		/// else its full name, as COM registration names a managed class) is the definition's ProgID.
		/// </summary>
		private static ICardUI CreateCardUI(CardData cardData)
		{
			string progId = (string)XDocument.Parse(cardData.Type.Definition).Root.Attribute("ProgID");
			if (String.IsNullOrEmpty(progId))
				throw new InvalidOperationException("The card type " + cardData.Type.Alias + " names no card control (ProgID).");

			Type type = AppDomain.CurrentDomain.GetAssemblies()
				.Where(assembly => !assembly.IsDynamic)
				.SelectMany(assembly => GetTypes(assembly))
				.FirstOrDefault(t => typeof(ICardUI).IsAssignableFrom(t) && typeof(Control).IsAssignableFrom(t) && !t.IsAbstract && ProgIdOf(t) == progId);
			if (type == null)
				throw new InvalidOperationException("The card control " + progId + " is not registered.");
			return (ICardUI)Activator.CreateInstance(type);
		}

		private static Type[] GetTypes(Assembly assembly)
		{
			try
			{
				return assembly.GetExportedTypes();
			}
			catch (Exception)
			{
				return Type.EmptyTypes;
			}
		}

		private static string ProgIdOf(Type type)
		{
			ProgIdAttribute progId = (ProgIdAttribute)Attribute.GetCustomAttribute(type, typeof(ProgIdAttribute), false);
			return progId != null ? progId.Value : type.FullName;
		}

		#region ICardHost

		public Guid SelectCard(string caption)
		{
			return SelectCard(caption, null);
		}

		public Guid SelectCard(string caption, string filter)
		{
			throw new NotSupportedException("The navigator stand-in has no card picker.");
		}

		public Guid SelectFolder(string caption)
		{
			return SelectFolder(caption, 0, Guid.Empty);
		}

		public Guid SelectFolder(string caption, int allowedTypes, Guid currentFolderId)
		{
			throw new NotSupportedException("The navigator stand-in has no folders.");
		}

		public Guid SelectFolder(string caption, object selectParams)
		{
			throw new NotSupportedException("The navigator stand-in has no folders.");
		}

		public object SelectFromCard(Guid cardId, string caption, object activateParams)
		{
			throw new NotSupportedException("The navigator stand-in has no selection dialogs of cards.");
		}

		public MessageResult ShowMessage(string caption, string text, string details, MessageType messageType, MessageButtons buttons, IntPtr hWnd)
		{
			return Messages.Show(hWnd != IntPtr.Zero ? Control.FromHandle(hWnd) : null, caption, text, details, messageType, buttons);
		}

		/// <summary>The host's loaded extensions, a service of the host; the stand-in loads none.</summary>
		public INavExtensionManager ExtensionManager
		{
			get { return (INavExtensionManager)GetService(typeof(INavExtensionManager)); }
		}

		public object GetService(Type serviceType)
		{
			if (serviceType == typeof(UserSession))
				return Session;
			if (serviceType == typeof(ICardHost))
				return this;
			return null;
		}

		public void Dispose()
		{
		}

		#endregion
	}
}
