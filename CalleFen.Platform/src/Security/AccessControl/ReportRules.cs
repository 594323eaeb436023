using System;
using System.Security.AccessControl;
using System.Security.Principal;

namespace CalleFen.Platform.Security.AccessControl
{
	/// <summary>
	/// An access rule of a report; the mask holds <see cref="ReportRights"/> bits.
	/// </summary>
	public sealed class ReportAccessRule : AccessRule
	{
		public ReportAccessRule(IdentityReference identity, int accessMask, bool isInherited, InheritanceFlags inheritanceFlags, PropagationFlags propagationFlags, AccessControlType type)
			: base(identity, accessMask, isInherited, inheritanceFlags, propagationFlags, type)
		{
		}
	}

	/// <summary>
	/// An audit rule of a report; the mask holds <see cref="ReportRights"/> bits.
	/// </summary>
	public sealed class ReportAuditRule : AuditRule
	{
		public ReportAuditRule(IdentityReference identity, int accessMask, bool isInherited, InheritanceFlags inheritanceFlags, PropagationFlags propagationFlags, AuditFlags auditFlags)
			: base(identity, accessMask, isInherited, inheritanceFlags, propagationFlags, auditFlags)
		{
		}
	}
}
