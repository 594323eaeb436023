/*
 * Variable sync direction: into the process once or repeatedly, or back.
 */
using CalleFen.BackOffice.Localization;

namespace CalleFen.BackOffice.ObjectModel
{
	public enum KindsCardProcessVariableSync
	{
		ToProcessOneTime = 0,

		ToProcessMultiTimes = 1,

		FromProcess = 2
	}
}
