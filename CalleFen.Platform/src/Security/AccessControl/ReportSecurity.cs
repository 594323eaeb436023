using System;
using System.Security.Principal;
using System.Security.AccessControl;
using CalleFen.Platform.ObjectManager;

namespace CalleFen.Platform.Security.AccessControl
{
	/// <summary>
	/// Access control and audit security for reports.
	/// </summary>
	public sealed class ReportSecurity : DVObjectSecurity
	{
		/// <summary>
		/// Initializes an instance of the <see cref="ReportSecurity"/> class.
		/// </summary>
		public ReportSecurity()
			: base(SecureObjectType.Report)
		{ }

		/// <summary>
		/// Initializes an instance of the <see cref="ReportSecurity"/> class.
		/// </summary>
		/// <param name="descBytes">A valid descriptor in self-relative format.</param>
		/// <param name="includeSections">The sections of the security descriptor to persist.</param>
		internal ReportSecurity(byte[] descBytes, AccessControlSections includeSections)
			: base(SecureObjectType.Report, descBytes, includeSections)
		{ }

		/// <summary>
		/// Gets the type of the <see cref="ReportRights"/> enumeration.
		/// </summary>
		public override Type AccessRightType { get { return typeof(ReportRights); } }

		/// <summary>
		/// Gets the type of the <see cref="ReportAccessRule"/> class.
		/// </summary>
		public override Type AccessRuleType { get { return typeof(ReportAccessRule); } }

		/// <summary>
		/// Gets the type of the <see cref="ReportAuditRule"/> class.
		/// </summary>
		public override Type AuditRuleType { get { return typeof(ReportAuditRule); } }

		/// <summary>
		/// Creates a new <see cref="ReportAccessRule"/> instance.
		/// </summary>
		/// <param name="identityReference"><see cref="IdentityReference"/> to create the rule for.</param>
		/// <param name="accessMask">Access mask to create the rule with.</param>
		/// <param name="isInherited">Value that defines if the rule is inherited.</param>
		/// <param name="inheritanceFlags">Inheritance flags to use when creating the rule.</param>
		/// <param name="propagationFlags">Propagation flags to use when creating the rule.</param>
		/// <param name="type">The enumerated type to use when creating the <see cref="AccessControlType"/>.</param>
		/// <returns>The <see cref="ReportAccessRule"/> instance created.</returns>
		public override AccessRule AccessRuleFactory(IdentityReference identityReference, int accessMask, bool isInherited, InheritanceFlags inheritanceFlags, PropagationFlags propagationFlags, AccessControlType type)
		{
			// The security framework calls this factory when it turns the descriptor's ACEs back
			// into rule objects. Rules read from a report descriptor therefore come back as
			// ReportAccessRule, with the mask passed through unchanged.
			return new ReportAccessRule(identityReference, accessMask, isInherited, inheritanceFlags, propagationFlags, type);
		}

		/// <summary>
		/// Creates a new <see cref="ReportAuditRule"/> instance.
		/// </summary>
		/// <param name="identityReference"><see cref="IdentityReference"/> to create the rule for.</param>
		/// <param name="accessMask">Access mask to create the rule with.</param>
		/// <param name="isInherited">Value that defines if the rule is inherited.</param>
		/// <param name="inheritanceFlags">Inheritance flags to use when creating the rule.</param>
		/// <param name="propagationFlags">Propagation flags to use when creating the rule.</param>
		/// <param name="auditFlags">Audit flags to use when creating the rule.</param>
		/// <returns>The <see cref="ReportAuditRule"/> instance created.</returns>
		public override AuditRule AuditRuleFactory(IdentityReference identityReference, int accessMask, bool isInherited, InheritanceFlags inheritanceFlags, PropagationFlags propagationFlags, AuditFlags auditFlags)
		{
			// This is the counterpart for audit entries: every audit rule read back from a report
			// descriptor is created here as a ReportAuditRule.
			return new ReportAuditRule(identityReference, accessMask, isInherited, inheritanceFlags, propagationFlags, auditFlags);
		}

		/// <summary>
		/// Adds an access rule with the specified values.
		/// </summary>
		/// <param name="rule">The <see cref="ReportAccessRule"/> to add.</param>
		public void AddAccessRule(ReportAccessRule rule)
		{
			// These typed wrappers accept only report rules, so a rule built for another object
			// type cannot be added to a report descriptor. They add no checks of their own and
			// forward to the base methods.
			base.AddAccessRule(rule);
		}
		/// <summary>
		/// Adds an audit rule with the specified values.
		/// </summary>
		/// <param name="rule">The <see cref="ReportAuditRule"/> to add.</param>
		public void AddAuditRule(ReportAuditRule rule)
		{
			base.AddAuditRule(rule);
		}

		/// <summary>
		/// Removes access rules that contain the same user and access mask as the specified rule.
		/// </summary>
		/// <param name="rule">The <see cref="ReportAccessRule"/> to remove.</param>
		public void RemoveAccessRule(ReportAccessRule rule)
		{
			// Matching is by identity and access mask. Rules for the same identity with a
			// different mask are not touched by this call.
			base.RemoveAccessRule(rule);
		}
		/// <summary>
		/// Removes audit rules that contain the same user and access mask as the specified rule.
		/// </summary>
		/// <param name="rule">The <see cref="ReportAuditRule"/> to remove.</param>
		public void RemoveAuditRule(ReportAuditRule rule)
		{
			base.RemoveAuditRule(rule);
		}
		/// <summary>
		/// Removes all access rules that contain the same user as the specified rule.
		/// </summary>
		/// <param name="rule">The <see cref="ReportAccessRule"/> to remove.</param>
		public void RemoveAccessRuleAll(ReportAccessRule rule)
		{
			// The mask in the argument plays no part here. Every access rule for the rule's
			// identity is dropped.
			base.RemoveAccessRuleAll(rule);
		}
		/// <summary>
		/// Removes all audit rules that contain the same user as the specified rule.
		/// </summary>
		/// <param name="rule">The <see cref="ReportAuditRule"/> to remove.</param>
		public void RemoveAuditRuleAll(ReportAuditRule rule)
		{
			base.RemoveAuditRuleAll(rule);
		}

		/// <summary>
		/// Removes the first access rule that matches the specified values.
		/// </summary>
		/// <param name="rule">The <see cref="ReportAccessRule"/> to remove.</param>
		public void RemoveAccessRuleSpecific(ReportAccessRule rule)
		{
			// A rule is removed only on an exact match. If none matches, nothing changes and no
			// error is raised.
			base.RemoveAccessRuleSpecific(rule);
		}
		/// <summary>
		/// Removes the first audit rule that matches the specified values.
		/// </summary>
		/// <param name="rule">The <see cref="ReportAuditRule"/> to remove.</param>
		public void RemoveAuditRuleSpecific(ReportAuditRule rule)
		{
			base.RemoveAuditRuleSpecific(rule);
		}

		/// <summary>
		/// Removes all access rules for the same user as the specified rule, and then adds the
		/// specified rule.
		/// </summary>
		/// <param name="rule">The <see cref="ReportAccessRule"/> to set.</param>
		public void SetAccessRule(ReportAccessRule rule)
		{
			// SetAccessRule and ResetAccessRule call different base methods. Which existing rules
			// each one drops before adding is decided in the base class.
			base.SetAccessRule(rule);
		}
		/// <summary>
		/// Removes all audit rules for the same user as the specified rule, and then adds the
		/// specified rule.
		/// </summary>
		/// <param name="rule">The <see cref="ReportAuditRule"/> to set.</param>
		public void SetAuditRule(ReportAuditRule rule)
		{
			base.SetAuditRule(rule);
		}

		/// <summary>
		/// Removes all existing access rules for the same user as the specified rule, then adds the
		/// specified <see cref="ReportAccessRule"/>.
		/// </summary>
		/// <param name="rule">The <see cref="ReportAccessRule"/> to add.</param>
		public void ResetAccessRule(ReportAccessRule rule)
		{
			// Use this rather than SetAccessRule when the base reset behaviour is wanted; this
			// wrapper changes nothing.
			base.ResetAccessRule(rule);
		}
	}
}
