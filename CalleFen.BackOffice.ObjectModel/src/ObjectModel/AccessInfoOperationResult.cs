/*
 * Access check outcome: None is 0, Allowed 1, Denied 2.
 */
using CalleFen.BackOffice.Localization;

namespace CalleFen.BackOffice.ObjectModel
{
	public enum AccessInfoOperationResult
	{
		None = 0,

		Allowed = 1,

		Denied = 2
	}
}
