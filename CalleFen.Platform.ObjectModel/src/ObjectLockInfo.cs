namespace CalleFen.Platform.ObjectModel
{
	/// <summary>
	/// Represents information about an object lock.
	/// </summary>
	public class ObjectLockInfo
	{
		/// <summary>
		/// Owner becomes an empty string, not null, when none is given.
		/// </summary>
		public ObjectLockInfo(ObjectLockStatus status) : this(status, string.Empty)
		{
		}

		/// <summary>
		/// Values are fixed after construction, since both setters are private.
		/// </summary>
		public ObjectLockInfo(ObjectLockStatus status, string owner)
		{
			Status = status;
			Owner = owner;
		}

		/// <summary>
		/// Gets an object lock status.
		/// </summary>
		public ObjectLockStatus Status { get; private set; }

		/// <summary>
		/// Gets an object lock owner.
		/// </summary>
		public string Owner { get; private set; }
	}
}
