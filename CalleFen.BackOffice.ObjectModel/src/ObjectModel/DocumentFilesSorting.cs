/*
 * File ordering: WithoutSorting is 0, ByNameAsc is 1.
 */
using CalleFen.BackOffice.Localization;

namespace CalleFen.BackOffice.ObjectModel
{
	public enum DocumentFilesSorting
	{
		WithoutSorting = 0,

		ByNameAsc = 1
	}
}
