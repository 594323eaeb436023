namespace CalleFen.BackOffice.ObjectModel.Common
{
	/// <summary>
	/// Operation whose operands share one source type: the three-type operation with both sources
	/// equal, under the name that RuleBaseOperation&lt;TSource, TResult&gt; and RuleOperand&lt;TSource, TResult&gt; use.
	/// </summary>
	internal interface IRuleOperation<in TSource, out TResult> : IRuleOperation<TSource, TSource, TResult>
	{
	}
}
