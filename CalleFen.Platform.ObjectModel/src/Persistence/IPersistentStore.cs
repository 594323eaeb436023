using System;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel.Search;
using CalleFen.Platform.Security.AccessControl;

namespace CalleFen.Platform.ObjectModel.Persistence
{
    /// <summary>
    /// Представляет интерфейс доступа к объектам хранилища.
    /// </summary>
    public interface IPersistentStore
    {
        /// <summary>
        /// Gets instance of the object.
        /// </summary>
        /// <param name="objectId">Id of the object.</param>
        /// <param name="refresh">Should the object be refreshed.</param>
        PropertyStore GetObject(Guid objectId, bool refresh);

        /// <summary>
        /// Gets instance of the object with specified type.
        /// </summary>
        /// <param name="objectTypeId">Type of the object.</param>
        /// <param name="objectId">Id of the object.</param>
        PropertyStore GetObject(Guid objectTypeId, Guid objectId);

        /// <summary>
        /// Creates new object instance.
        /// </summary>
        /// <param name="objectTypeId">Type of the object.</param>
        PropertyStore CreateObject(Guid objectTypeId);
        
        /// <summary>
        /// Deletes the object.
        /// </summary>
        /// <param name="objectId">Id of the object.</param>
        void DeleteObject(Guid objectId);

        /// <summary>
        /// Ensures that the object present in storage.
        /// </summary>
        /// <param name="objectId">Id of the object.</param>
        /// <param name="checkCache">Should the cache be analyzed.</param>
        bool ObjectExists(Guid objectId, bool checkCache);

        /// <summary>
        /// Ensures that the object with specified type present in storage.
        /// </summary>
        /// <param name="objectTypeId">Type of the object.</param>
        /// <param name="objectId">Id of the object.</param>
        /// <param name="checkCache">Should the cache be analyzed.</param>
        bool ObjectExists(Guid objectTypeId, Guid objectId, bool checkCache);

        /// <summary>
        /// Searches storage with a QueryObject and returns the matches as PropertyStore records
        /// rather than objects. IObjectContext.GetObjects and GetObjects&lt;T&gt; accept such
        /// stores to build instances. Conditions combine through QueryOperation and compare through
        /// CompareOperation. IObjectMapper.TransformQuery takes and returns a QueryObject, so its
        /// output can be passed here.
        /// </summary>
        PropertyStore[] FindObjects(QueryObject query);

        /// <summary>
        /// Gets type of the object.
        /// </summary>
        /// <param name="objectId">Id of the object.</param>
        Guid GetObjectType(Guid objectId);

        /// <summary>
        /// Loads file by its file Id to specified destination.
        /// </summary>
        /// <param name="fileId">Id of the file.</param>
        /// <param name="destinationFilePath">Full path to destination file.</param>
        void DownloadFile(Guid fileId, string destinationFilePath);

        /// <summary>
        /// Uploads file with the specified file Id to storage.
        /// </summary>
        /// <param name="fileId">Id of the file.</param>
        /// <param name="sourceFilePath">Source file path</param>
        void UploadFile(Guid fileId, string sourceFilePath);

        /// <summary>
        /// Uploads file to storage.
        /// </summary>
        /// <param name="sourceFilePath">Source file path.</param>
        /// <returns>Id of the file.</returns>
        Guid UploadFile(string sourceFilePath);

        /// <summary>
        /// Begins transaction.
        /// </summary>
        void StartTransaction();

        /// <summary>
        /// Commits transaction.
        /// </summary>
        void CommitTransaction();

        /// <summary>
        /// Rollbacks transaction.
        /// </summary>
        void RollbackTransaction();

		/// <summary>
		/// Gets aggregated account name.
		/// </summary>
		string UserAccount { get; }

		/// <summary>
		/// Creates actual security descriptor by inheritance using identity resolver, creator
		/// owner and using default security descriptor capabilities if provided.
		/// </summary>
		/// <param name="securityClassId">Security class.</param>
		/// <param name="parentDesc">Parent object security descriptor binary image.</param>
		/// <param name="propagationFlags">Could not be <see key="NoPropagateInherit"/> value, because creator owner
		/// resolution needs to be done.
		/// </param>
		/// <returns>Common security descriptor binary image.</returns>
		byte[] CreateSecurityDescriptor(Guid securityClassId, byte[] parentDesc,
			AccessControlPropagation propagationFlags);

		/// <summary>
		/// Compiles specified new parts of security descriptor (sections) with the old security descriptor.
		/// </summary>
		/// <param name="securityClassId">Security class.</param>
		/// <param name="oldDescriptor">Old security descriptor binary image or null, if no
		/// actual security is returned by the storage.</param>
		/// <param name="newDescriptor">New security descriptor binary image.</param>
		/// <param name="includeSections"><para>Becomes zero for each not defined security parts using combination of the following flags:</para>
		///
		/// <para><b>Dacl</b> is specified, replace DACL with the one present in the new security
		/// descriptor, including inherit status of the ACL; ACL is switched into protected
		/// mode and stops inheritance if the inherit status mask <b>DACL_PROTECTED</b> is set,
		/// is switched into non-protected mode and starts inheritance if it's zero.</para>
		///
		/// <para><b>Sacl</b> is specified, replace SACL with the one present in the new security
		/// descriptor, including inherit status of the ACL; ACL is switched into protected
		/// mode and stops inheritance if the inherit status mask <b>SACL_PROTECTED</b> is set,
		/// is switched into non-protected mode and starts inheritance if it's zero.</para>
		///
		/// <para><b>Owner</b> is specified, replace owner with one present in the new security descriptor.</para>
		///
		/// <para><b>Group</b> is specified, replace primary group with one present in the new
		/// security descriptor.</para>
		/// </param>
		/// <returns>Common security descriptor binary image that should be saved for a persisted
		/// object.</returns>
		byte[] UpdateSecurityDescriptor(Guid securityClassId, byte[] oldDescriptor, byte[] newDescriptor,
			System.Security.AccessControl.AccessControlSections includeSections);
    }
}
