namespace CalleFen.Platform.Security.AccessControl
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Runtime.InteropServices;
	using System.Security.AccessControl;
	using System.Security.Principal;
	using System.Threading;

	using CalleFen.Platform.Interop;
	using NativeMethods = CalleFen.Platform.Interop.NativeMethods;

	using SecurityClass = Security.Configuration.SecurityClass;
	using SecurityClassProvider = Security.Configuration.ISecurityClassProvider;


	/// <summary>
	/// Represents a security system.
	/// </summary>
	public sealed class SecurityManager : ServiceContainer
	{
		// bits of an access mask that hold specific and standard rights
		private const int ACCESS_MASK_RIGHTS = 0x0FFFFFFF;

		// flags used by CreatePrivateObjectSecurityEx and SetPrivateObjectSecurityEx
		private const int SEF_DACL_AUTO_INHERIT = 0x01;
		private const int SEF_SACL_AUTO_INHERIT = 0x02;
		private const int SEF_AVOID_PRIVILEGE_CHECK = 0x08;
		private const int SEF_AVOID_OWNER_CHECK = 0x10;
		private const int SEF_DEFAULT_OWNER_FROM_PARENT = 0x20;
		private const int SEF_DEFAULT_GROUP_FROM_PARENT = 0x40;

		// propagation bits of the security information
		private const int SI_OWNER_RECURSE = 0x0100;
		private const int SI_RESET_DACL_TREE = 0x4000;
		private const int SI_RESET_SACL_TREE = 0x8000;

		// identifier authorities and layouts
		private const byte OBJECT_SID_AUTHORITY = 9;
		private const byte OBJECT_SID_SUBAUTHORITY_COUNT = 5;
		private const byte MANDATORY_LABEL_AUTHORITY = 16;
		private const byte SYSTEM_MANDATORY_LABEL_ACE_TYPE = 17;

		// Win32 error codes
		private const int ERROR_INVALID_LABEL = 1299;
		private const int ERROR_NONE_MAPPED = 1332;

		private readonly Dictionary<Guid, GenericMapping> genericMappings;
		private readonly ReaderWriterLock genericMappingsLock;
		private readonly NativeMethods.AuthzAccessCheckCallback accessCheckCallback;
		private AuthzResourceManagerHandle resourceManager;


		/// <summary>
		/// Initializes a new instance of the <see cref="SecurityManager"/> type.
		/// </summary>
		/// <param name="securityClassProvider">An object that provides security classes.</param>
		public SecurityManager(SecurityClassProvider securityClassProvider)
		{
			if (securityClassProvider == null)
				throw Error.ArgumentNull("securityClassProvider");

			// add security class provider as service
			AddService(typeof(SecurityClassProvider), securityClassProvider);

			genericMappings = new Dictionary<Guid, GenericMapping>();
			genericMappingsLock = new ReaderWriterLock();

			// The delegate is kept in a field so it lives as long as the resource manager. If it
			// were collected, native code would call into a freed thunk during conditional ACE
			// evaluation.
			accessCheckCallback = AccessCheckCallback;
			bool succeeded = NativeMethods.AuthzInitializeResourceManager(
				NativeMethods.AUTHZ_RM_FLAG_NO_AUDIT, accessCheckCallback, IntPtr.Zero, IntPtr.Zero, null, out resourceManager);
			if (!succeeded)
				throw Error.LastWin32Error();
		}

		internal AuthzResourceManagerHandle ResourceManager
		{
			get
			{
				if (resourceManager == null)
					throw Error.ObjectDisposed(this);

				return resourceManager;
			}
		}

		/// <summary>
		/// Releases the unmanaged resources used by the <see cref="SecurityManager"/> and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing"><b>true</b> to release both managed and unmanaged resources; <b>false</b> to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && resourceManager != null)
			{
				resourceManager.Dispose();
				resourceManager = null;
			}
		}


		/// <summary>
		/// Gets an object associated with the specified security class identifier.
		/// </summary>
		/// <param name="securityClassId">The security class identifier.</param>
		/// <returns>An object associated with the specified identifier.</returns>
		public SecurityClass GetSecurityClass(Guid securityClassId)
		{
			SecurityClassProvider securityClassProvider = ServiceUtil.GetService<SecurityClassProvider>(this);
			return securityClassProvider.GetSecurityClass(securityClassId);
		}


		/// <summary>
		/// Gets the generic mapping for the specified security class.
		/// </summary>
		/// <param name="securityClassId">The security class identifier.</param>
		/// <returns>A structure that identifies the generic access rights supported by the given object.</returns>
		public GenericMapping GetGenericMapping(Guid securityClassId)
		{
			// The reader lock is held during the miss path and upgraded only for the insert.
			// Because the upgrade may release the lock briefly, two threads can compute the same
			// entry. Both write identical values, so this is harmless.
			this.genericMappingsLock.AcquireReaderLock(Timeout.Infinite);
			GenericMapping genericMapping;
			try
			{
				if (this.genericMappings.TryGetValue(securityClassId, out genericMapping))
				{
					// found
					return genericMapping;
				}
				SecurityClass securityClass = this.GetSecurityClass(securityClassId);
				// An unknown class is not cached and returns a zeroed mapping. Mapping through it
				// then keeps only the specific and standard bits of the request.
				if (securityClass != null)
				{
					// genericMapping starts as the default from the failed lookup, so the
					// recursive fill builds on all-zero masks.
					this.CalculateGenericMapping(securityClassId, ref genericMapping);
					LockCookie lockCookie = genericMappingsLock.UpgradeToWriterLock(Timeout.Infinite);
					try
					{
						this.genericMappings[securityClassId] = genericMapping;
					}
					finally
					{
						genericMappingsLock.DowngradeFromWriterLock(ref lockCookie);
					}
				}
			}
			finally
			{
				this.genericMappingsLock.ReleaseReaderLock();
			}
			return genericMapping;
		}

		/// <summary>
		/// Maps generic access rights specified in an access mask to the corresponding specific access rights for the specified security class.
		/// </summary>
		/// <param name="securityClassId">The security class identifier.</param>
		/// <param name="accessMask">An access mask that will be modified to reflect the transized generic access rights.</param>
		/// <returns>An access mask with mapped specific access rights.</returns>
		public int MapGenericRights(Guid securityClassId, int accessMask)
		{
			GenericMapping genericMapping = GetGenericMapping(securityClassId);
			return MapGenericRights(ref genericMapping, accessMask);
		}

		/// <summary>
		/// Maps generic access rights specified in an access mask to the corresponding specific access rights for the specified generic mapping.
		/// </summary>
		/// <param name="mapping">The generic mapping.</param>
		/// <param name="accessMask">An access mask that will be modified to reflect the transized generic access rights.</param>
		/// <returns>An access mask with mapped specific access rights.</returns>
		public static int MapGenericRights(ref GenericMapping mapping, int accessMask)
		{
			if ((accessMask & unchecked((int)AccessMasks.GenericRead)) != 0)
				accessMask |= mapping.GenericRead;
			if ((accessMask & unchecked((int)AccessMasks.GenericWrite)) != 0)
				accessMask |= mapping.GenericWrite;
			if ((accessMask & unchecked((int)AccessMasks.GenericExecute)) != 0)
				accessMask |= mapping.GenericExecute;
			if ((accessMask & unchecked((int)AccessMasks.GenericAll)) != 0)
				accessMask |= mapping.GenericAll;
			// The top four generic bits are cleared after expansion. Example: GenericRead with
			// GenericRead mapped to 0x5 gives 0x80000005, and the result is 0x5.
			return accessMask & ACCESS_MASK_RIGHTS;
		}

		private void CalculateGenericMapping(Guid securityClassId, ref GenericMapping genericMapping)
		{
			SecurityClass securityClass = this.GetSecurityClass(securityClassId);
			if (securityClass != null)
			{
				// re-cursive update
				CalculateGenericMapping(securityClass.ParentId, ref genericMapping);

				foreach (var accessRight in securityClass.AccessRights)
				{
					// Hidden rights are never reachable through generic rights. They can only be
					// requested explicitly.
					if (accessRight.Hidden)
						continue;

					var mappings = accessRight.Mappings;
					if ((mappings & Security.Configuration.AccessRightMappings.GenericRead) != 0)
						genericMapping.GenericRead |= accessRight.Mask;
					if ((mappings & Security.Configuration.AccessRightMappings.GenericWrite) != 0)
						genericMapping.GenericWrite |= accessRight.Mask;
					if ((mappings & Security.Configuration.AccessRightMappings.GenericExecute) != 0)
						genericMapping.GenericExecute |= accessRight.Mask;
					if ((mappings & Security.Configuration.AccessRightMappings.GenericAll) != 0)
						genericMapping.GenericAll |= accessRight.Mask;
				}
			}
		}


		/// <summary>
		/// Creates a security context that represents current client.
		/// </summary>
		/// <returns>An object that represents client's security context.</returns>
		public SecurityContext CreateSecurityContext()
		{
			using (var identity	= WindowsIdentity.GetCurrent())
			{
				return CreateSecurityContext(identity);
			}
		}

		/// <summary>
		/// Creates a security context based on the access token that represents a Microsoft Windows logon session.
		/// </summary>
		/// <param name="identity">An <see cref="WindowsIdentity"/> object that represents Microsoft Windows logon session.</param>
		/// <returns>An object that represents client's security context.</returns>
		public SecurityContext CreateSecurityContext(WindowsIdentity identity)
		{
			if (identity == null)
				throw Error.ArgumentNull("identity");

			// enable SE_SECURITY_NAME privilege to calculate full security context
			EnableTokenPrivilege(identity.Token, NativeMethods.SE_SECURITY_NAME, true);
			try
			{
				// calculate client's security context based on token
				AuthzClientContextHandle clientContext;
				if (!NativeMethods.AuthzInitializeContextFromToken(0, identity.Token, this.ResourceManager, IntPtr.Zero, 0, IntPtr.Zero, out clientContext))
					throw Error.LastWin32Error();

				SecurityContext securityContext = new SecurityContext(clientContext, identity.User);
				InitializeSecurityContext(securityContext);
				return securityContext;
			}
			finally
			{
				EnableTokenPrivilege(identity.Token, NativeMethods.SE_SECURITY_NAME, false);
			}
		}

		/// <summary>
		/// Creates a security context that represents the specified trusted user.
		/// </summary>
		/// <param name="userSid">A SID that represents trusted user.</param>
		/// <returns>An object that represents client's security context.</returns>
		public SecurityContext CreateSecurityContext(SecurityIdentifier userSid)
		{
			if (userSid == null)
				throw Error.ArgumentNull("userSid");

			// get binary form of the specified SID
			byte[] sidBytes = new byte[userSid.BinaryLength];
			userSid.GetBinaryForm(sidBytes, 0);

			// calculate client's security context based on SID with full user rights
			AuthzClientContextHandle clientContext;
			if (!NativeMethods.AuthzInitializeContextFromSid(0, sidBytes, this.ResourceManager, IntPtr.Zero, 0, IntPtr.Zero, out clientContext))
			{
				int error = Marshal.GetLastWin32Error();
				if (error != ERROR_NONE_MAPPED)
					throw Error.LastWin32Error();
				// the groups of the SID can't be resolved, try again with AUTHZ_SKIP_TOKEN_GROUPS
				if (!NativeMethods.AuthzInitializeContextFromSid(NativeMethods.AUTHZ_SKIP_TOKEN_GROUPS, sidBytes, this.ResourceManager, IntPtr.Zero, 0, IntPtr.Zero, out clientContext))
					throw Error.LastWin32Error();
			}

			SecurityContext securityContext = new SecurityContext(clientContext, userSid);
			InitializeSecurityContext(securityContext);
			return securityContext;
		}

		private void InitializeSecurityContext(SecurityContext securityContext)
		{
			if (securityContext == null)
				throw Error.ArgumentNull("securityContext");

			ISecurityContextExtension securityContextExtension = ServiceUtil.QueryService<ISecurityContextExtension>(this);
			if (securityContextExtension != null)
				securityContextExtension.InitializeSecurityContext(securityContext);

			// The extension runs before Complete, so it can still add data to the context.
			securityContext.Complete();
		}

		private static bool EnableTokenPrivilege(IntPtr token, string privilegeName, bool enable)
		{
			long privilegeLuid;
			if (!NativeMethods.LookupPrivilegeValue(null, privilegeName, out privilegeLuid))
				throw Error.LastWin32Error();

			NativeMethods.TOKEN_PRIVILEGES newPrivileges = new NativeMethods.TOKEN_PRIVILEGES();
			newPrivileges.PrivilegeCount = 1;
			newPrivileges.Luid = privilegeLuid;
			newPrivileges.Attributes = enable ? NativeMethods.SE_PRIVILEGE_ENABLED : 0;
			return NativeMethods.AdjustTokenPrivileges(token, false, ref newPrivileges, 0, IntPtr.Zero, IntPtr.Zero);
		}


		/// <summary>
		/// Creates a Security Identifier (SID) that identifies the specified registered object.
		/// </summary>
		/// <param name="objectType">The object type identifier.</param>
		/// <param name="objectId">The object instance identifier.</param>
		/// <returns>A security identifier.</returns>
		public static SecurityIdentifier CreateObjectSid(int objectType, Guid objectId)
		{
			// Layout: 8-byte header, 4-byte object type, 16-byte GUID, which is 5 sub-authorities,
			// 28 bytes in total. Bytes 2 to 6 stay zero so the 6-byte big-endian authority equals
			// OBJECT_SID_AUTHORITY.
			byte[] sidSource = new byte[28];

			// BitConverter uses machine byte order. ParseObjectSid reads it back the same way, so
			// a round trip is consistent on a given machine.
			byte[] objectTypeBytes = BitConverter.GetBytes(objectType);
			byte[] objectIdBytes = objectId.ToByteArray();

			// revision - byte 0
			// sub-authority count - byte 1
			// identifier authority - bytes 2-7
			sidSource[0] = (byte)1;
			sidSource[1] = OBJECT_SID_SUBAUTHORITY_COUNT;
			sidSource[7] = OBJECT_SID_AUTHORITY;
			// copy object type
			objectTypeBytes.CopyTo(sidSource, 8);
			// copy object instance id
			objectIdBytes.CopyTo(sidSource, 12);

			return new SecurityIdentifier(sidSource, 0);
		}

		/// <summary>
		/// Parses the specified security identifier (SID) and determine if it identifies the registered object.
		/// </summary>
		/// <param name="objectSid">The security identifier (SID).</param>
		/// <param name="objectType">An object that receives object type identifier. This value is set to zero if the specified security identifier does not identify the registered object.</param>
		/// <param name="objectId">An object that receives object instance identifier. This value is set to empty <see cref="Guid"/> type if the specified security identifier does not identify the registered object.</param>
		/// <returns><b>true</b> if the specified security identifier identifies the registered object; otherwise <b>false</b>.</returns>
		public static bool ParseObjectSid(SecurityIdentifier objectSid, out int objectType, out Guid objectId)
		{
			if (objectSid == null)
				throw Error.ArgumentNull("objectSid");

			byte[] sidBytes = new byte[objectSid.BinaryLength];
			objectSid.GetBinaryForm(sidBytes, 0);
			return ParseObjectSid(sidBytes, 0, out objectType, out objectId);
		}

		/// <summary>
		/// Parses the specified security identifier (SID) and determines if it identifies the registered object.
		/// </summary>
		/// <param name="binaryForm">The binary form of the SID, represented as an array of bytes.</param>
		/// <param name="offset">The offset, in bytes, into binaryForm at which point to start reading the SID.</param>
		/// <param name="objectType">An object that receives object type identifier. This value is set to zero if the specified security identifier does not identify the registered object.</param>
		/// <param name="objectId">An object that receives object instance identifier. This value is set to empty <see cref="Guid"/> type if the specified security identifier does not identify the registered object.</param>
		/// <returns><b>true</b> if the specified security identifier identifies the registered object; otherwise <b>false</b>.</returns>
		public static bool ParseObjectSid(byte[] binaryForm, int offset, out int objectType, out Guid objectId)
		{
			if (binaryForm == null)
				throw Error.ArgumentNull("binaryForm");

			// Every header byte is compared, including the authority bytes that must be zero, so
			// other SIDs with 5 sub-authorities are rejected. Bytes after offset + 28 are not
			// checked.
			if (binaryForm.Length >= offset + 28
				&& binaryForm[offset] == 1
				&& binaryForm[offset + 1] == OBJECT_SID_SUBAUTHORITY_COUNT
				&& binaryForm[offset + 2] == 0
				&& binaryForm[offset + 3] == 0
				&& binaryForm[offset + 4] == 0
				&& binaryForm[offset + 5] == 0
				&& binaryForm[offset + 6] == 0
				&& binaryForm[offset + 7] == OBJECT_SID_AUTHORITY)
			{
				byte[] objectIdBytes = new byte[16];
				Array.Copy(binaryForm, offset + 12, objectIdBytes, 0, 16);

				objectType = BitConverter.ToInt32(binaryForm, offset + 8);
				objectId = new Guid(objectIdBytes);
				return true;
			}
			else
			{
				objectType = 0;
				objectId = Guid.Empty;
				return false;
			}
		}


		/// <summary>
		/// Creates a Security Identifier (SID) that identifies the specified mandatory access level.
		/// </summary>
		/// <param name="accessLevel">The mandatory access level.</param>
		/// <returns>A security identifier.</returns>
		public static SecurityIdentifier CreateMandatoryLabelSid(MandatoryAccessLevel accessLevel)
		{
			// Layout: 8-byte header plus one 4-byte sub-authority holding the level, 12 bytes in
			// total.
			byte[] sidSource = new byte[12];

			byte[] accessLevelBytes = BitConverter.GetBytes((int)accessLevel);

			// revision - byte 0
			// sub-authority count - byte 1
			// "Mandatory Label" identifier authority - bytes 2-7
			sidSource[0] = (byte)1;
			sidSource[1] = (byte)1;
			sidSource[7] = MANDATORY_LABEL_AUTHORITY;
			// copy access level type
			accessLevelBytes.CopyTo(sidSource, 8);

			return new SecurityIdentifier(sidSource, 0);
		}

		/// <summary>
		/// Parses the specified security identifier (SID) and determines if it identifies the mandatory access level.
		/// </summary>
		/// <param name="mandatoryLabelSid">The security identifier (SID).</param>
		/// <param name="accessLevel">An object that receives access level. This value is set to <see cref="MandatoryAccessLevel.Untrusted"/> if the specified security identifier does not identify the mandatory access level.</param>
		/// <returns><b>true</b> if the specified security identifier identifies the mandatory access level; otherwise <b>false</b>.</returns>
		public static bool ParseMandatoryLabelSid(SecurityIdentifier mandatoryLabelSid, out MandatoryAccessLevel accessLevel)
		{
			if (mandatoryLabelSid == null)
				throw Error.ArgumentNull("mandatoryLabelSid");

			byte[] sidBytes = new byte[mandatoryLabelSid.BinaryLength];
			mandatoryLabelSid.GetBinaryForm(sidBytes, 0);
			return ParseMandatoryLabelSid(sidBytes, 0, out accessLevel);
		}

		/// <summary>
		/// Parses the specified security identifier (SID) and determines if it identifies the mandatory access level.
		/// </summary>
		/// <param name="binaryForm">The binary form of the SID, represented as an array of bytes.</param>
		/// <param name="offset">The offset, in bytes, into binaryForm at which point to start reading the SID.</param>
		/// <param name="accessLevel">An object that receives access level type identifier. This value is set to zero if the specified security identifier does not identify the mandatory access level.</param>
		/// <returns><b>true</b> if the specified security identifier identifies the mandatory access level; otherwise <b>false</b>.</returns>
		public static bool ParseMandatoryLabelSid(byte[] binaryForm, int offset, out MandatoryAccessLevel accessLevel)
		{
			if (binaryForm == null)
				throw Error.ArgumentNull("binaryForm");

			if (binaryForm.Length >= offset + 12
				&& binaryForm[offset] == 1
				&& binaryForm[offset + 1] == 1
				&& binaryForm[offset + 2] == 0
				&& binaryForm[offset + 3] == 0
				&& binaryForm[offset + 4] == 0
				&& binaryForm[offset + 5] == 0
				&& binaryForm[offset + 6] == 0
				&& binaryForm[offset + 7] == MANDATORY_LABEL_AUTHORITY)
			{
				accessLevel = (MandatoryAccessLevel)BitConverter.ToInt32(binaryForm, offset + 8);
				return true;
			}
			else
			{
				accessLevel = MandatoryAccessLevel.Untrusted;
				return false;
			}
		}


		/// <summary>
		/// Creates an access allowed ACE to specify a new mandatory label and assigns it to an object.
		/// </summary>
		/// <param name="aceFlags">A set of bit flags that control ACE inheritance.</param>
		/// <param name="accessLevel">The integrity level of the object to specify in the new SACL.</param>
		/// <param name="accessRights">An access mask that represents the access rights to specify in the new SACL.</param>
		/// <returns>A <see cref="CustomAce"/> that represents mandatory label ACE.</returns>
		public static GenericAce CreateMandatoryLabelAce(AceFlags aceFlags, MandatoryAccessLevel accessLevel, MandatoryAccessRights accessRights)
		{
			// Opaque body is a 4-byte mask followed by the 12-byte label SID. CustomAce adds the
			// 4-byte ACE header.
			byte[] aceOpaque = new byte[16];

			byte[] accessRightsBytes = BitConverter.GetBytes((int)accessRights);
			byte[] accessLevelBytes = BitConverter.GetBytes((int)accessLevel);

			// fill access mask - bytes 0-3
			accessRightsBytes.CopyTo(aceOpaque, 0);

			// SID revision and sub-authority count - bytes 4-5
			// "Mandatory Label" identifier authority - bytes 6-11
			aceOpaque[4] = (byte)1;
			aceOpaque[5] = (byte)1;
			aceOpaque[11] = MANDATORY_LABEL_AUTHORITY;

			// setting access level - bytes 12-15
			accessLevelBytes.CopyTo(aceOpaque, 12);

			return new CustomAce((AceType)SYSTEM_MANDATORY_LABEL_ACE_TYPE, aceFlags, aceOpaque);
		}

		/// <summary>
		/// Determines whether the specified <see cref="GenericAce"/> class is a mandatory label ACE.
		/// </summary>
		/// <param name="genericAce">The <see cref="GenericAce"/> class to test.</param>
		/// <param name="accessLevel">An object that receives the integrity level of the mandatory label ACE.</param>
		/// <param name="accessRights">An object that receives the access mask of the mandatory label ACE.</param>
		/// <returns><b>true</b> if the specified <see cref="GenericAce"/> class is a mandatory label ACE; otherwise, <b>false</b>.</returns>
		public static bool IsMandatoryLabelAce(GenericAce genericAce, out MandatoryAccessLevel accessLevel, out MandatoryAccessRights accessRights)
		{
			accessRights = MandatoryAccessRights.None;
			accessLevel = MandatoryAccessLevel.Untrusted;

			CustomAce customAce = genericAce as CustomAce;
			if (customAce != null)
			{
				if (customAce.AceType == (AceType)SYSTEM_MANDATORY_LABEL_ACE_TYPE)
				{
					byte[] aceOpaque = customAce.GetOpaque();
					// Only bodies of exactly 16 bytes are accepted, matching what
					// CreateMandatoryLabelAce produces. If the SID part fails to parse,
					// accessRights may already be set while the method returns false.
					if (aceOpaque.Length == 16)
					{
						accessRights = (MandatoryAccessRights)BitConverter.ToInt32(aceOpaque, 0);
						if (ParseMandatoryLabelSid(aceOpaque, 4, out accessLevel))
							return true;
					}
				}
			}
			return false;
		}


		/// <summary>
		/// Creates a default security descriptor based on the supplied user SID.
		/// </summary>
		/// <param name="securityClassId">The security class identifier.</param>
		/// <param name="userSid">Identifies the user who will be associated with the security descriptor.</param>
		/// <returns>A structure that represents the default security descriptor.</returns>
		public RawSecurityDescriptor CreateDefaultSecurityDescriptor(Guid securityClassId, SecurityIdentifier userSid)
		{
			if (userSid == null)
				throw Error.ArgumentNull("userSid");

			SecurityClass securityClass = GetSecurityClass(securityClassId);
			if (securityClass == null)
				throw SecurityError.InvalidObjectType("securityClassId", securityClassId);

			SecurityIdentifier worldSid = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
			// The everyone-allowed DACL grants the fully mapped GenericAll for this class, never
			// the raw generic bit.
			int accessMask = MapGenericRights(securityClassId, unchecked((int)AccessMasks.GenericAll));

			// Only containers make the default entry inheritable by child objects and containers.
			AceFlags aceFlags = securityClass.IsContainer ? AceFlags.ObjectInherit | AceFlags.ContainerInherit : AceFlags.None;
			RawAcl dacl = new RawAcl(GenericAcl.AclRevision, 1);
			dacl.InsertAce(0, new CommonAce(aceFlags, AceQualifier.AccessAllowed, accessMask, worldSid, false, null));

			return new RawSecurityDescriptor(
				ControlFlags.OwnerDefaulted | ControlFlags.GroupDefaulted | ControlFlags.DiscretionaryAclPresent | ControlFlags.DiscretionaryAclDefaulted,
				userSid, worldSid, null, dacl);
		}


		/// <summary>
		/// Creates a security descriptor based on the parent security descriptor and the creator's security descriptor.
		/// </summary>
		/// <param name="securityClassId">The security class identifier.</param>
		/// <param name="parentDesc">Parent security descriptor.</param>
		/// <param name="creatorDesc">Creator's security descriptor.</param>
		/// <param name="propagationFlags">Access control propagation flags.</param>
		/// <returns>A structure that represents the new security descriptor (in self-relative format).</returns>
		public RawSecurityDescriptor CreateSecurityDescriptor(Guid securityClassId, RawSecurityDescriptor parentDesc, RawSecurityDescriptor creatorDesc, AccessControlPropagation propagationFlags)
		{
			SecurityClass securityClass = GetSecurityClass(securityClassId);
			if (securityClass == null)
				throw SecurityError.InvalidObjectType("securityClassId", securityClassId);

			// get generic mapping for the object
			GenericMapping genericMapping = GetGenericMapping(securityClassId);


			// The owner and privilege checks are skipped, so the result does not depend on the
			// caller's token rights.
			int flags = SEF_AVOID_PRIVILEGE_CHECK | SEF_AVOID_OWNER_CHECK;

			// validate and convert the parent's security descriptor
			byte[] parentDescBytes = null;
			if (parentDesc != null)
			{
				parentDescBytes = new byte[parentDesc.BinaryLength];
				parentDesc.GetBinaryForm(parentDescBytes, 0);
				// Auto-inherit is requested only when a parent exists. Without a parent there are
				// no inheritable ACEs to propagate.
				flags |= SEF_DACL_AUTO_INHERIT | SEF_SACL_AUTO_INHERIT;
			}

			// validate and convert the creator's security descriptor
			byte[] creatorDescBytes = null;
			if (creatorDesc != null)
			{
				ControlFlags creatorDescFlags = creatorDesc.ControlFlags;
				SecurityIdentifier ownerSid = creatorDesc.Owner;
				SecurityIdentifier groupSid = creatorDesc.Group;
				RawAcl systemAcl = creatorDesc.SystemAcl;
				RawAcl discretionaryAcl = creatorDesc.DiscretionaryAcl;

				// apply propagation flags
				if ((propagationFlags & AccessControlPropagation.OwnerRecurse) != 0)
				{
					// Clearing creatorDesc forces a rebuild from the adjusted parts. Otherwise the
					// original, unmodified descriptor would be serialised.
					creatorDesc = null;
					ownerSid = null;
					groupSid = null;
					// With owner and group removed, these flags make CreatePrivateObjectSecurityEx
					// take them from the parent instead of from a token.
					flags |= SEF_DEFAULT_OWNER_FROM_PARENT | SEF_DEFAULT_GROUP_FROM_PARENT;
				}
				if ((propagationFlags & AccessControlPropagation.ResetDaclTree) != 0)
				{
					creatorDesc = null;
					discretionaryAcl = null;
					creatorDescFlags &= ~(ControlFlags.DiscretionaryAclPresent | ControlFlags.DiscretionaryAclProtected);
				}
				if ((propagationFlags & AccessControlPropagation.ResetSaclTree) != 0)
				{
					creatorDesc = null;
					systemAcl = null;
					creatorDescFlags &= ~(ControlFlags.OwnerDefaulted | ControlFlags.SystemAclPresent | ControlFlags.SystemAclProtected);
				}

				// get binary form of the creator's security descriptor
				if (creatorDesc == null)
					creatorDesc = new RawSecurityDescriptor(creatorDescFlags, ownerSid, groupSid, systemAcl, discretionaryAcl);
				creatorDescBytes = new byte[creatorDesc.BinaryLength];
				creatorDesc.GetBinaryForm(creatorDescBytes, 0);
			}

			// get current client identity
			WindowsIdentity identity = null;
			// A token is queried only when there is no creator descriptor, so the default owner
			// and group come from the caller.
			if (creatorDescBytes == null)
				identity = WindowsIdentity.GetCurrent(TokenAccessLevels.Query);

			try
			{
				// create new security descriptor
				IntPtr securityDescriptor = IntPtr.Zero;
				if (!NativeMethods.CreatePrivateObjectSecurityEx(
					parentDescBytes, creatorDescBytes, out securityDescriptor,
					ref securityClassId, securityClass.IsContainer, flags, identity != null ? identity.Token : IntPtr.Zero, ref genericMapping))
				{
					throw Error.LastWin32Error();
				}

				try
				{
					byte[] securityDescriptorBytes = SecurityUtil.GetSecurityDescriptorBytes(securityDescriptor);
					return new RawSecurityDescriptor(securityDescriptorBytes, 0);
				}
				finally
				{
					// The native copy is converted to managed bytes first and then always
					// released, even if parsing throws.
					NativeMethods.DestroyPrivateObjectSecurity(ref securityDescriptor);
				}
			}
			finally
			{
				if (identity != null)
					identity.Dispose();
			}
		}


		/// <summary>
		/// Updates an existing security descriptor based on the supplied modification descriptor and security type.
		/// </summary>
		/// <param name="securityClassId">The security class identifier.</param>
		/// <param name="objectDesc">A security descriptor to modify.</param>
		/// <param name="modificationDesc">SD-type (Self-relative security descriptor) security descriptor that contains all updates for the object security descriptor and indicates which portions of the security descriptor must be updated.</param>
		/// <param name="modificationSections">Flags that specify which security information to set and how to convert user mode impersonation tokens to kernel mode when setting owner, group, or DACL.</param>
		/// <returns>A structure that represents the new security descriptor (in self-relative format).</returns>
		public RawSecurityDescriptor UpdateSecurityDescriptor(Guid securityClassId, RawSecurityDescriptor objectDesc, RawSecurityDescriptor modificationDesc, AccessControlSections modificationSections)
		{
			if (objectDesc == null)
				throw Error.ArgumentNull("objectDesc");
			if (modificationDesc == null)
				throw Error.ArgumentNull("modificationDesc");

			SecurityClass securityClass = GetSecurityClass(securityClassId);
			if (securityClass == null)
				throw SecurityError.InvalidObjectType("securityClassId", securityClassId);

			// get generic mapping for the object
			GenericMapping genericMapping = GetGenericMapping(securityClassId);
			try
			{
				return UpdateSecurityDescriptor(securityClass, genericMapping, objectDesc, modificationDesc, modificationSections);
			}
			catch (Win32Exception e)
			{

				// indicates that an attempt was made to set a mandatory label that can't be assigned to the object
				RawSecurityDescriptor tempDesc = null;
				// ERROR_INVALID_LABEL is handled by retrying with the SYSTEM label lowered to
				// UNTRUSTED. The level is then written back into the result. Any other error, or a
				// failed retry, is rethrown unchanged.
				if (e.NativeErrorCode == ERROR_INVALID_LABEL)
				{
					// used to obtain mandatory label settings
					MandatoryAccessLevel accessLevel = MandatoryAccessLevel.Untrusted;
					MandatoryAccessRights accessRights = MandatoryAccessRights.None;

					// temporarily replace SYSTEM integrity level with UNTRUSTED integrity level
					for (int i = 0; modificationDesc.SystemAcl != null && i < modificationDesc.SystemAcl.Count; i++)
					{
						GenericAce ace = modificationDesc.SystemAcl[i];
						if (IsMandatoryLabelAce(ace, out accessLevel, out accessRights) && accessLevel == MandatoryAccessLevel.System)
						{
							// This overwrites the ACE in the caller's modificationDesc, and it is
							// not restored afterwards. Only the first SYSTEM label found is
							// replaced.
							modificationDesc.SystemAcl[i] = CreateMandatoryLabelAce(ace.AceFlags, MandatoryAccessLevel.Untrusted, accessRights);
							tempDesc = UpdateSecurityDescriptor(securityClass, genericMapping, objectDesc, modificationDesc, modificationSections);
							break;
						}
					}

					// restore SYSTEM integrity level in the resulting descriptor
					if (tempDesc != null)
					{
						for (int i = 0; tempDesc.SystemAcl != null && i < tempDesc.SystemAcl.Count; i++)
						{
							GenericAce ace = tempDesc.SystemAcl[i];
							if (IsMandatoryLabelAce(ace, out accessLevel, out accessRights))
							{
								// Whatever mandatory label the result carries first is set to
								// SYSTEM, keeping its flags and rights.
								tempDesc.SystemAcl[i] = CreateMandatoryLabelAce(ace.AceFlags, MandatoryAccessLevel.System, accessRights);
								return tempDesc;
							}
						}
					}
				}
				// If no SYSTEM label was found, or the retry returned nothing usable, the original
				// exception propagates.
				throw;
			}
		}

		private static RawSecurityDescriptor UpdateSecurityDescriptor(SecurityClass securityClass, GenericMapping genericMapping, RawSecurityDescriptor objectDesc, RawSecurityDescriptor modificationDesc, AccessControlSections modificationSections)
		{
			// valid flags for creating private object security descriptor
			int flags = SEF_AVOID_PRIVILEGE_CHECK | SEF_AVOID_OWNER_CHECK;

			// local copy because the identifier is passed by reference
			Guid securityClassId = securityClass.Id;

			// get binary form of the object security descriptor
			byte[] objectDescBytes = new byte[objectDesc.BinaryLength];
			objectDesc.GetBinaryForm(objectDescBytes, 0);

			// get binary form of the creator security descriptor
			byte[] modificationDescBytes = new byte[modificationDesc.BinaryLength];
			modificationDesc.GetBinaryForm(modificationDescBytes, 0);

			IntPtr securityDescriptor = IntPtr.Zero;
			try
			{
				// use initial security descriptor
				if (!NativeMethods.CreatePrivateObjectSecurityEx(
					null, objectDescBytes, out securityDescriptor, ref securityClassId,
					securityClass.IsContainer, flags, IntPtr.Zero, ref genericMapping))
				{
					throw Error.LastWin32Error();
				}

				// Auto-inherit is added only for the set step, so inherited ACEs in the object
				// descriptor are preserved while the modification is merged.
				flags |= SEF_DACL_AUTO_INHERIT | SEF_SACL_AUTO_INHERIT;

				// modify existing security descriptor
				if (!NativeMethods.SetPrivateObjectSecurityEx(
					GetSecurityInformation(modificationSections, AccessControlPropagation.None),
					modificationDescBytes, ref securityDescriptor, flags, ref genericMapping, IntPtr.Zero))
				{
					throw Error.LastWin32Error();
				}

				// get binary form of modified security descriptor
				objectDescBytes = SecurityUtil.GetSecurityDescriptorBytes(securityDescriptor);
				objectDesc = new RawSecurityDescriptor(objectDescBytes, 0);
			}
			finally
			{
				// A failed create leaves the pointer zero, so only a descriptor that was actually
				// allocated is destroyed.
				if (securityDescriptor != IntPtr.Zero)
					NativeMethods.DestroyPrivateObjectSecurity(ref securityDescriptor);
			}
			return objectDesc;
		}


		/// <summary>
		/// Converts specified security information to the <see cref="AccessControlSections"/> representation.
		/// </summary>
		/// <param name="securityInfo">The security information mask.</param>
		/// <returns><b>AccessControlSections</b> that represents the specified security information.</returns>
		[CLSCompliant(false)]
		public static AccessControlSections GetAccessControlSections(int securityInfo)
		{
			// Zero is treated as owner, group and DACL, not as an empty selection.
			if (securityInfo == 0)
				return AccessControlSections.Access | AccessControlSections.Owner | AccessControlSections.Group;

			AccessControlSections accessControlSections = AccessControlSections.None;
			if ((securityInfo & AccessFlags.OWNER_SECURITY_INFORMATION) != 0)
				accessControlSections |= AccessControlSections.Owner;
			if ((securityInfo & AccessFlags.GROUP_SECURITY_INFORMATION) != 0)
				accessControlSections |= AccessControlSections.Group;
			if ((securityInfo & AccessFlags.DACL_SECURITY_INFORMATION) != 0)
				accessControlSections |= AccessControlSections.Access;
			if ((securityInfo & AccessFlags.SACL_SECURITY_INFORMATION) != 0)
				accessControlSections |= AccessControlSections.Audit;
			if ((securityInfo & AccessFlags.LABEL_SECURITY_INFORMATION) != 0)
				accessControlSections |= (AccessControlSections)ExtendedAccessControlSections.Label;
			return accessControlSections;
		}


		/// <summary>
		/// Converts specified security information to the <see cref="AccessControlPropagation"/> representation.
		/// </summary>
		/// <param name="securityInfo">The security information mask.</param>
		/// <returns><b>AccessControlPropagation</b> that represents the specified security information.</returns>
		[CLSCompliant(false)]
		public static AccessControlPropagation GetAccessControlPropagation(int securityInfo)
		{
			AccessControlPropagation flags = AccessControlPropagation.None;
			if ((securityInfo & SI_OWNER_RECURSE) != 0)
				flags |= AccessControlPropagation.OwnerRecurse;
			if ((securityInfo & SI_RESET_DACL_TREE) != 0)
				flags |= AccessControlPropagation.ResetDaclTree;
			if ((securityInfo & SI_RESET_SACL_TREE) != 0)
				flags |= AccessControlPropagation.ResetSaclTree;
			return flags;
		}

		/// <summary>
		/// Converts specified <see cref="AccessControlSections"/> and <see cref="AccessControlPropagation"/> to an integer representation of security information.
		/// </summary>
		/// <param name="sections"><b>AccessControlSections</b> that represents the security information.</param>
		/// <param name="flags"><b>AccessControlPropagation</b> that represents the security information.</param>
		/// <returns>An integer that represents the security information.</returns>
		[CLSCompliant(false)]
		public static int GetSecurityInformation(AccessControlSections sections, AccessControlPropagation flags)
		{
			int securityInfo = 0;
			if ((sections & AccessControlSections.Owner) != 0)
				securityInfo |= AccessFlags.OWNER_SECURITY_INFORMATION;
			if ((sections & AccessControlSections.Group) != 0)
				securityInfo |= AccessFlags.GROUP_SECURITY_INFORMATION;
			if ((sections & AccessControlSections.Access) != 0)
				securityInfo |= AccessFlags.DACL_SECURITY_INFORMATION;
			if ((sections & AccessControlSections.Audit) != 0)
				securityInfo |= AccessFlags.SACL_SECURITY_INFORMATION;
			if ((sections & (AccessControlSections)ExtendedAccessControlSections.Label) != 0)
				securityInfo |= AccessFlags.LABEL_SECURITY_INFORMATION;
			if ((flags & AccessControlPropagation.OwnerRecurse) != 0)
				securityInfo |= SI_OWNER_RECURSE;
			if ((flags & AccessControlPropagation.ResetDaclTree) != 0)
				securityInfo |= SI_RESET_DACL_TREE;
			if ((flags & AccessControlPropagation.ResetSaclTree) != 0)
				securityInfo |= SI_RESET_SACL_TREE;
			return securityInfo;
		}


		/// <summary>
		/// Determines whether the specified security descriptor grants the requested access rights to the supplied security context.
		/// </summary>
		/// <param name="securityContext">An object that represents client security context.</param>
		/// <param name="securityDesc">The security descriptor to test access control rights against.</param>
		/// <param name="securityClassId">The security class identifier for the specified access check.</param>
		/// <param name="desiredAccessMask">The desired operation's access mask for the access check.</param>
		/// <returns><b>true</b> if the security context has the requested access rights; otherwise <b>false</b>.</returns>
		public bool AccessCheck(SecurityContext securityContext, RawSecurityDescriptor securityDesc, Guid securityClassId, int desiredAccessMask)
		{
			int accessMask;
			return AccessCheck(securityContext, securityDesc, securityClassId, Guid.Empty, desiredAccessMask, null, 0, out accessMask);
		}

		/// <summary>
		/// Determines whether the specified security descriptor grants the requested access rights to the supplied security context.
		/// </summary>
		/// <param name="securityContext">An object that represents client security context.</param>
		/// <param name="securityDesc">The security descriptor to test access control rights against.</param>
		/// <param name="securityClassId">The security class identifier for the specified access check.</param>
		/// <param name="desiredAccessMask">The desired operation's access mask for the access check.</param>
		/// <param name="implicitAccessRighs">An access mask that specifies that the client has rights, independent from any security descriptor access check, to open the object. The access check will ignore any granted rights specified by this value.</param>
		/// <returns><b>true</b> if the security context has the requested access rights; otherwise <b>false</b>.</returns>
		public bool AccessCheck(SecurityContext securityContext, RawSecurityDescriptor securityDesc, Guid securityClassId, int desiredAccessMask, int implicitAccessRighs)
		{
			int accessMask;
			return AccessCheck(securityContext, securityDesc, securityClassId, Guid.Empty, desiredAccessMask, null, implicitAccessRighs, out accessMask);
		}

		/// <summary>
		/// Determines whether the specified security descriptor grants the requested access rights to the supplied security context, returning the access rights that the security descriptor grants.
		/// </summary>
		/// <param name="securityContext">An object that represents client security context.</param>
		/// <param name="securityDesc">The security descriptor to test access control rights against.</param>
		/// <param name="securityClassId">The security class identifier for the specified access check.</param>
		/// <param name="objectType">The object type identifier for the specified access check.</param>
		/// <param name="desiredAccessMask">The desired operation's access mask for the access check.</param>
		/// <param name="accessCheckContext">Contains the caller-supplied data to use when evaluating conditional ACEs.</param>
		/// <param name="grantedAccessMask">A variable that will receive the operation's access mask based on the results of the access check.</param>
		/// <returns><b>true</b> if the security context has the requested access rights; otherwise <b>false</b>.</returns>
		public bool AccessCheck(SecurityContext securityContext, RawSecurityDescriptor securityDesc, Guid securityClassId, Guid objectType, int desiredAccessMask, object accessCheckContext, out int grantedAccessMask)
		{
			return AccessCheck(securityContext, securityDesc, securityClassId, objectType, desiredAccessMask, accessCheckContext, 0, out grantedAccessMask);
		}

		/// <summary>
		/// Determines whether the specified security descriptor grants the requested access rights to the supplied security context, returning the access rights that the security descriptor grants.
		/// </summary>
		/// <param name="securityContext">An object that represents client security context.</param>
		/// <param name="securityDesc">The security descriptor to test access control rights against.</param>
		/// <param name="securityClassId">The security class identifier for the specified access check.</param>
		/// <param name="objectType">The object type identifier for the specified access check.</param>
		/// <param name="desiredAccessMask">The desired operation's access mask for the access check.</param>
		/// <param name="accessCheckContext">Contains the caller-supplied data to use when evaluating conditional ACEs.</param>
		/// <param name="implicitAccessRights">An access mask that specifies that the client has rights, independent from any security descriptor access check, to open the object. The access check will ignore any granted rights specified by this value.</param>
		/// <param name="grantedAccessMask">A variable that will receive the operation's access mask based on the results of the access check.</param>
		/// <returns><b>true</b> if the security context has the requested access rights; otherwise <b>false</b>.</returns>
		public bool AccessCheck(SecurityContext securityContext, RawSecurityDescriptor securityDesc, Guid securityClassId, Guid objectType, int desiredAccessMask, object accessCheckContext, int implicitAccessRights, out int grantedAccessMask)
		{
			if (securityContext == null)
				throw Error.ArgumentNull("securityContext");

			if (securityDesc == null)
				throw Error.ArgumentNull("securityDesc");


			// get the generic mapping for the specified security class
			GenericMapping genericMapping = GetGenericMapping(securityClassId);
			// map generic rights for the specified object type
			desiredAccessMask = MapGenericRights(ref genericMapping, desiredAccessMask);

			// access check is performed in two steps

			// 1. access check for the mandatory label (which is first item in the SACL descriptor)
			// the mandatory label access check is not subject to the implicit rights value.
			grantedAccessMask = AccessCheckMandatory(securityContext, securityDesc, ref genericMapping, desiredAccessMask);

			// 2. perform access check for the DACL only if the mandatory level has still granted access
			if (grantedAccessMask != 0 && (grantedAccessMask & ~implicitAccessRights) > 0)
			{
				// the container used to pass array of security identifiers as optional argument
				AccessCheckCallbackData callbackData = new AccessCheckCallbackData(securityContext, accessCheckContext);
				grantedAccessMask = (grantedAccessMask & implicitAccessRights) | AccessCheckDiscretionary(securityContext, securityDesc, objectType, grantedAccessMask & ~implicitAccessRights, callbackData);
			}

			// Access is granted only when every mapped desired bit survives both checks. Example:
			// desired 0x7, granted 0x5, result false.
			bool accessGranted = desiredAccessMask == grantedAccessMask;

			// add audit events corresponding to the access check
			NotifyAuditEvent(securityContext, securityDesc, accessCheckContext, desiredAccessMask, accessGranted);

			return accessGranted;
		}

		private static int AccessCheckMandatory(SecurityContext securityContext, RawSecurityDescriptor securityDesc, ref GenericMapping genericMapping, int desiredAccessMask)
		{
			// ignore all bits that are valid for this object given mandatory level settings
			int grantedAccessMask = desiredAccessMask;

			// note that the mandatory access check is not subject to the implicit access rights value.

			MandatoryAccessLevel objectLevel;
			MandatoryAccessRights objectRights;
			if (IsDescriptorContainsMandatoryLabelAce(securityDesc, out objectLevel, out objectRights))
			{
				// determine the integrity level of the client
				MandatoryAccessLevel clientLevel = MandatoryAccessLevel.Untrusted;
				// A context with no mandatory label is treated as Untrusted, the lowest level. A
				// label that is present but is not a mandatory label SID throws instead.
				if (securityContext.MandatoryLabel != null && !ParseMandatoryLabelSid(securityContext.MandatoryLabel, out clientLevel))
					throw SecurityError.InvalidMandatoryLabel("securityContext");

				int mandatoryMask = 0; // no access mask restrictions
				// Restrictions apply only when the client level is strictly below the object
				// level. An equal or higher level keeps mandatoryMask at 0, which removes nothing.
				if (clientLevel < objectLevel)
				{
					// access requested by the client relative to the object.
					if ((objectRights & MandatoryAccessRights.NoWriteUp) != 0)
						mandatoryMask |= unchecked((int)AccessMasks.GenericWrite);
					if ((objectRights & MandatoryAccessRights.NoReadUp) != 0)
						mandatoryMask |= unchecked((int)AccessMasks.GenericRead);
					if ((objectRights & MandatoryAccessRights.NoExecuteUp) != 0)
						mandatoryMask |= unchecked((int)AccessMasks.GenericExecute);
				}

				// map generic access rights constant to type-specific access rights
				mandatoryMask = MapGenericRights(ref genericMapping, mandatoryMask);

				// ignore all bits that are valid for this object given mandatory level settings
				grantedAccessMask &= ~mandatoryMask;
			}

			return grantedAccessMask;
		}

		private static int AccessCheckDiscretionary(SecurityContext securityContext, RawSecurityDescriptor securityDesc, Guid objectType, int desiredAccess, AccessCheckCallbackData callbackData)
		{
			// get binary form of the security descriptor
			byte[] securityDescBytes = new byte[securityDesc.BinaryLength];
			securityDesc.GetBinaryForm(securityDescBytes, 0);

			// create a handle to the callback data, so it can get passed down to the callback function in lpArgs
			GCHandle callbackDataHandle = new GCHandle();
			if (callbackData != null)
				callbackDataHandle = GCHandle.Alloc(callbackData, GCHandleType.Normal);

			// Slots 0, 1 and 2 receive the granted mask, the SACL evaluation result and the error
			// code. The array stays pinned because the reply holds raw addresses into it until
			// AuthzAccessCheck returns.
			int[] callbackResults = new int[3];
			GCHandle callbackResultsHandle = GCHandle.Alloc(callbackResults, GCHandleType.Pinned);

			NativeMethods.AUTHZ_ACCESS_REQUEST request = new NativeMethods.AUTHZ_ACCESS_REQUEST();
			try
			{
				request.DesiredAccess = desiredAccess;
				if (callbackDataHandle.IsAllocated)
					request.pOptionalArguments = GCHandle.ToIntPtr(callbackDataHandle);

				if (objectType != Guid.Empty)
				{
					// One OBJECT_TYPE_LIST entry and its GUID share one block: a 2-byte level
					// padded to IntPtr.Size, then the GUID pointer, then the GUID itself at
					// 2 * IntPtr.Size. On 64-bit that is 8 + 8 + 16 = 32 bytes, and the GUID starts at offset 16.
					request.pObjectTypeList = Marshal.AllocCoTaskMem(2 * IntPtr.Size + Marshal.SizeOf(typeof(Guid)));
					request.ObjectTypeListLength = 1;

					IntPtr pObjectTypeList = NativeMethods.IntPtrAdd(request.pObjectTypeList, 2 * IntPtr.Size);
					Marshal.StructureToPtr(objectType, pObjectTypeList, false);
					// Level 0 marks the single entry as the object itself. The pointer at offset
					// IntPtr.Size targets the GUID stored in the same block, so one FreeCoTaskMem
					// releases both.
					Marshal.WriteInt32(request.pObjectTypeList, 0);
					Marshal.WriteIntPtr(request.pObjectTypeList, IntPtr.Size, pObjectTypeList);
				}

				NativeMethods.AUTHZ_ACCESS_REPLY reply = new NativeMethods.AUTHZ_ACCESS_REPLY();
				reply.ResultListLength = 1;
				// ResultListLength is 1, so each reply pointer addresses exactly one int slot of
				// the pinned array.
				reply.pGrantedAccessMasks = Marshal.UnsafeAddrOfPinnedArrayElement(callbackResults, 0);
				reply.pSaclEvaluationResults = Marshal.UnsafeAddrOfPinnedArrayElement(callbackResults, 1);
				reply.pErrors = Marshal.UnsafeAddrOfPinnedArrayElement(callbackResults, 2);

				// authorize the access request
				if (!NativeMethods.AuthzAccessCheck(0, securityContext.ClientContext, ref request, IntPtr.Zero, securityDescBytes, IntPtr.Zero, 0, ref reply, IntPtr.Zero))
					throw Error.LastWin32Error();
			}
			finally
			{
				callbackResultsHandle.Free();
				if (callbackDataHandle.IsAllocated)
					callbackDataHandle.Free();
				if (request.pObjectTypeList != IntPtr.Zero)
					Marshal.FreeCoTaskMem(request.pObjectTypeList);
			}
			// granted access mask
			return callbackResults[0];
		}

		// invoked from AccessCheck() for each conditional ACE that is encountered during an access check.
		private bool AccessCheckCallback(IntPtr hAuthzClientContext, IntPtr pAce, IntPtr pArgs, ref bool aceApplicable)
		{
			// pArgs is zero when AuthzAccessCheck runs without callback data. In that case
			// aceApplicable is left as the native side set it.
			if (pArgs != IntPtr.Zero)
			{
				// get access check data objects passed by through the pArgs parameter
				GCHandle h = GCHandle.FromIntPtr(pArgs);
				AccessCheckCallbackData callbackData = h.Target as AccessCheckCallbackData;
				if (callbackData != null)
				{
					ISecurityContextExtension extension = ServiceUtil.QueryService<ISecurityContextExtension>(this);
					if (extension != null)
					{
						GenericAce ace = SecurityUtil.CreateAceFromBinaryForm(pAce);
						aceApplicable = extension.IsAceApplicable(callbackData.SecurityContext, callbackData.AccessCheckContext, ace);
					}
				}
			}
			// Returning true means the callback itself succeeded. Whether the ACE applies is
			// reported only through aceApplicable.
			return true;
		}

		// used to pass data to AccessCheckCallback() function
		sealed class AccessCheckCallbackData
		{
			public SecurityContext SecurityContext;
			public object AccessCheckContext;

			public AccessCheckCallbackData(SecurityContext securityContext, object accessCheckContext)
			{
				SecurityContext = securityContext;
				AccessCheckContext = accessCheckContext;
			}
		}


		private static bool IsDescriptorContainsMandatoryLabelAce(RawSecurityDescriptor securityDesc, out MandatoryAccessLevel accessLevel, out MandatoryAccessRights accessRights)
		{
			accessLevel = MandatoryAccessLevel.Untrusted;
			accessRights = MandatoryAccessRights.None;

			if (securityDesc.SystemAcl != null)
			{
				foreach (GenericAce ace in securityDesc.SystemAcl)
				{
					// Only the first mandatory label ACE in the SACL counts. On no match, the out
					// values are overwritten on each pass and are reset by IsMandatoryLabelAce to
					// Untrusted and None.
					if (IsMandatoryLabelAce(ace, out accessLevel, out accessRights))
						return true;
				}
			}
			return false;
		}

		// must be called after the access check to allow a system administrator to add audit ACEs to the default SACL in a security descriptor.
		private void NotifyAuditEvent(SecurityContext securityContext, RawSecurityDescriptor securityDesc, object accessCheckContext, int desiredAccessMask, bool accessCheckResult)
		{
			ISecurityContextExtension extension = ServiceUtil.QueryService<ISecurityContextExtension>(this);
			// With no extension or no SACL, no audit is raised.
			if (extension != null && securityDesc.SystemAcl != null)
			{
				int accessMask = 0;
				foreach (GenericAce ace in securityDesc.SystemAcl)
				{
					KnownAce knownAce = ace as KnownAce;
					if (knownAce != null)
					{
						switch (knownAce.AceType)
						{
						// Callback alarm ACEs are skipped, and other alarm types fall through to
						// default. Only the four audit types contribute.
						case AceType.SystemAlarmCallback:
							// alarm ACEs are not audited
							continue;

						case AceType.SystemAudit:
							if (!securityContext.IsInGroup(knownAce.SecurityIdentifier))
								continue;
							break;
						case AceType.SystemAuditCallback:
							if (!extension.IsAceApplicable(securityContext, accessCheckContext, knownAce))
								continue;
							break;

						case AceType.SystemAuditObject:
							if (!securityContext.IsInGroup(knownAce.SecurityIdentifier))
								continue;
							break;
						case AceType.SystemAuditCallbackObject:
							if (!extension.IsAceApplicable(securityContext, accessCheckContext, knownAce))
								continue;
							break;

						default:
							// skip that ACE, we can't do anything with it
							continue;
						}

						if (accessCheckResult)
						{
							// allowed access
							if ((knownAce.AuditFlags & AuditFlags.Success) != 0)
								accessMask |= knownAce.AccessMask;
						}
						else
						{
							// denied access
							if ((knownAce.AuditFlags & AuditFlags.Failure) != 0)
								accessMask |= knownAce.AccessMask;
						}
					}
				}

				// The audit fires only if a desired bit overlaps the collected audit masks.
				// Example: desired 0x2 with audit mask 0x4 gives no event.
				if ((desiredAccessMask & accessMask) != 0)
					extension.RegisterAuditEvent(securityContext, accessCheckContext, desiredAccessMask, accessCheckResult);
			}
		}
	}
}
