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
		/// <summary>
		/// The store has reported every version of the object's data as read in full. No store of
		/// this assembly reports it, so a caller that requires it reads the object anew.
		/// </summary>
		AllVersionCompleted = 32,
		/// <summary>
		/// The object lives in another store and is not locked through this context. No store of
		/// this assembly marks an object so.
		/// </summary>
		Remote = 64,
		/// <summary>
		/// The object may be written without asking the store for access. No store of this assembly
		/// marks an object so: a caller that needs to know asks the store's access check.
		/// </summary>
		CanWrite = 128,
		// Other names (006's services): no flag; a new object; an object of the store (attached).
		Normal = None,
		Created = Added,
		New = Added,
		Persistent = Attached,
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
