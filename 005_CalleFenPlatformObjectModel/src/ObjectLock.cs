namespace CalleFen.Platform.ObjectModel
{
	/// <summary>
	/// Not flags: values 0 to 4 are mutually exclusive and cannot be combined.
	/// </summary>
	public enum ObjectLockStatus
	{
		Free,
		Locked,
		CheckedOut,
		OwnerLocked,
		OwnerCheckedOut,
	}

	public interface ILockManager
	{
		bool LockObject(IObjectRef objectRef, bool permanently);
		bool LockObject(ObjectBase objectInstance, bool permanently);
		void UnlockObject(IObjectRef objectRef);
		void UnlockObject(ObjectBase objectInstance);
		ObjectLockInfo GetObjectLockInfo(IObjectRef objectRef);
		ObjectLockInfo GetObjectLockInfo(ObjectBase objectInstance);
	}
}
