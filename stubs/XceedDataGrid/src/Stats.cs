// Compile-only stand-in for Xceed's DataGrid for WPF: the statistic functions that part 012 adds
// to a collection view. They carry their names only; nothing computes a statistic.
using System.Collections.ObjectModel;

namespace Xceed.Wpf.DataGrid.Stats
{
	public abstract class StatFunction
	{
		protected StatFunction(string resultPropertyName, string sourcePropertyName)
		{
			ResultPropertyName = resultPropertyName;
			SourcePropertyName = sourcePropertyName;
		}

		public string ResultPropertyName { get; }

		public string SourcePropertyName { get; }
	}

	public class StatFunctionCollection : Collection<StatFunction>
	{
		public bool Contains(string resultPropertyName)
		{
			foreach (StatFunction function in this)
			{
				if (function.ResultPropertyName == resultPropertyName)
					return true;
			}
			return false;
		}
	}

	public class CountFunction : StatFunction
	{
		/// <summary>
		/// includeNullValues is dropped here; Xceed's CountFunction keeps it as IncludeNullValues.
		/// </summary>
		public CountFunction(string resultPropertyName, string sourcePropertyName, bool includeNullValues)
			: base(resultPropertyName, sourcePropertyName)
		{
		}
	}

	public class SumFunction : StatFunction
	{
		public SumFunction(string resultPropertyName, string sourcePropertyName)
			: base(resultPropertyName, sourcePropertyName)
		{
		}
	}

	public class AverageFunction : StatFunction
	{
		public AverageFunction(string resultPropertyName, string sourcePropertyName)
			: base(resultPropertyName, sourcePropertyName)
		{
		}
	}

	public class MinimumFunction : StatFunction
	{
		public MinimumFunction(string resultPropertyName, string sourcePropertyName)
			: base(resultPropertyName, sourcePropertyName)
		{
		}
	}

	public class MaximumFunction : StatFunction
	{
		public MaximumFunction(string resultPropertyName, string sourcePropertyName)
			: base(resultPropertyName, sourcePropertyName)
		{
		}
	}

	public class StandardDeviationFunction : StatFunction
	{
		public StandardDeviationFunction(string resultPropertyName, string sourcePropertyName)
			: base(resultPropertyName, sourcePropertyName)
		{
		}
	}
}
