namespace CalleFen.Platform.ObjectModel.Search
{
	/// <summary>
	/// Or is 0, so default(QueryOperation) is Or.
	/// </summary>
	public enum QueryOperation
	{
		Or,
		And,
		// Other names (006's services).
		OR = Or,
		AND = And,
	}

	public enum CompareOperation
	{
		Equals,
		NotEquals,
		// Other names (006's services).
		Equal = Equals,
		NotEqual = NotEquals,
		Contains,
		StartsWith,
		EndsWith,
		IsNull,
	}
}
