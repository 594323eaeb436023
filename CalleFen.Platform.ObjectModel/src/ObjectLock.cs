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
		// Other names of the same states (006's services): not locked; locked by another session or
		// user; checked out by another; locked by this session; checked out by this session.
		None = Free,
		NotLocked = Free,
		Unlocked = Free,
		LockedByAnotherUser = Locked,
		LockedByAnotherSession = Locked,
		CheckedInAndLocked = Locked,
		SessionIsDifferent = Locked,
		CheckedOutAndLocked = CheckedOut,
		ReadWrite = OwnerLocked,
		SessionIsTheSame = OwnerLocked,
		Exists = OwnerCheckedOut,
		// A lock left from a session that has ended, of the current account or of another one (006's
		// kind service tells them apart from the lock report; no store reports them).
		OutdatedSessionIsTheSame = 5,
		AccountIsDifferent = 6,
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
