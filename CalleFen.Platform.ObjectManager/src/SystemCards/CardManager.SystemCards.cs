using System;

using CalleFen.Platform.ObjectManager.SystemCards;

namespace CalleFen.Platform.ObjectManager
{
	public sealed partial class CardManager
	{
		/// <summary>The object of a card, read from the server again first with <paramref name="refresh"/>.</summary>
		public object GetCard(Guid cardId, bool refresh)
		{
			return Wrap(GetCardData(cardId, refresh));
		}

		/// <summary>Drops the data of the card read so far.</summary>
		internal void Release(Guid cardId)
		{
			cards.Remove(cardId);
		}

		partial void CreateSystemCard(CardData cardData, ref object card)
		{
			Guid type = cardData.Type.Id;
			if (type == SystemCardIds.FoldersCard.ID)
				card = new FolderCard(cardData);
			else if (type == SystemCardIds.NavigatorCard.ID)
				card = new NavigatorCard(cardData);
			else if (type == SystemCardIds.SavedViewCard.ID)
				card = new ViewCard(cardData);
			else if (type == SystemCardIds.SavedSearchCard.ID)
				card = new SearchCard(cardData);
			else if (type == SystemCardIds.NumeratorCard.ID)
				card = new NumeratorCard(cardData);
			else if (type == SystemCardIds.VersionedFileCard.ID)
				card = new VersionedFileCard(cardData);
			else if (type == SystemCardIds.UserProfileCard.ID)
				card = new UserProfileCard(cardData);
		}
	}
}
