
/*
 * Delegation reason codes: PerformerNotActive 0, Automatic 1, Delegation 2.
 */
namespace CalleFen.BackOffice.ObjectModel
{
	public enum TaskDelegateReason: int
	{
		PerformerNotActive = 0,

		Automatic = 1,

		Delegation = 2
	}
}
