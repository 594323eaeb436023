/*
 * Exercises EditSecurityDialog through the native ISecurityInformation and IEffectivePermission
 * interfaces it implements, calling them directly the way the Windows access control editor calls
 * them, with unmanaged buffers allocated and freed by hand. A security schema with one class,
 * loaded from XML, supplies two rights, Read and Write. The in-memory Folder supplies a binary
 * security descriptor and records the one written back. Descriptor builds a self-relative
 * descriptor whose DACL allows Everyone a given mask, so the tests can compare the bytes the
 * dialog reads and writes.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Xml;
using CalleFen.Platform.Interop;
using CalleFen.Platform.Security.AccessControl;
using CalleFen.Platform.Security.Configuration;
using CalleFen.Platform.WinForms.Controls;
using Xunit;

namespace CalleFen.Platform.WinForms.Tests
{
	/// <summary>
	/// The security dialog's security information, as the access control editor calls it.
	/// </summary>
	public class SecurityTests
	{
		private static readonly Guid FolderClass = new Guid("11111111-0000-0000-0000-000000000001");

		/// <summary>
		/// One container class with two rights on mask bits 1 and 2; Write carries AccessDefault,
		/// both list GenericAll in their mapping, only Read lists GenericRead and only Write lists
		/// GenericWrite.
		/// </summary>
		private const string SchemaXml =
			"<configuration>" +
			"<SecurityClass ID='11111111-0000-0000-0000-000000000001' IsContainer='true'>" +
			"<AccessRight ID='00000000-0000-0000-0000-000000000000' Mask='1' AccessFlags='AccessGeneral' AccessMapping='GenericRead GenericAll'>" +
			"<Name><LocalizedString Language='en'>Read</LocalizedString></Name></AccessRight>" +
			"<AccessRight ID='00000000-0000-0000-0000-000000000000' Mask='2' AccessFlags='AccessGeneral AccessDefault' AccessMapping='GenericWrite GenericAll'>" +
			"<Name><LocalizedString Language='en'>Write</LocalizedString></Name></AccessRight>" +
			"</SecurityClass>" +
			"</configuration>";

		/// <summary>
		/// GetAccessControl returns the stored bytes whatever sections are asked for,
		/// SetAccessControl stores the new bytes and the sections, and the access checks throw, so
		/// the tests pass only while the dialog never calls them.
		/// </summary>
		private sealed class Folder : ISecureObject
		{
			public byte[] Descriptor;
			public AccessControlSections WrittenSections;

			public Guid Id { get { return Guid.Empty; } }
			public Guid SecurityClassId { get { return FolderClass; } }
			public string Name { get { return "Reports"; } }
			public string FullName { get { return "Documents\\Reports"; } }
			public ISecureObject Parent { get { return null; } }

			public bool AccessCheck(int desiredAccess, out int grantedAccess) { throw new NotSupportedException(); }
			public bool AccessCheck(Guid objectType, int desiredAccess, out int grantedAccess) { throw new NotSupportedException(); }

			public byte[] GetAccessControl(AccessControlSections includeSections)
			{
				return Descriptor;
			}

			public void SetAccessControl(byte[] descBytes, AccessControlSections includeSections, AccessControlPropagation propagationFlags)
			{
				Descriptor = descBytes;
				WrittenSections = includeSections;
			}
		}

		private static byte[] Descriptor(int everyoneMask)
		{
			var dacl = new RawAcl(GenericAcl.AclRevision, 1);
			// S-1-1-0 is the well-known Everyone SID; the single allow ACE grants it everyoneMask.
			dacl.InsertAce(0, new CommonAce(AceFlags.None, AceQualifier.AccessAllowed, everyoneMask, new SecurityIdentifier("S-1-1-0"), false, null));
			var owner = new SecurityIdentifier("S-1-5-32-544");
			// The owner and group are the same SID and there is no SACL; SelfRelative gives one
			// contiguous block, which is compared byte for byte later.
			var descriptor = new RawSecurityDescriptor(ControlFlags.DiscretionaryAclPresent | ControlFlags.SelfRelative, owner, owner, null, dacl);
			var bytes = new byte[descriptor.BinaryLength];
			descriptor.GetBinaryForm(bytes, 0);
			return bytes;
		}

		private static SecurityManager CreateManager()
		{
			var schema = new SecuritySchema();
			using (var reader = XmlReader.Create(new StringReader(SchemaXml)))
				schema.Load(reader);
			return new SecurityManager(schema);
		}

		[Fact]
		public void SecurityInformationMapsRightsAndReadsAndWritesTheDescriptor()
		{
			var folder = new Folder { Descriptor = Descriptor(0x1) };
			using (SecurityManager manager = CreateManager())
			using (var dialog = new EditSecurityDialog { SecurityManager = manager, SecureObject = folder, PageTitle = "Folder" })
			{
				// The dialog is cast to the COM interface and used without ever being shown.
				var information = (NativeMethods.ISecurityInformation)dialog;

				var objectInfo = new NativeMethods.SI_OBJECT_INFO();
				information.GetObjectInformation(objectInfo);
				Assert.Equal("Reports", objectInfo.pszObjectName);
				Assert.Equal("Folder", objectInfo.pszPageTitle);
				Assert.Equal(FolderClass, objectInfo.guidObjectType);
				const int SI_CONTAINER = 0x4, SI_PAGE_TITLE = 0x800, SI_OBJECT_GUID = 0x10000;
				// Only these three flags are checked; any other bits the dialog sets are masked
				// off.
				Assert.Equal(SI_CONTAINER | SI_PAGE_TITLE | SI_OBJECT_GUID, objectInfo.dwFlags & (SI_CONTAINER | SI_PAGE_TITLE | SI_OBJECT_GUID));

				IntPtr accesses;
				int count, defaultIndex;
				information.GetAccessRights(IntPtr.Zero, 0, out accesses, out count, out defaultIndex);
				Assert.Equal(2, count);
				// Index 1 is Write, the right carrying AccessDefault, counted in schema order.
				Assert.Equal(1, defaultIndex);
				// The rights come back as an unmanaged SI_ACCESS array, and the second element is
				// read by stepping one struct size past its start.
				var write = (NativeMethods.SI_ACCESS)Marshal.PtrToStructure(NativeMethods.IntPtrAdd(accesses, Marshal.SizeOf(typeof(NativeMethods.SI_ACCESS))), typeof(NativeMethods.SI_ACCESS));
				Assert.Equal(0x2, write.dwMask);
				Assert.Equal("Write", Marshal.PtrToStringUni(write.pszName));

				// Generic read plus synchronize maps to 0x1, because only Read lists GenericRead
				// and the synchronize bit is dropped; generic all maps to 0x3, because both rights
				// list GenericAll.
				int mask = unchecked((int)0x80000000) | 0x00100000;
				information.MapGeneric(IntPtr.Zero, IntPtr.Zero, ref mask);
				Assert.Equal(0x1, mask);
				mask = 0x10000000;
				information.MapGeneric(IntPtr.Zero, IntPtr.Zero, ref mask);
				Assert.Equal(0x3, mask);

				IntPtr read;
				// GetSecurity returns 0 and an unmanaged copy of the descriptor that the caller
				// frees with FreeHGlobal; its length is taken from the folder's stored bytes.
				Assert.Equal(0, information.GetSecurity(NativeMethods.DACL_SECURITY_INFORMATION, out read, false));
				var bytes = new byte[folder.Descriptor.Length];
				Marshal.Copy(read, bytes, 0, bytes.Length);
				Marshal.FreeHGlobal(read);
				Assert.Equal(folder.Descriptor, bytes);

				byte[] changed = Descriptor(0x3);
				// The test frees this memory right after the call, so SetSecurity has to copy the
				// bytes before returning for the comparison below to hold.
				IntPtr written = Marshal.AllocHGlobal(changed.Length);
				try
				{
					Marshal.Copy(changed, 0, written, changed.Length);
					Assert.Equal(0, information.SetSecurity(NativeMethods.DACL_SECURITY_INFORMATION, written));
				}
				finally
				{
					Marshal.FreeHGlobal(written);
				}
				Assert.Equal(changed, folder.Descriptor);
				// Asking for DACL information writes only the Access section.
				Assert.Equal(AccessControlSections.Access, folder.WrittenSections);
			}
		}

		[Fact]
		public void EffectivePermissionCountsTheOneMaskItWrites()
		{
			// Everyone is allowed 0x3, which covers both rights.
			var folder = new Folder { Descriptor = Descriptor(0x3) };
			var everyone = new SecurityIdentifier("S-1-1-0");
			// The SID is copied into unmanaged memory because GetEffectivePermission takes it as a
			// pointer.
			var sid = new byte[everyone.BinaryLength];
			everyone.GetBinaryForm(sid, 0);
			IntPtr pSid = Marshal.AllocHGlobal(sid.Length);
			using (SecurityManager manager = CreateManager())
			using (var dialog = new EditSecurityDialog { SecurityManager = manager, SecureObject = folder })
			{
				try
				{
					Marshal.Copy(sid, 0, pSid, sid.Length);
					IntPtr types, granted;
					int typesCount, grantedCount;
					((NativeMethods.IEffectivePermission)dialog).GetEffectivePermission(IntPtr.Zero, pSid, null, IntPtr.Zero,
						out types, out typesCount, out granted, out grantedCount);
					// Read and Write are both granted, in the one mask written for the one object type
					Assert.Equal(0x3, Marshal.ReadInt32(granted));
					Marshal.FreeHGlobal(granted);
					// With no object-type list passed (null), the dialog returns one type and one
					// granted mask.
					Assert.Equal(1, typesCount);
					Assert.Equal(1, grantedCount);
				}
				finally
				{
					// pSid is freed in finally inside the using blocks, before the dialog and the
					// manager are disposed.
					Marshal.FreeHGlobal(pSid);
				}
			}
		}
	}
}
