/*
 * Thin wrappers over platform services that list the crypt accounts of a file and find an
 * employee's crypt key object for a file. Both throw on a null context before touching any
 * service.
 */
namespace CalleFen.BackOffice.Helpers
{
	using System;
	using System.Collections.Generic;

	using CalleFen.Platform;
	using CalleFen.Platform.ObjectManager;
	using CalleFen.Platform.ObjectModel;

	using CalleFen.BackOffice.ObjectModel;
	using CalleFen.BackOffice.ObjectModel.Services;

	static class CryptServiceHelper
	{
		#region Fields.ConstField

		private const string RepresentUserIdFieldAlias = "RepresentUserID";
		private const string CryptoIdFieldAlias = "CryptoID";

		#endregion
		#region Methods.Public
        public static IEnumerable<string> GetCryptAccounts(ObjectContext objectContext, Guid fileId)
		{
			// Параметры
			if (objectContext == null)
			{
				throw Error.ArgumentNull("objectContext");
			}

			// Список
			return objectContext.GetService<IFileStateService>().GetCryptAccounts(fileId);
		}

		/// <summary>
		/// Asks the access manager for key-type crypt objects of the file that belong to the
		/// employee's object reference id.
		/// </summary>
		public static Guid GetCryptObject(ObjectContext objectContext, StaffEmployee employee, Guid fileId)
		{
			// Параметры
			if (objectContext == null)
			{
				throw Error.ArgumentNull("objectContext");
			}

			if (employee == null)
			{
				throw Error.ArgumentNull("employee");
			}

			// Содержимое
			InfoRowCollection cryptKinds = objectContext.GetService<UserSession>().AccessManager.
				GetCryptObjects(fileId, CryptObjectType.Key, string.Empty,
					objectContext.GetObjectRef<StaffEmployee>(employee).Id);

			if (cryptKinds.Count > 0)
			{
				// Only the first returned row is used. A missing row and a null CryptoID field
				// both give Guid.Empty, so callers cannot tell them apart.
				return cryptKinds[0].GetGuid(CryptoIdFieldAlias) ?? Guid.Empty;
			}

			return Guid.Empty;
		}
		#endregion
	}
}
