using System.ComponentModel;
using CalleFen.Platform.ObjectManager.Metadata;

namespace CalleFen.Platform.Settings.Navigator.AddIn
{
	/// <summary>A card library that the tree of card types is about to show; a handler may leave it out.</summary>
	internal sealed class CardLibraryTreeNodeAddingEventArgs : CancelEventArgs
	{
		public CardLibraryTreeNodeAddingEventArgs(CardLibrary cardLibrary)
		{
			CardLibrary = cardLibrary;
		}

		public CardLibrary CardLibrary { get; private set; }
	}

	/// <summary>
	/// A card type that the tree of card types is about to show; a handler may leave it out or check
	/// it.
	/// </summary>
	internal sealed class CardTypeTreeNodeAddingEventArgs : CancelEventArgs
	{
		public CardTypeTreeNodeAddingEventArgs(CardType cardType)
		{
			CardType = cardType;
		}

		public CardType CardType { get; private set; }

		public bool Checked { get; set; }
	}
}
