using System;

namespace CalleFen.Platform.Utils.Maybe
{
	/// <summary>
	/// Null-safe evaluation: the value of a function of an object, or a fallback when the object is null.
	/// </summary>
	internal static class MaybeObjects
	{
		public static TResult Return<TInput, TResult>(TInput input, Func<TInput, TResult> evaluator, TResult failureValue)
			where TInput : class
		{
			return input == null ? failureValue : evaluator(input);
		}
	}
}
