/*
 * Exercises the security layer. It loads and saves a security schema of classes, access rights and
 * inherit types from XML, and it expands generic rights. It also builds and parses object and
 * mandatory label SIDs, converts between security information numbers and access control sections,
 * and carries a ReportSecurity through its binary descriptor. LoadSchema is the common entry point
 * for the XML-based tests here.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Xml;
using CalleFen.Platform.Security.AccessControl;
using CalleFen.Platform.Security.Configuration;
using Xunit;

namespace CalleFen.Platform.Tests
{
	public class SecurityTests
	{
		private static readonly Guid ParentClass = new Guid("11111111-0000-0000-0000-000000000001");
		private static readonly Guid ChildClass = new Guid("11111111-0000-0000-0000-000000000002");

		/// <summary>
		/// The parent class has a named right with flags, a right marked Presence='false' and one
		/// inherit type; the child class names the parent through ParentID and has a right with no
		/// ID.
		/// </summary>
		private const string SchemaXml =
			"<configuration>" +
			"<SecurityClass ID='11111111-0000-0000-0000-000000000001' IsContainer='true'>" +
			"<AccessRight ID='22222222-0000-0000-0000-000000000001' Mask='1' AccessFlags='AccessGeneral AccessDefault' AccessMapping='GenericRead GenericAll'>" +
			"<Name><LocalizedString Language='en'>Read</LocalizedString></Name></AccessRight>" +
			"<AccessRight ID='22222222-0000-0000-0000-000000000002' Mask='2' AccessMapping='GenericWrite GenericAll' Presence='false' />" +
			"<InheritType ID='33333333-0000-0000-0000-000000000001' Flags='ObjectInheritAce InheritOnlyAce' />" +
			"</SecurityClass>" +
			"<SecurityClass ID='11111111-0000-0000-0000-000000000002' ParentID='11111111-0000-0000-0000-000000000001'>" +
			"<AccessRight Mask='4' AccessMapping='GenericExecute GenericAll' />" +
			"</SecurityClass>" +
			"</configuration>";

		/// <summary>
		/// Reads the whole configuration document through SecuritySchema.Load; any error from Load
		/// reaches the caller, which the rejection test relies on.
		/// </summary>
		internal static SecuritySchema LoadSchema(string xml)
		{
			var schema = new SecuritySchema();
			using (var reader = XmlReader.Create(new StringReader(xml)))
				schema.Load(reader);
			return schema;
		}

		[Fact]
		public void SecuritySchema_LoadsSecurityClassesAndSavesThemBack()
		{
			var schema = LoadSchema(SchemaXml);
			var writer = new StringWriter();
			using (var xmlWriter = XmlWriter.Create(writer))
				schema.Save(xmlWriter);
			// Reloading the saved text means every assertion below checks what survived a full
			// Save and Load round trip.
			schema = LoadSchema(writer.ToString());

			SecurityClass parent = schema.GetSecurityClass(ParentClass);
			Assert.True(parent.IsContainer);
			// A class without ParentID reads back as Guid.Empty.
			Assert.Equal(Guid.Empty, parent.ParentId);
			AccessRight read = parent.AccessRights[0];
			Assert.Equal(AccessRightFlags.AccessGeneral | AccessRightFlags.AccessDefault, read.Flags);
			Assert.Equal(AccessRightMappings.GenericRead | AccessRightMappings.GenericAll, read.Mappings);
			Assert.Equal("Read", read.Name.GetLocalization(new System.Globalization.CultureInfo("en")));
			// Presence='false' in the XML shows up as Hidden on the right.
			Assert.True(parent.AccessRights[1].Hidden);
			// The ACE flag names in the XML map to the InheritTypeFlags members ObjectInherit and
			// InheritOnly.
			Assert.Equal(InheritTypeFlags.ObjectInherit | InheritTypeFlags.InheritOnly, parent.InheritTypes.Single().Flags);
			Assert.Equal(ParentClass, schema.GetSecurityClass(ChildClass).ParentId);
			// An unknown class id gives null rather than an exception.
			Assert.Null(schema.GetSecurityClass(Guid.NewGuid()));
		}

		[Fact]
		public void SecuritySchema_RejectsAccessRightWithGenericOrEmptyMask()
		{
			// A zero mask and 0x80000000, the generic read bit, are both rejected during the load.
			Assert.Throws<ArgumentException>(() => LoadSchema("<configuration><SecurityClass ID='" + ParentClass + "'><AccessRight Mask='0' /></SecurityClass></configuration>"));
			Assert.Throws<ArgumentException>(() => LoadSchema("<configuration><SecurityClass ID='" + ParentClass + "'><AccessRight Mask='-2147483648' /></SecurityClass></configuration>"));
		}

		[Fact]
		public void MapGenericRights_ExpandsGenericBitsAndClearsThem()
		{
			var mapping = new GenericMapping { GenericRead = 0x1, GenericWrite = 0x2, GenericExecute = 0x4, GenericAll = 0x7 };
			// With 0x80000000 (generic read) and 0x20000000 (generic execute), the mapping gives
			// 0x1 | 0x4 = 0x5, and no generic bit is left in the result.
			Assert.Equal(0x5, SecurityManager.MapGenericRights(ref mapping, unchecked((int)0x80000000) | 0x20000000));
			// Generic all (0x10000000) expands to 0x7, while the specific bit 0x10000 passes
			// through unchanged, giving 0x10007.
			Assert.Equal(0x10007, SecurityManager.MapGenericRights(ref mapping, 0x10000000 | 0x10000));
		}

		[Fact]
		public void ObjectAndMandatoryLabelSids_RoundTripAndRejectOtherSids()
		{
			Guid id = Guid.NewGuid();
			SecurityIdentifier objectSid = SecurityManager.CreateObjectSid(5, id);
			int objectType;
			Guid objectId;
			Assert.True(SecurityManager.ParseObjectSid(objectSid, out objectType, out objectId));
			Assert.Equal(5, objectType);
			Assert.Equal(id, objectId);

			MandatoryAccessLevel level;
			// Each parser refuses a SID of the other kind, and the World SID is not taken as an
			// object SID.
			Assert.False(SecurityManager.ParseMandatoryLabelSid(objectSid, out level));
			Assert.False(SecurityManager.ParseObjectSid(new SecurityIdentifier(WellKnownSidType.WorldSid, null), out objectType, out objectId));
			Assert.True(SecurityManager.ParseMandatoryLabelSid(SecurityManager.CreateMandatoryLabelSid(MandatoryAccessLevel.High), out level));
			Assert.Equal(MandatoryAccessLevel.High, level);
		}

		[Fact]
		public void SecurityInformation_ConvertsToSectionsAndPropagation()
		{
			AccessControlSections label = (AccessControlSections)0x10;
			// A security information number of zero yields the access, owner and group sections.
			Assert.Equal(AccessControlSections.Access | AccessControlSections.Owner | AccessControlSections.Group, SecurityManager.GetAccessControlSections(0));
			Assert.Equal(AccessControlSections.Audit | label, SecurityManager.GetAccessControlSections(0x8 | 0x10));

			// The combined number is 0x4011; turned back into a propagation, it yields
			// ResetDaclTree alone.
			int info = SecurityManager.GetSecurityInformation(AccessControlSections.Owner | label, AccessControlPropagation.ResetDaclTree | AccessControlPropagation.UseMandatoryLabel);
			Assert.Equal(0x1 | 0x10 | 0x4000, info);
			Assert.Equal(AccessControlPropagation.ResetDaclTree, SecurityManager.GetAccessControlPropagation(info));
		}

		[Fact]
		public void ReportSecurity_KeepsItsRulesThroughTheBinaryDescriptor()
		{
			var world = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
			var security = new ReportSecurity();
			security.AddAccessRule(new ReportAccessRule(world, (int)ReportRights.Read, false, InheritanceFlags.None, PropagationFlags.None, AccessControlType.Allow));
			security.AddAuditRule(new ReportAuditRule(world, (int)ReportRights.ChangePermissions, false, InheritanceFlags.None, PropagationFlags.None, AuditFlags.Failure));

			byte[] descBytes = security.GetSecurityDescriptorBinaryForm();
			// The first ACE of the raw descriptor's DACL carries the Read mask added above.
			Assert.Equal((int)ReportRights.Read, ((CommonAce)new RawSecurityDescriptor(descBytes, 0).DiscretionaryAcl[0]).AccessMask);

			// Rebuilt from the bytes with all sections, the copy keeps both the access rule and
			// the audit rule as Report rule types.
			var copy = new ReportSecurity(descBytes, AccessControlSections.All);
			var rule = copy.GetAccessRules(true, false, typeof(SecurityIdentifier)).Cast<ReportAccessRule>().Single();
			Assert.Equal(world, rule.IdentityReference);
			Assert.IsType<ReportAuditRule>(copy.GetAuditRules(true, false, typeof(SecurityIdentifier))[0]);

			// Removing every rule for the identity leaves no access rules.
			copy.RemoveAccessRuleAll(rule);
			Assert.Empty(copy.GetAccessRules(true, false, typeof(SecurityIdentifier)));
		}
	}
}
