namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	using System;
	using System.Linq;

	using CalleFen.Platform.Data.Metadata.CardModel;

	/// <summary>
	/// The lookup of a card definition's section by its alias (its name), which BaseCardMapper
	/// calls as a member of part 010's Card.
	/// </summary>
	internal static class CardModelExtensions
	{
		/// <summary>The card's top-level section of that alias (compared without regard to case); null when none.</summary>
		public static CardSection GetSectionByAlias(this Card card, string alias)
		{
			return card.Sections.FirstOrDefault(section => String.Equals(section.Name, alias, StringComparison.OrdinalIgnoreCase));
		}
	}
}
