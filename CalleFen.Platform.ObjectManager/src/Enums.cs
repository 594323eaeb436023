using System;

namespace CalleFen.Platform.ObjectManager
{
	/// <summary>
	/// The lock state of a card, a row or a file as the current session sees it. Names that stand for
	/// the same state have the same value; the server reports Free, Locked and OwnerLocked, the
	/// other states are set by the callers that keep them (versioned files, local copies).
	/// </summary>
	public enum LockStatus
	{
		/// <summary>Nobody holds a lock.</summary>
		Free = 0,
		NotLocked = Free,
		UnLocked = Free,
		Available = Free,
		Normal = Free,
		/// <summary>Another session or user holds the lock.</summary>
		Locked = 1,
		FullLocked = Locked,
		ServerLocked = Locked,
		/// <summary>Another session or user has checked the object out.</summary>
		CheckedOut = 2,
		/// <summary>The current session holds the lock.</summary>
		OwnerLocked = 3,
		CurrentUserLocked = OwnerLocked,
		LockedThis = OwnerLocked,
		/// <summary>The current session has checked the object out.</summary>
		OwnerCheckedOut = 4,
		CheckedOutByMe = OwnerCheckedOut,
		/// <summary>The current user holds the lock from another session.</summary>
		CurrentUserLockedByOtherProcess = 5,
		/// <summary>Locked for the time of one version's change, not for good.</summary>
		AutoVerLocked = 6,
		/// <summary>Locked until the next version is saved.</summary>
		AutoLockedNextVer = 7,
		/// <summary>Locked by a copy on this computer.</summary>
		LocalLocked = 8,
		/// <summary>Checked out to this computer.</summary>
		CheckedOutLocal = 9,
	}

	/// <summary>
	/// The state of a card on the server (<see cref="CardManager.GetCardState"/>).
	/// </summary>
	public enum ObjectState
	{
		/// <summary>The card exists and is not deleted.</summary>
		Normal = 0,
		Existing = Normal,
		Exists = Normal,
		Completed = Normal,
		/// <summary>The card is in the recycle bin.</summary>
		Deleted = 1,
		/// <summary>There is no such card.</summary>
		NotExist = 2,
		Erased = NotExist,
	}

	/// <summary>
	/// The kind of an encrypted object the server keeps for an object.
	/// </summary>
	public enum CryptObjectType
	{
		Certificate = 0,
		Key = 1,
	}

	/// <summary>
	/// How much of a card's data to read. The client reads every section of a card at once, so both
	/// modes read the same data.
	/// </summary>
	public enum FetchMode
	{
		Default = 0,
		All = 1,
	}

	/// <summary>
	/// The type of an extension method's parameter.
	/// </summary>
	public enum ParameterValueType
	{
		String = 0,
		Int = 1,
		Integer = Int,
		Bool = 2,
		Boolean = Bool,
		DateTime = 3,
		Guid = 4,
		Double = 5,
		Data = 6,
	}
}
