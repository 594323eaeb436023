// Part of the navigator stand-in (see Navigator.cs): the frame window of a card and the frame object (ICardFrame)
// the card holds, and the navigator's message box.
using System;
using System.Windows.Forms;
using CalleFen.Platform.CardHost;

namespace CalleFen.Stubs.Navigator
{
	/// <summary>
	/// The window a card is shown in. Closing it asks the card (QueryClose), then closes and unloads
	/// the card.
	/// </summary>
	public sealed class CardWindow : Form
	{
		private readonly ICardUI cardUI;

		internal CardWindow(Navigator navigator, ICardUI cardUI, string caption)
		{
			Navigator = navigator;
			this.cardUI = cardUI;
			Frame = new CardFrame(this);
			Text = caption;
			StartPosition = FormStartPosition.CenterScreen;
		}

		public Navigator Navigator { get; private set; }

		/// <summary>The frame object handed to the card.</summary>
		public ICardFrame Frame { get; private set; }

		/// <summary>The card's control.</summary>
		public ICardUI CardUI
		{
			get { return cardUI; }
		}

		/// <summary>The card's size as the card gives it (GetWindowSize), for the window's client area.</summary>
		internal void SetCardSize(int width, int height, int minWidth, int minHeight, bool canResize)
		{
			ClientSize = new System.Drawing.Size(width, height);
			MinimumSize = SizeFromClientSize(new System.Drawing.Size(minWidth, minHeight));
			FormBorderStyle = canResize ? FormBorderStyle.Sizable : FormBorderStyle.FixedDialog;
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			// The card keeps its window open unless it answers to continue.
			if ((cardUI.QueryClose() & ActionFlags.ContinueAction) == 0)
				e.Cancel = true;
			base.OnFormClosing(e);
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			base.OnFormClosed(e);
			cardUI.Close();
			cardUI.Unload();
		}

		/// <summary>
		/// The card's frame: the window's caption, closing, refreshing the card and messages over the
		/// window. Disposing it releases the card's hold on the window, not the window.
		/// </summary>
		private sealed class CardFrame : ICardFrame
		{
			private CardWindow window;

			public CardFrame(CardWindow window)
			{
				this.window = window;
			}

			private CardWindow Window
			{
				get
				{
					if (window == null)
						throw new ObjectDisposedException("CardFrame");
					return window;
				}
			}

			public string Caption
			{
				get { return Window.Text; }
				set { Window.Text = value; }
			}

			public void Close()
			{
				Window.Close();
			}

			public void Refresh()
			{
				ICard card = Window.CardUI as ICard;
				if (card != null)
					card.Refresh();
			}

			public MessageResult ShowMessage(string caption, string text, string details, MessageType messageType, MessageButtons buttons = MessageButtons.Ok)
			{
				return Messages.Show(Window, caption, text, details, messageType, buttons);
			}

			public object GetService(Type serviceType)
			{
				if (serviceType == typeof(ICardFrame))
					return this;
				return Window.Navigator.GetService(serviceType);
			}

			public void Dispose()
			{
				window = null;
			}
		}
	}

	/// <summary>The navigator's message box: the text, then the details, with the type's icon and the buttons.</summary>
	internal static class Messages
	{
		public static MessageResult Show(IWin32Window owner, string caption, string text, string details, MessageType messageType, MessageButtons buttons)
		{
			if (!String.IsNullOrEmpty(details))
				text += Environment.NewLine + Environment.NewLine + details;

			MessageBoxButtons boxButtons;
			switch (buttons & MessageButtons.TypeMask)
			{
				case MessageButtons.OkCancel: boxButtons = MessageBoxButtons.OKCancel; break;
				case MessageButtons.AbortRetryIgnore: boxButtons = MessageBoxButtons.AbortRetryIgnore; break;
				case MessageButtons.YesNoCancel: boxButtons = MessageBoxButtons.YesNoCancel; break;
				case MessageButtons.YesNo: boxButtons = MessageBoxButtons.YesNo; break;
				case MessageButtons.RetryCancel: boxButtons = MessageBoxButtons.RetryCancel; break;
				default: boxButtons = MessageBoxButtons.OK; break;
			}

			MessageBoxIcon icon;
			switch (messageType)
			{
				case MessageType.Error: icon = MessageBoxIcon.Error; break;
				case MessageType.Question: icon = MessageBoxIcon.Question; break;
				case MessageType.Warning: icon = MessageBoxIcon.Warning; break;
				default: icon = MessageBoxIcon.Information; break;
			}

			MessageBoxDefaultButton defaultButton = (buttons & MessageButtons.DefButton3) != 0 ? MessageBoxDefaultButton.Button3
				: (buttons & MessageButtons.DefButton2) != 0 ? MessageBoxDefaultButton.Button2 : MessageBoxDefaultButton.Button1;

			// DialogResult and MessageResult number the answers alike (OK 1 ... No 7).
			return (MessageResult)(int)MessageBox.Show(owner, text, caption, boxButtons, icon, defaultButton);
		}
	}
}
