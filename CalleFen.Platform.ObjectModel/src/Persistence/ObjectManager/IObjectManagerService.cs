using System;
using CalleFen.Platform.ObjectManager;

namespace CalleFen.Platform.ObjectModel.Persistence.ObjectManager
{
	// The server's card state, not the object context's ObjectState of this namespace's parent.
	using ObjectState = CalleFen.Platform.ObjectManager.ObjectState;

	public interface IObjectManagerService
	{
		CardData GetCardData(Guid cardId, bool refresh);
		ObjectState GetCardState(Guid cardId);

		bool Tracking { get; }

		/// <summary>
		/// Pair each BeginTrack with an EndTrack, in a finally block if the work between them can
		/// throw.
		/// </summary>
		void BeginTrack();
		void EndTrack();

		void AddCardData(CardData cardData, bool refreshed);
		void RemoveCard(Guid cardId);
	}
}
