using System;
using System.Security.AccessControl;
using System.Security.Principal;
using CalleFen.Platform.ObjectManager;

namespace CalleFen.Platform.Security.AccessControl
{
	/// <summary>An access rule of a card or of a card's row (<see cref="CardDataRights"/>).</summary>
	public sealed class CardDataAccessRule : AccessRule
	{
		public CardDataAccessRule(IdentityReference identity, int accessMask, bool isInherited, InheritanceFlags inheritanceFlags, PropagationFlags propagationFlags, AccessControlType type)
			: base(identity, accessMask, isInherited, inheritanceFlags, propagationFlags, type)
		{
		}

		/// <summary>A rule of an account given by name (DOMAIN\user).</summary>
		public CardDataAccessRule(string identity, CardDataRights rights, InheritanceFlags inheritanceFlags, PropagationFlags propagationFlags, AccessControlType type)
			: this(new NTAccount(identity), (int)rights, false, inheritanceFlags, propagationFlags, type)
		{
		}
	}

	public sealed class CardDataAuditRule : AuditRule
	{
		public CardDataAuditRule(IdentityReference identity, int accessMask, bool isInherited, InheritanceFlags inheritanceFlags, PropagationFlags propagationFlags, AuditFlags auditFlags)
			: base(identity, accessMask, isInherited, inheritanceFlags, propagationFlags, auditFlags)
		{
		}
	}

	/// <summary>The security descriptor of a card or of a card's row, as <see cref="ReportSecurity"/> is a report's.</summary>
	public sealed class CardDataSecurity : DVObjectSecurity
	{
		public CardDataSecurity()
			: base(SecureObjectType.Card)
		{
		}

		/// <param name="descBytes">A self-relative descriptor read from the server.</param>
		/// <param name="includeSections">The sections of the descriptor that it holds.</param>
		public CardDataSecurity(byte[] descBytes, AccessControlSections includeSections)
			: base(SecureObjectType.Card, descBytes, includeSections)
		{
		}

		public override Type AccessRightType { get { return typeof(CardDataRights); } }

		public override Type AccessRuleType { get { return typeof(CardDataAccessRule); } }

		public override Type AuditRuleType { get { return typeof(CardDataAuditRule); } }

		public override AccessRule AccessRuleFactory(IdentityReference identityReference, int accessMask, bool isInherited, InheritanceFlags inheritanceFlags, PropagationFlags propagationFlags, AccessControlType type)
		{
			return new CardDataAccessRule(identityReference, accessMask, isInherited, inheritanceFlags, propagationFlags, type);
		}

		public override AuditRule AuditRuleFactory(IdentityReference identityReference, int accessMask, bool isInherited, InheritanceFlags inheritanceFlags, PropagationFlags propagationFlags, AuditFlags auditFlags)
		{
			return new CardDataAuditRule(identityReference, accessMask, isInherited, inheritanceFlags, propagationFlags, auditFlags);
		}

		public void AddAccessRule(CardDataAccessRule rule)
		{
			base.AddAccessRule(rule);
		}
	}
}
