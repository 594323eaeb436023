/*
 * Holds one view row: the instance and descriptor IDs, either row data or order and selection, and
 * a read-access result cached after the first AccessCheck. Both constructors start the access
 * result as Unknown.
 */
#region Using directives

using System;

using CalleFen.Platform.Data.Metadata.ViewModel;

using CalleFen.Platform.StorageServer.Security;
using CalleFen.Platform.StorageServer.Methods;

#endregion

namespace CalleFen.Platform.StorageServer.View
{
	/// <summary>
	/// Because this is a struct, AccessCheck stores its cached result only in the copy it runs on.
	/// Calling it on a copy, such as a value read from a list indexer, leaves the stored element
	/// still Unknown.
	/// </summary>
	internal struct ViewRowInfo
	{
        #region .  Fields  .

		private readonly Guid	instanceId;
		private readonly Guid	descriptorId;
		private readonly int	order;
		private string			data;
		private readonly bool	isSelected;
		private AccessCheckResult	checkAccess;

        #endregion
        #region .  Constructors  .

        public ViewRowInfo(Guid instanceId, Guid descriptorID, string data)
		{
			this.instanceId = instanceId;
			this.descriptorId = descriptorID;
			this.data = data;
			this.order = 0;
			this.isSelected = false;
			this.checkAccess = AccessCheckResult.Unknown;
		}

		public ViewRowInfo(Guid instanceId, Guid descriptorID, int order, bool isSelected)
		{
			this.instanceId = instanceId;
			this.descriptorId = descriptorID;
			this.order = order;
			this.data = null;
			this.isSelected = isSelected;
			this.checkAccess = AccessCheckResult.Unknown;
        } 

        #endregion

		public Guid InstanceId
		{
			get { return instanceId; }
		}

		public Guid DescriptorID
		{
			get { return descriptorId; }
		}

		public int Order
		{
			get { return order; }
		}

		public string Data
		{
			get	{ return data; }
			set { data = value; }
		}

		public AccessCheckResult CheckAccess
		{
			get { return checkAccess; }
		}

		public bool IsSelected
		{
			get { return isSelected; }
		}

		public AccessCheckResult AccessCheck(bool useCache)
		{
			// The access check runs only while the result is Unknown; after that, Allowed or
			// Denied is returned without asking SecurityMethods again.
			if (checkAccess == AccessCheckResult.Unknown)
			{
				// The secure object carries the descriptor ID and an empty location, and it is
				// checked for READ access.
				SecureObject so = new SecureObject(SecureObjectEnum.Instance, instanceId, Guid.Empty);
				so.DescriptorId = descriptorId;
				checkAccess = SecurityMethods.AccessCheckObject(so, Guid.Empty, AccessRights.READ, false) ? AccessCheckResult.Allowed : AccessCheckResult.Denied;
			}
			return checkAccess;
		}
	}
}
