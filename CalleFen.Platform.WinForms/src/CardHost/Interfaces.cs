using System;

namespace CalleFen.Platform.CardHost
{
	/// <summary>
	/// A card shown by the card host: its identifier and a refresh on an outside change.
	/// </summary>
	public interface ICard
	{
		Guid Id { get; }

		void Refresh();
	}

	/// <summary>
	/// The user interface of a card as the card host drives it: the host asks whether the card
	/// may activate, loads it into a frame, activates it, asks whether it may close, closes and
	/// unloads it.
	/// </summary>
	public interface ICardUI
	{
		ActionFlags QueryActivate(ICardHost cardHost, ActivateMode activateMode, ActivateFlags activateFlags, Guid modeId, Guid shortcutId, Guid folderId, object activateParams);

		void GetWindowSize(ActivateMode activateMode, ActivateFlags activateFlags, ref int width, ref int height, ref int minWidth, ref int minHeight, ref bool canResize);

		void Load(ICardFrame cardFrame);

		void Activate(ActivateMode activateMode, ActivateFlags activateFlags, Guid modeId, Guid shortcutId, Guid folderId, object activateParams);

		ActionFlags QueryClose();

		void Close();

		void Unload();

		/// <summary>
		/// The message is a boxed window message; the filters may change it.
		/// </summary>
		bool FilterMessage(ref object message);

		void Idle();
	}

	/// <summary>
	/// An action the host runs on a card in a given mode.
	/// </summary>
	public interface ICardUIAction
	{
		void Perform(ICardHost cardHost, Guid actionId, Guid modeId);

		void Perform(ICardHost cardHost, Guid actionId, Guid modeId, object hostParams);
	}

	/// <summary>
	/// The host of the cards: its pickers of cards, folders and values, its messages and its
	/// navigator extensions.
	/// </summary>
	public interface ICardHost : IServiceProvider, IDisposable
	{
		Guid SelectCard(string caption);

		Guid SelectCard(string caption, string filter);

		Guid SelectFolder(string caption);

		Guid SelectFolder(string caption, int allowedTypes, Guid currentFolderId);

		/// <summary>
		/// Picks a folder with the host's selection parameters (a ParameterCollection or Missing).
		/// </summary>
		Guid SelectFolder(string caption, object selectParams);

		object SelectFromCard(Guid cardId, string caption, object activateParams);

		MessageResult ShowMessage(string caption, string text, string details, MessageType messageType, MessageButtons buttons, IntPtr hWnd);

		Extensibility.INavExtensionManager ExtensionManager { get; }
	}

	/// <summary>
	/// The frame (window) a card is shown in.
	/// </summary>
	public interface ICardFrame : IServiceProvider, IDisposable
	{
		string Caption { get; set; }

		void Close();

		void Refresh();

		MessageResult ShowMessage(string caption, string text, string details, MessageType messageType, MessageButtons buttons = MessageButtons.Ok);
	}
}
