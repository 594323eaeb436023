/*
 * Maps each search-model ConditionOperation to a FilterConditionOperation that carries the alias
 * used in filter text and a localized display name. The table is built on the first read of
 * WellKnownOperations, and that same dictionary instance is returned on every later read. Callers
 * look up an entry by its query enum value and read Alias or DisplayName from it. DisplayName is
 * computed from the resource manager and the alias on each read, so Alias is the only stored text.
 */
using System;
using System.Security;
using System.Security.Permissions;
using System.ComponentModel;
using System.Collections.Generic;
using CalleFen.Platform;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.Security.AccessControl;
using CalleFen.Platform.ObjectManager.SearchModel;



namespace CalleFen.Platform.SystemCards.ObjectModel
{
	/// <summary>
	/// Alias and SearchQueryOperation have private setters, so entries can only be configured by
	/// object initializers inside this class, as in the table below.
	/// </summary>
	public class FilterConditionOperation
	{
		/// <summary>
		/// Backing store for WellKnownOperations. It stays null until the first read of that
		/// property fills it.
		/// </summary>
		private static Dictionary<ConditionOperation, FilterConditionOperation> wellKnownOperations;
		
		/// <summary>
		/// The static constructor does no work. The table is filled on first access of
		/// WellKnownOperations, not here.
		/// </summary>
		static FilterConditionOperation()
		{
		}
		
		
		/// <summary>
		/// The well-known search conditions, keyed by the search query operation
		/// </summary>
		public static IReadOnlyDictionary<ConditionOperation, FilterConditionOperation> WellKnownOperations
		{
			get
			{
				// A null field means the table has not been built yet. Once filled, the field is
				// never reset, so the entries are created only on the first read.
				if (wellKnownOperations == null)
				{
					// Dictionary.Add throws on a repeated key, so each ConditionOperation may
					// appear only once in the list below. Adding a new operation means adding a
					// new, distinct key.
					wellKnownOperations = new Dictionary<ConditionOperation, FilterConditionOperation>();
					// Most aliases equal the enum member name, but the two range operations are
					// shortened. BetweenValues gets the alias Between here and NotBetweenValues
					// gets NotBetween further down, so filter text for these must use the short
					// forms.
					wellKnownOperations.Add(ConditionOperation.BetweenValues, new FilterConditionOperation() { Alias = "Between", SearchQueryOperation = ConditionOperation.BetweenValues });
					wellKnownOperations.Add(ConditionOperation.Contains, new FilterConditionOperation() { Alias = "Contains", SearchQueryOperation = ConditionOperation.Contains });
					wellKnownOperations.Add(ConditionOperation.EndsWith, new FilterConditionOperation() { Alias = "EndsWith", SearchQueryOperation = ConditionOperation.EndsWith });
					wellKnownOperations.Add(ConditionOperation.Equals, new FilterConditionOperation() { Alias = "Equals", SearchQueryOperation = ConditionOperation.Equals });
					wellKnownOperations.Add(ConditionOperation.GreaterEqual, new FilterConditionOperation() { Alias = "GreaterEqual", SearchQueryOperation = ConditionOperation.GreaterEqual });
					wellKnownOperations.Add(ConditionOperation.GreaterThan, new FilterConditionOperation() { Alias = "GreaterThan", SearchQueryOperation = ConditionOperation.GreaterThan });
					wellKnownOperations.Add(ConditionOperation.IsChildOf, new FilterConditionOperation() { Alias = "IsChildOf", SearchQueryOperation = ConditionOperation.IsChildOf });
					wellKnownOperations.Add(ConditionOperation.IsNotNull, new FilterConditionOperation() { Alias = "IsNotNull", SearchQueryOperation = ConditionOperation.IsNotNull });
					wellKnownOperations.Add(ConditionOperation.IsNull, new FilterConditionOperation() { Alias = "IsNull", SearchQueryOperation = ConditionOperation.IsNull });
					wellKnownOperations.Add(ConditionOperation.IsParentOf, new FilterConditionOperation() { Alias = "IsParentOf", SearchQueryOperation = ConditionOperation.IsParentOf });
					wellKnownOperations.Add(ConditionOperation.LessThan, new FilterConditionOperation() { Alias = "LessThan", SearchQueryOperation = ConditionOperation.LessThan });
					wellKnownOperations.Add(ConditionOperation.LessEqual, new FilterConditionOperation() { Alias = "LessEqual", SearchQueryOperation = ConditionOperation.LessEqual });
					wellKnownOperations.Add(ConditionOperation.NotBetweenValues, new FilterConditionOperation() { Alias = "NotBetween", SearchQueryOperation = ConditionOperation.NotBetweenValues });
					wellKnownOperations.Add(ConditionOperation.NotContains, new FilterConditionOperation() { Alias = "NotContains", SearchQueryOperation = ConditionOperation.NotContains });
					wellKnownOperations.Add(ConditionOperation.NotEquals, new FilterConditionOperation() { Alias = "NotEquals", SearchQueryOperation = ConditionOperation.NotEquals });
					wellKnownOperations.Add(ConditionOperation.NotIsChildOf, new FilterConditionOperation() { Alias = "NotIsChildOf", SearchQueryOperation = ConditionOperation.NotIsChildOf });
					wellKnownOperations.Add(ConditionOperation.NotIsParentOf, new FilterConditionOperation() { Alias = "NotIsParentOf", SearchQueryOperation = ConditionOperation.NotIsParentOf });
					wellKnownOperations.Add(ConditionOperation.NotOneOf, new FilterConditionOperation() { Alias = "NotOneOf", SearchQueryOperation = ConditionOperation.NotOneOf });
					wellKnownOperations.Add(ConditionOperation.OneOf, new FilterConditionOperation() { Alias = "OneOf", SearchQueryOperation = ConditionOperation.OneOf });
					wellKnownOperations.Add(ConditionOperation.StartsWith, new FilterConditionOperation() { Alias = "StartsWith", SearchQueryOperation = ConditionOperation.StartsWith });
					wellKnownOperations.Add(ConditionOperation.StrEquals, new FilterConditionOperation() { Alias = "StrEquals", SearchQueryOperation = ConditionOperation.StrEquals });
					wellKnownOperations.Add(ConditionOperation.StrEqualsInSensitive, new FilterConditionOperation() { Alias = "StrEqualsInSensitive", SearchQueryOperation = ConditionOperation.StrEqualsInSensitive });
					wellKnownOperations.Add(ConditionOperation.StrEqualsSensitive, new FilterConditionOperation() { Alias = "StrEqualsSensitive", SearchQueryOperation = ConditionOperation.StrEqualsSensitive });
					wellKnownOperations.Add(ConditionOperation.StrNotEquals, new FilterConditionOperation() { Alias = "StrNotEquals", SearchQueryOperation = ConditionOperation.StrNotEquals });
					wellKnownOperations.Add(ConditionOperation.StrNotEqualsInSensitive, new FilterConditionOperation() { Alias = "StrNotEqualsInSensitive", SearchQueryOperation = ConditionOperation.StrNotEqualsInSensitive });
					wellKnownOperations.Add(ConditionOperation.StrNotEqualsSensitive, new FilterConditionOperation() { Alias = "StrNotEqualsSensitive", SearchQueryOperation = ConditionOperation.StrNotEqualsSensitive });
					wellKnownOperations.Add(ConditionOperation.StrNotSearch, new FilterConditionOperation() { Alias = "StrNotSearch", SearchQueryOperation = ConditionOperation.StrNotSearch });
					wellKnownOperations.Add(ConditionOperation.StrSearch, new FilterConditionOperation() { Alias = "StrSearch", SearchQueryOperation = ConditionOperation.StrSearch });
				}
				// The dictionary is exposed as IReadOnlyDictionary, so the public surface offers
				// lookup only. For example, WellKnownOperations[ConditionOperation.Equals].Alias
				// yields Equals.
				return wellKnownOperations;
			}
		}
		
		/// <summary>
		/// The alias of the search condition to be used in the filter text
		/// </summary>
		public string Alias { get; private set; }
		
		/// <summary>
		/// The display name of the search condition
		/// </summary>
		public string DisplayName
		{
			// Looks up a resource whose name is built from the alias, and falls back to the alias
			// itself when GetString returns null. For the Between entry the key is
			// FilterConditionOperation_Between; with no such resource, the display name is simply
			// Between.
			get { return Resources.ResourceManager.GetString("FilterConditionOperation_" + Alias) ?? Alias; }
		}
		
		/// <summary>
		/// Operation in a search query
		/// </summary>
		internal ConditionOperation SearchQueryOperation { get; private set; }
	}
}
