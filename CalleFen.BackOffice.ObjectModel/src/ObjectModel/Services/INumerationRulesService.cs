/*
 * Edits numeration rules, rule items, item conditions and numerators, and creates, fetches and
 * deletes the numbers attached to cards.
 */
using System;
using CalleFen.Platform.ObjectManager;

namespace CalleFen.BackOffice.ObjectModel.Services
{
	/// <summary>Provides methods for managing document registration number rules.</summary>
	public interface INumerationRulesService
	{
		NumerationRulesRuleItemCondition AddNewCondition(NumerationRulesRuleItem ruleItem);

		NumerationRulesNumerator AddNewNumerator();

		NumerationRulesRule AddNewRule();

		NumerationRulesRuleItem AddNewRuleItem(NumerationRulesRule rule);

		/// <summary>
		/// Looks a number up on the card by its number id.
		/// </summary>
		BaseCardNumber GetNumber(BaseCard baseCard, Guid numberId);

		/// <summary>
		/// Builds a number from a rule and needs both the raw CardData and the BaseCard object.
		/// </summary>
		BaseCardNumber CreateNumber(CardData cardData, BaseCard baseCard, NumerationRulesRule rule);

		/// <summary>
		/// Builds a number from a literal text string, with no rule involved.
		/// </summary>
		BaseCardNumber CreateTextNumber(BaseCard baseCard, string text);

		/// <summary>
		/// Removal of conditions and rule items takes the owning item or rule as well.
		/// </summary>
		void DeleteCondition(NumerationRulesRuleItemCondition condition, NumerationRulesRuleItem ruleItem);

		void DeleteNumber(BaseCardNumber domainObject);

		/// <summary>
		/// The only delete method here that returns a bool.
		/// </summary>
		bool DeleteNumerator(NumerationRulesNumerator numerator);

		void DeleteRule(NumerationRulesRule rule);

		void DeleteRuleItem(NumerationRulesRuleItem ruleItem, NumerationRulesRule rule);

		NumerationRulesRule FindRuleBy(NumerationRulesRuleItem ruleItem);
	}
}
