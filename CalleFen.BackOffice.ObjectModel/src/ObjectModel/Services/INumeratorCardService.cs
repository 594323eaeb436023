/*
 * Creates, fetches and deletes numerator cards, and adds or removes their ranges and zones.
 */
using System;
using CalleFen.Platform.ObjectManager.SystemCards;

namespace CalleFen.BackOffice.ObjectModel.Services
{
	/// <summary>Provides methods for managing numerator cards.</summary>
	public interface INumeratorCardService
	{
		NumeratorCard AddNumeratorCard();

		void DeleteNumeratorCard(NumeratorCard card);

		/// <summary>
		/// Deletes by id rather than by loaded card object.
		/// </summary>
		void DeleteNumeratorCard(Guid cardId);

		NumeratorCard GetNumeratorCard(Guid cardId);

		bool NumeratorCardReadOnly(NumeratorCard card);

		/// <summary>
		/// Bounds are plain ints, and ownerId assigns the range to an owner by id.
		/// </summary>
		NumeratorRange AddNumeratorRange(NumeratorCard card, int startNumber, int endNumber, Guid ownerId);

		void DeleteNumeratorRange(NumeratorRange range, NumeratorCard card);

		NumeratorZone AddNumeratorZone(NumeratorCard card, string name);

		void DeleteNumeratorZone(NumeratorZone zone, NumeratorCard card);
	}
}
