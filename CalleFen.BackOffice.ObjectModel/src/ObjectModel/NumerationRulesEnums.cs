using CalleFen.BackOffice.Localization;


namespace CalleFen.BackOffice.ObjectModel
{
	/// <summary>
	/// класификация границ действия счетчика нумератора
	/// </summary>
	public enum NumerationRulesNumeratorZoneType: int
	{
		/// <summary>
		/// Zero is the default and names no period.
		/// </summary>
		None = 0,

		Daily = 1,

		Weekly = 2,

		Monthly = 3,

		Yearly = 4
	}

	/// <summary>
	/// лексема для правила формирования нумератора
	/// </summary>
	public enum NumerationRulesRuleItemLexeme: int
	{
		Constant = 0,

	/// <summary>
	/// A rule item is either a constant literal (0) or an XSLT lexeme (1).
	/// </summary>
	Xslt = 1
	}
}
