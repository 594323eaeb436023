using System;
using System.Collections.Generic;

namespace CalleFen.Platform.StorageServer.Search
{
	/// <summary>
	/// Checks a search query before its SQL is built: the limit is not negative and every parameter of
	/// the query has a name of its own, since the builders key the parameters by name (a condition that
	/// names no declared parameter takes its literal values instead).
	/// </summary>
	internal static class SearchValidator
	{
		public static bool ValidateSearchQuery(CalleFen.Platform.Data.Metadata.SearchModel.SearchQuery query)
		{
			if (query == null || query.Limit < 0)
				return false;

			HashSet<string> names = new HashSet<string>();
			foreach (CalleFen.Platform.Data.Metadata.SearchModel.SearchParameter parameter in query.QueryParameters)
			{
				if (String.IsNullOrEmpty(parameter.Name) || !names.Add(parameter.Name))
					return false;
			}
			return true;
		}
	}
}
