using System;
using System.Security.AccessControl;

using CalleFen.Platform.Security.AccessControl;

namespace CalleFen.Platform.ObjectManager
{
	/// <summary>
	/// Base of the access control and audit security of the platform's secure objects; the derived
	/// classes give the rights enumeration and the rule types.
	/// </summary>
	public abstract class DVObjectSecurity : CommonObjectSecurity
	{
		protected DVObjectSecurity(SecureObjectType objectType)
			: base(false)
		{
		}

		/// <param name="objectType">The type of the secure object.</param>
		/// <param name="descBytes">A valid descriptor in self-relative format.</param>
		/// <param name="includeSections">The sections of the security descriptor to persist.</param>
		protected DVObjectSecurity(SecureObjectType objectType, byte[] descBytes, AccessControlSections includeSections)
			: this(objectType)
		{
			if (descBytes == null)
				throw Error.ArgumentNull("descBytes");

			SetSecurityDescriptorBinaryForm(descBytes, includeSections);
		}
	}
}
