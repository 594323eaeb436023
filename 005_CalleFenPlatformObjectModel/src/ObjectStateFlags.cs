using System;

namespace CalleFen.Platform.ObjectModel
{
	/// <summary>
	/// Bit values: Modified | Attached is 9, so test individual bits with &amp; or HasFlag.
	/// </summary>
	[Flags]
	public enum ObjectStateFlags
	{
		None = 0,
		Modified = 1,
		Added = 2,
		Deleted = 4,
		Attached = 8,
		DeletedFromParent = 16,
	}

	[Flags]
	internal enum ObjectTreeWalkFlags
	{
		None = 0,
		WalkChildren = 1,
		WalkProperties = 2,
		WalkParent = 4,
		ForceLoad = 8,
	}
}
