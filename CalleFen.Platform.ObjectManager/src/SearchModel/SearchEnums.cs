using System;

namespace CalleFen.Platform.ObjectManager.SearchModel
{
	/// <summary>
	/// The comparison of a search condition. Names that stand for the same comparison have the same
	/// value; each is written as one of the search schema's operations
	/// (<see cref="CalleFen.Platform.Xml.Schemas.ConditionTypeOP"/>).
	/// </summary>
	public enum ConditionOperation
	{
		Equals = 0,
		Equal = Equals,
		NotEquals = 1,
		NotEqual = NotEquals,
		LessEqual = 2,
		NotGreater = LessEqual,
		LessThan = 3,
		Less = LessThan,
		GreaterEqual = 4,
		NotLess = GreaterEqual,
		GreaterThan = 5,
		Greater = GreaterThan,
		StartsWith = 6,
		EndsWith = 7,
		Contains = 8,
		NotContains = 9,
		IsNull = 10,
		IsNotNull = 11,
		OneOf = 12,
		Including = OneOf,
		NotOneOf = 13,
		/// <summary>Text equal whatever the case.</summary>
		StrEquals = 14,
		StrNotEquals = 15,
		BetweenValues = 16,
		NotBetweenValues = 17,
		IsChildOf = 18,
		InHierarchy = IsChildOf,
		IsParentOf = 19,
		/// <summary>Not under the row in its tree (the schema has no such operation: not written).</summary>
		NotIsChildOf = 20,
		/// <summary>Not above the row in its tree (the schema has no such operation: not written).</summary>
		NotIsParentOf = 21,
		/// <summary>Text equal in case too (written as Equals).</summary>
		StrEqualsSensitive = 22,
		/// <summary>Written as StrEquals.</summary>
		StrEqualsInSensitive = 23,
		/// <summary>Written as NotEquals.</summary>
		StrNotEqualsSensitive = 24,
		/// <summary>Written as StrNotEquals.</summary>
		StrNotEqualsInSensitive = 25,
		/// <summary>Text that holds the value (written as Contains).</summary>
		StrSearch = 26,
		/// <summary>Written as NotContains.</summary>
		StrNotSearch = 27,
		/// <summary>A pattern whose wildcards the value carries (written as Contains).</summary>
		EqualsWithWildcards = 28,
		/// <summary>A word that starts with the value (written as StartsWith).</summary>
		FullTextPrefixEq = 29,
	}

	/// <summary>How the conditions of a group are joined. And is 0.</summary>
	public enum ConditionGroupOperation
	{
		And = 0,
		Or = 1,
	}

	/// <summary>How a section query's rows join the results of the card query (Or is 0).</summary>
	public enum SectionQueryOperation
	{
		Or = 0,
		And = 1,
		AndNot = 2,
		/// <summary>Only the first row that the conditions find (written as And with a limit of one row).</summary>
		GetFirstRow = 3,
	}
}
