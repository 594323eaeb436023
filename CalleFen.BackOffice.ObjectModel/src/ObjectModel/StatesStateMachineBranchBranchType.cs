/*
 * Branch kind codes for a state machine: Point, Line or Script.
 */
using CalleFen.BackOffice.Localization;


namespace CalleFen.BackOffice.ObjectModel
{
	public enum StatesStateMachineBranchBranchType: int
	{
		Point = 0,

		Line = 1,

		Script = 2
	}
}
