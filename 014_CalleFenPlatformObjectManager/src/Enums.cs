using System;

namespace CalleFen.Platform.ObjectManager
{
	/// <summary>
	/// The lock state of a card, a row or a file as the current session sees it.
	/// </summary>
	public enum LockStatus
	{
		/// <summary>Nobody holds a lock.</summary>
		Free = 0,
		NotLocked = Free,
		/// <summary>Another session or user holds the lock.</summary>
		Locked = 1,
		/// <summary>Another session or user has checked the object out.</summary>
		CheckedOut = 2,
		/// <summary>The current session holds the lock.</summary>
		OwnerLocked = 3,
		/// <summary>The current session has checked the object out.</summary>
		OwnerCheckedOut = 4,
	}

	/// <summary>
	/// The state of a card on the server (<see cref="CardManager.GetCardState"/>).
	/// </summary>
	public enum ObjectState
	{
		/// <summary>The card exists and is not deleted.</summary>
		Normal = 0,
		Existing = Normal,
		/// <summary>The card is in the recycle bin.</summary>
		Deleted = 1,
		/// <summary>There is no such card.</summary>
		NotExist = 2,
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
