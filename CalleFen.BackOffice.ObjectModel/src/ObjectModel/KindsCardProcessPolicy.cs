/*
 * Flag values combine: Command together with StateOperation gives 5.
 */
using System;
using CalleFen.BackOffice.Localization;

namespace CalleFen.BackOffice.ObjectModel
{
	[Flags]
	public enum KindsCardProcessPolicy
	{
		None = 0,

		Command = 1,

		StateBranch = 2,

		StateOperation = 4
	}
}
