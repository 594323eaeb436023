/*
 * Checks the security manager against a two-class schema: access checks through a context whose
 * groups an extension adds, descriptors built from a parent and a creator, updates that keep
 * inherited entries, and default descriptors. Descriptor builds DACLs in the order given, and Aces
 * renders each entry as "qualifier sid mask flags" so whole DACLs compare as string arrays. A new
 * manager is built from the schema for each test and disposed after it.
 */
using System;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;
using CalleFen.Platform.Security.AccessControl;
using CalleFen.Platform.Security.Configuration;
using Xunit;

namespace CalleFen.Platform.Tests
{
	/// <summary>
	/// The security jobs that cross authz and advapi32 (served by the Win32 stand-in under Mono).
	/// </summary>
	public sealed class SecurityManagerTests : IDisposable
	{
		/// <summary>
		/// Ids of the two schema classes; Document names Folder as its parent, so it also has
		/// Folder's Read and Write.
		/// </summary>
		private static readonly Guid Folder = new Guid("44444444-0000-0000-0000-000000000001");
		private static readonly Guid Document = new Guid("44444444-0000-0000-0000-000000000002");

		// Folder: Read 1 and Write 2; Document adds Print 4.
		private const string SchemaXml =
			"<configuration>" +
			"<SecurityClass ID='44444444-0000-0000-0000-000000000001' IsContainer='true'>" +
			"<AccessRight Mask='1' AccessMapping='GenericRead GenericAll' />" +
			"<AccessRight Mask='2' AccessMapping='GenericWrite GenericAll' />" +
			"</SecurityClass>" +
			"<SecurityClass ID='44444444-0000-0000-0000-000000000002' ParentID='44444444-0000-0000-0000-000000000001'>" +
			"<AccessRight Mask='4' AccessMapping='GenericExecute GenericAll' />" +
			"</SecurityClass>" +
			"</configuration>";

		/// <summary>
		/// User and Creator serve as owners, the next three as groups; World is every built
		/// descriptor's group, and CreatorOwner is replaced by the creator in inherited entries.
		/// </summary>
		private static readonly SecurityIdentifier User = new SecurityIdentifier("S-1-5-21-100-200-300-1001");
		private static readonly SecurityIdentifier Creator = new SecurityIdentifier("S-1-5-21-100-200-300-1002");
		private static readonly SecurityIdentifier Editors = new SecurityIdentifier("S-1-5-21-100-200-300-2001");
		private static readonly SecurityIdentifier Reviewers = new SecurityIdentifier("S-1-5-21-100-200-300-2002");
		private static readonly SecurityIdentifier Auditors = new SecurityIdentifier("S-1-5-21-100-200-300-2003");
		private static readonly SecurityIdentifier World = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
		private static readonly SecurityIdentifier CreatorOwner = new SecurityIdentifier(WellKnownSidType.CreatorOwnerSid, null);

		private readonly SecurityManager manager = new SecurityManager(SecurityTests.LoadSchema(SchemaXml));

		public void Dispose()
		{
			manager.Dispose();
		}

		/// <summary>
		/// The host's part: adds the user's groups while the context is made.
		/// </summary>
		private sealed class GroupsExtension : ISecurityContextExtension
		{
			public void InitializeSecurityContext(SecurityContext securityContext)
			{
				// The second argument true makes Reviewers deny-only: the test shows its deny
				// entry applies but its allow entry does not.
				securityContext.AddGroup(Editors, false);
				securityContext.AddGroup(Reviewers, true);
			}

			public bool IsAceApplicable(SecurityContext securityContext, object accessCheckContext, GenericAce ace)
			{
				// Every entry counts during checks, and auditing does nothing.
				return true;
			}

			public void RegisterAuditEvent(SecurityContext securityContext, object accessCheckContext, int desiredAccessMask, bool accessCheckResult)
			{
			}
		}

		private static CommonAce Ace(AceQualifier qualifier, AceFlags flags, int mask, SecurityIdentifier sid)
		{
			// A plain entry: not a callback entry, with no opaque data.
			return new CommonAce(flags, qualifier, mask, sid, false, null);
		}

		private static RawSecurityDescriptor Descriptor(SecurityIdentifier owner, params GenericAce[] aces)
		{
			// Inserting at Count keeps the given order, which matters because a deny entry must
			// come before the allow it overrides.
			var dacl = new RawAcl(GenericAcl.AclRevisionDS, aces.Length);
			foreach (GenericAce ace in aces)
				dacl.InsertAce(dacl.Count, ace);
			// No SACL; the group is always World.
			return new RawSecurityDescriptor(ControlFlags.DiscretionaryAclPresent, owner, World, null, dacl);
		}

		private static string[] Aces(RawSecurityDescriptor descriptor)
		{
			// Masks are printed in lower-case hex, e.g. "AccessAllowed " + sid + " 7 Inherited".
			return descriptor.DiscretionaryAcl.Cast<CommonAce>()
				.Select(ace => string.Format("{0} {1} {2:x} {3}", ace.AceQualifier, ace.SecurityIdentifier, ace.AccessMask, ace.AceFlags))
				.ToArray();
		}

		[Fact]
		public void SecurityContext_ForSidWithAddedGroups_IsGrantedByAllowAcesAndStoppedByDenyAces()
		{
			// The extension must be in place before the context is made, because it runs during
			// creation; adding a group afterwards throws.
			manager.AddService(typeof(ISecurityContextExtension), new GroupsExtension());
			RawSecurityDescriptor descriptor = Descriptor(User,
				Ace(AceQualifier.AccessDenied, AceFlags.None, 0x2, Reviewers),
				Ace(AceQualifier.AccessAllowed, AceFlags.None, 0x3, Editors),
				Ace(AceQualifier.AccessAllowed, AceFlags.None, 0x4, Reviewers));

			using (SecurityContext context = manager.CreateSecurityContext(User))
			{
				Assert.Equal(User, context.User);
				Assert.True(context.IsInGroup(Editors));
				Assert.True(context.IsInGroup(Reviewers));
				Assert.False(context.IsInGroup(Auditors));

				// GenericRead maps to Read, which the Editors hold
				Assert.True(manager.AccessCheck(context, descriptor, Document, unchecked((int)0x80000000)));
				// Write is denied to the Reviewers before the Editors' ACE grants it
				Assert.False(manager.AccessCheck(context, descriptor, Document, 0x2));
				// a deny-only group takes no allow ACE
				Assert.False(manager.AccessCheck(context, descriptor, Document, 0x4));

				int granted;
				// A check asking 0x3 fails as a whole because Write is denied, and then granted is
				// 0.
				Assert.False(manager.AccessCheck(context, descriptor, Document, Guid.Empty, 0x3, null, out granted));
				Assert.Equal(0, granted);
				Assert.True(manager.AccessCheck(context, descriptor, Document, Guid.Empty, 0x1, null, out granted));
				Assert.Equal(0x1, granted);
				// implicit rights are not asked of the DACL: Write comes with them, Read from the Editors
				Assert.True(manager.AccessCheck(context, descriptor, Document, Guid.Empty, 0x3, null, 0x2, out granted));
				Assert.Equal(0x3, granted);

				// an object ACE grants only to a check for its object type
				RawSecurityDescriptor typed = Descriptor(User, new ObjectAce(AceFlags.None, AceQualifier.AccessAllowed, 0x2, Editors,
					ObjectAceFlags.ObjectAceTypePresent, Folder, Guid.Empty, false, null));
				Assert.True(manager.AccessCheck(context, typed, Document, Folder, 0x2, null, out granted));
				Assert.False(manager.AccessCheck(context, typed, Document, Document, 0x2, null, out granted));

				Assert.Throws<InvalidOperationException>(() => context.AddGroup(Auditors, false));
			}
		}

		[Fact]
		public void CreateSecurityDescriptor_InheritsTheParentsAcesAndUpdateKeepsThem()
		{
			RawSecurityDescriptor parent = Descriptor(User,
				Ace(AceQualifier.AccessAllowed, AceFlags.ObjectInherit | AceFlags.ContainerInherit, unchecked((int)0x80000000), Editors),
				Ace(AceQualifier.AccessAllowed, AceFlags.ObjectInherit | AceFlags.ContainerInherit | AceFlags.InheritOnly, 0x10000000, CreatorOwner),
				Ace(AceQualifier.AccessAllowed, AceFlags.ContainerInherit, 0x2, Reviewers),
				Ace(AceQualifier.AccessAllowed, AceFlags.None, 0x1, Auditors));
			RawSecurityDescriptor creator = manager.CreateDefaultSecurityDescriptor(Document, Creator);

			// For Document, GenericRead (0x80000000) maps to 1 and GenericAll (0x10000000) to
			// 1|2|4 = 7, with CREATOR OWNER becoming Creator; the Reviewers entry inherits to
			// containers only and the Auditors entry not at all.
			RawSecurityDescriptor child = manager.CreateSecurityDescriptor(Document, parent, creator, AccessControlPropagation.None);

			// a document takes the object-inherit ACEs, mapped for its class, CREATOR OWNER as its owner
			Assert.Equal(Creator, child.Owner);
			Assert.Equal(World, child.Group);
			Assert.Equal(new[] { "AccessAllowed " + Editors + " 1 Inherited", "AccessAllowed " + Creator + " 7 Inherited" }, Aces(child));
			Assert.Equal(ControlFlags.DiscretionaryAclAutoInherited, child.ControlFlags & ControlFlags.DiscretionaryAclAutoInherited);

			// a new DACL replaces the explicit ACEs and keeps the inherited ones
			RawSecurityDescriptor modification = Descriptor(null, Ace(AceQualifier.AccessAllowed, AceFlags.None, 0x20000000, Auditors));
			// The explicit GenericExecute (0x20000000) maps to 4 for Document and goes before the
			// kept inherited entries; the owner stays Creator.
			RawSecurityDescriptor updated = manager.UpdateSecurityDescriptor(Document, child, modification, AccessControlSections.Access);

			Assert.Equal(Creator, updated.Owner);
			Assert.Equal(new[] { "AccessAllowed " + Auditors + " 4 None", "AccessAllowed " + Editors + " 1 Inherited", "AccessAllowed " + Creator + " 7 Inherited" },
				Aces(updated));
		}

		[Fact]
		public void CreateSecurityDescriptor_PropagationFlagsTakeOwnerFromParentAndDropCreatorsDacl()
		{
			RawSecurityDescriptor parent = Descriptor(User, Ace(AceQualifier.AccessAllowed, AceFlags.ObjectInherit, 0x1, Editors));
			RawSecurityDescriptor creator = Descriptor(Creator, Ace(AceQualifier.AccessDenied, AceFlags.None, 0x2, Reviewers));

			// With no propagation flags, the creator's owner and explicit deny entry are kept
			// ahead of the inherited one.
			RawSecurityDescriptor kept = manager.CreateSecurityDescriptor(Document, parent, creator, AccessControlPropagation.None);
			Assert.Equal(Creator, kept.Owner);
			Assert.Equal(new[] { "AccessDenied " + Reviewers + " 2 None", "AccessAllowed " + Editors + " 1 Inherited" }, Aces(kept));

			// OwnerRecurse takes the parent's owner and ResetDaclTree drops the creator's DACL,
			// leaving only the inherited entry.
			RawSecurityDescriptor reset = manager.CreateSecurityDescriptor(Document, parent, creator,
				AccessControlPropagation.OwnerRecurse | AccessControlPropagation.ResetDaclTree);
			Assert.Equal(User, reset.Owner);
			Assert.Equal(new[] { "AccessAllowed " + Editors + " 1 Inherited" }, Aces(reset));
		}

		[Fact]
		public void CreateDefaultSecurityDescriptor_GrantsEveryoneTheClassesMappedRights()
		{
			// A container class gets both inherit flags; Folder's rights 1|2 give 3, while
			// Document, adding Print, gives 7 with no inherit flags. An unknown class id throws
			// ArgumentException.
			RawSecurityDescriptor folder = manager.CreateDefaultSecurityDescriptor(Folder, User);
			Assert.Equal(User, folder.Owner);
			Assert.Equal(World, folder.Group);
			Assert.Equal(new[] { "AccessAllowed " + World + " 3 ObjectInherit, ContainerInherit" }, Aces(folder));

			Assert.Equal(new[] { "AccessAllowed " + World + " 7 None" }, Aces(manager.CreateDefaultSecurityDescriptor(Document, User)));
			Assert.Throws<ArgumentException>(() => manager.CreateDefaultSecurityDescriptor(Guid.NewGuid(), User));
		}
	}
}
