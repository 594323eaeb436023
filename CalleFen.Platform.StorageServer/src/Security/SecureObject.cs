using System;

namespace CalleFen.Platform.StorageServer.Security
{
	/// <summary>
	/// Represents an object that stores permissions
	/// </summary>
	sealed class SecureObject : IEquatable<SecureObject>
	{
        /// <summary>
        /// Initializes a new instance of the SecureObject class
        /// </summary>
        /// <param name="objectType">Type of an object</param>
        /// <param name="objectId">Identifier of an object</param>
        /// <param name="locationId">Location identifier</param>
		public SecureObject(SecureObjectEnum objectType, Guid objectId, Guid locationId)
		{
			// Type, object id and location id are readonly, and they alone define equality and the
			// hash code. This keeps an instance stable as a dictionary or set key.
			this.objectType = objectType;
			this.objectId = objectId;
			this.locationId = locationId;
		}

        /// <summary>
        /// Object type
        /// </summary>
        /// <value>One of the SecureObjectEnum values
        /// Use this value only to identify object's type</value>
        /// <remarks>You must not use this enumeration to detect
        /// if this object is Card or Location or Folder or Employee</remarks>
		public SecureObject(SecureObjectEnum objectType, Guid objectId) : this(objectType, objectId, Guid.Empty)
		{
		}

		public SecureObjectEnum ObjectType
		{
			get { return objectType; }
		}

        /// <summary>
        /// Identifier of an object
        /// </summary>
		public Guid ObjectId
		{
			get { return objectId; }
		}

        /// <summary>
        /// Identifier of object's location
        /// </summary>
        /// <remarks>Get this identifier only if you need
        /// permissions of object's location</remarks>
        public Guid LocationId
		{
			get { return locationId; }
		}

        /// <summary>
        /// Identifier of insecure descriptor for this object
        /// </summary>
		public Guid DescriptorId
		{
			// DescriptorId is mutable and left out of Equals and GetHashCode, so changing it never
			// moves an object inside a hash-based collection.
			get; set;
		}

        private readonly SecureObjectEnum objectType;
    
		private readonly Guid objectId;
		private readonly Guid locationId;
		#region IEquatable<SecureObject> Members

        /// <summary>
        /// Compares two objects
        /// </summary>
        /// <param name="other">Object to compare with</param>
        /// <returns>True if objecs are equal</returns>
		public bool Equals(SecureObject other)
		{
			// Two objects with the same id but different locations or types are distinct. A null
			// argument is never equal.
			return other != null && other.objectType == objectType && other.objectId == objectId && other.locationId == locationId;
		}

		#endregion

        /// <summary>
        /// Compares two objects
        /// </summary>
        /// <param name="obj">Object to compare wit</param>
        /// <returns>True if objects are equal</returns>
		public override bool Equals(object obj)
		{
			// Any argument that is not a SecureObject becomes null through the as cast and so
			// compares unequal.
			return Equals(obj as SecureObject);
		}

		/// <summary>
		/// Gets the hash code of the object
		/// </summary>
		public override int GetHashCode()
		{
			// Combines exactly the fields Equals compares, so equal objects always share a hash
			// code.
			return objectType.GetHashCode() ^ objectId.GetHashCode() ^ locationId.GetHashCode();
		}
	}
}
