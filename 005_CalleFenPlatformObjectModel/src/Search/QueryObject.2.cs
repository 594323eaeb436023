namespace CalleFen.Platform.ObjectModel.Search
{
	/// <summary>
	/// Or is 0, so default(QueryOperation) is Or.
	/// </summary>
	public enum QueryOperation
	{
		Or,
		And,
	}

	public enum CompareOperation
	{
		Equals,
		NotEquals,
		Contains,
		StartsWith,
		EndsWith,
		IsNull,
	}
}
