using System;

namespace CalleFen.Platform.SystemCards.ObjectModel
{
	/// <summary>
	/// The card ids that this assembly's files name as Constants.X next to "using
	/// CalleFen.Platform.Cards;", which does not bring in the CalleFen.Platform.Cards.Constants
	/// namespace. Each one is the value held there.
	/// </summary>
	internal static class Constants
	{
		internal static class ComponentsCard
		{
			public static readonly Guid ID = CalleFen.Platform.Cards.Constants.ComponentsCard.ID;
		}

		internal static class SavedSearchCard
		{
			public static readonly Guid ID = CalleFen.Platform.Cards.Constants.SavedSearchCard.ID;
		}
	}
}
