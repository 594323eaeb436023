/*
 * Locks, unlocks and queries locks on objects. Every member is generic over T, constrained to
 * ObjectBase.
 */
namespace CalleFen.BackOffice.ObjectModel.Services
{
	/// <summary>Provides methods for LOCKing objects.</summary>
	public interface ILockService
	{
		/// <summary>
		/// Returns a bool, whereas LockObject below returns nothing.
		/// </summary>
		bool LockObjectBase<T>(T obj) where T : CalleFen.Platform.ObjectModel.ObjectBase;

		void LockObject<T>(T obj) where T : CalleFen.Platform.ObjectModel.ObjectBase;

		bool IsObjectLockedByAnotherUser<T>(T obj) where T : CalleFen.Platform.ObjectModel.ObjectBase;

		bool IsObjectLockedByAnotherUser<T>(T obj, out string ownerName) where T : CalleFen.Platform.ObjectModel.ObjectBase;

		bool IsObjectLockedByMe<T>(T obj) where T : CalleFen.Platform.ObjectModel.ObjectBase;

		/// <summary>
		/// Returns a bool plus two outputs, byMe and ownerName, which join what IsObjectLockedByMe
		/// and the ownerName overload of IsObjectLockedByAnotherUser each expose.
		/// </summary>
		bool IsObjectLocked<T>(T obj, out bool byMe, out string ownerName) where T : CalleFen.Platform.ObjectModel.ObjectBase;

		void UnlockObject<T>(T obj) where T : CalleFen.Platform.ObjectModel.ObjectBase;
	}
}
