/*
 * Declares the contracts and values for access checks on secured objects. An ISecureObject exposes
 * its identity and a parent chain, answers access checks, and reads or writes its security
 * descriptor as bytes for the chosen sections, with propagation flags. An
 * ISecurityContextExtension plugs into a SecurityContext to decide whether an ACE applies and to
 * record each check's result. The mandatory enums describe integrity labels.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.Remoting;
using System.Security.AccessControl;
using System.Security.Principal;

namespace CalleFen.Platform.Security.AccessControl
{
	public enum SecureObjectType
	{
		Row,
		[Obsolete("The value is depricated: do not use it!")]
		Section,
		Card,
		File,
		Object,
		Report,
		CardType,
		Task,
		Sections
	}

	public interface ISecureObject
	{
		Guid Id { get; }
		Guid SecurityClassId { get; }
		string Name { get; }
		string FullName { get; }
		ISecureObject Parent { get; }

		/// <summary>
		/// Returns whether the desired mask is granted, and also reports the granted mask through
		/// the out value.
		/// </summary>
		bool AccessCheck(Int32 desiredAccess, out Int32 grantedAccess);
		bool AccessCheck(Guid objectType, Int32 desiredAccess, out Int32 grantedAccess);

		byte[] GetAccessControl(AccessControlSections includeSections);
		void SetAccessControl(byte[] descBytes, AccessControlSections includeSections, AccessControlPropagation propagationFlags);
	}

	public interface ISecurityContextExtension
	{
		void InitializeSecurityContext(SecurityContext securityContext);

		bool IsAceApplicable(SecurityContext securityContext, object accessCheckContext, GenericAce ace);

		void RegisterAuditEvent(SecurityContext securityContext, object accessCheckContext, Int32 desiredAccessMask, bool accessCheckResult);
	}

	/// <summary>
	/// The values step by 0x1000 like Windows integrity levels. Because the aliases share values,
	/// ToString on a value such as 0x3000 may give either name.
	/// </summary>
	public enum MandatoryAccessLevel
    {
        Untrusted = 0x0000,
        Low = 0x1000,
        Medium = 0x2000,
        High = 0x3000,
        System = 0x4000,

        /// <summary>
        /// The names the storage server gives to the levels: no label, administrators and
        /// security administrators.
        /// </summary>
        None = Untrusted,
        AdminAccess = High,
        FullAccess = System
    }
    [Flags]
    public enum MandatoryAccessRights
    {
        None = 0x00000000,
        NoWriteUp = 0x00000001,
        NoReadUp = 0x00000002,
        NoExecuteUp = 0x00000004,
        All = NoWriteUp | NoReadUp | NoExecuteUp
    }
}
