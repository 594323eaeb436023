/*
 * Hosts the native Windows access-control editor for one ISecureObject. It acts as the COM
 * callback object that supplies descriptors, rights tables, inheritance sources, effective rights
 * and account pickers. Callers set SecurityManager and SecureObject, choose features through the
 * boolean properties (all packed into one BitVector32 of SI_ flags), then call ShowDialog or
 * CreateSecurityPage; both paths check those two references first. The editor then calls the
 * explicit interface members, which read and write the object's descriptor, take rights tables
 * from a schema compiled lazily per SecurityManager, and copy results into unmanaged buffers.
 * Unless ViewOnly is set, the editor gets a forwarding wrapper instead of the dialog itself.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using System.Windows.Forms;
using CalleFen.Platform.Interop;
using CalleFen.Platform.Security.AccessControl;
using CalleFen.Platform.Security.Configuration;

namespace CalleFen.Platform.WinForms.Controls
{
	/// <summary>
	/// Advanced security dialog based on ACLUI project
	/// </summary>
	public class EditSecurityDialog : CommonDialog, NativeMethods.ISecurityInformation, NativeMethods.ISecurityInformation2, NativeMethods.ISecurityInformation3, NativeMethods.ISecurityObjectTypeInfo, NativeMethods.IEffectivePermission, NativeMethods.IDsObjectPicker
	{
		/// <summary>
		/// Supplies default descriptors, access checks, flag conversions and the services queried
		/// for account picking.
		/// </summary>
		private SecurityManager securityManager;
		/// <summary>
		/// Built from securityManager on first use by GetSecurityClass, and kept until
		/// SecurityManager is reassigned or the dialog is disposed.
		/// </summary>
		private CompiledSecuritySchema compiledSchema;
		/// <summary>
		/// The object whose security is read and written; its Parent chain is walked when the
		/// editor asks where inherited entries came from.
		/// </summary>
		private ISecureObject secureObject;

		private string pageTitle;
		private bool multiselect;

		/// <summary>
		/// Every boolean feature property reads or writes one bit here, and GetObjectInformation
		/// sends Data as the editor's flags. The three NO flags start set, so
		/// ShowPropagateFromParent, ShowNoPropagateInherit and ShowSpecialPermissions, which invert
		/// them, read false by default.
		/// </summary>
		private BitVector32 dialogFlags = new BitVector32(
			Flags.SI_NO_ACL_PROTECT |
			Flags.SI_NO_TREE_APPLY |
			Flags.SI_NO_ADDITIONAL_PERMISSION);
		/// <summary>
		/// Built-in account picker, used by IDsObjectPicker when no picker extension service is
		/// found.
		/// </summary>
		private SelectDirectoryEntryDialog selectEntryDialog;
		/// <summary>
		/// Set only by RunDialog and used as the owner of error boxes; it stays zero when the
		/// editor is hosted through CreateSecurityPage.
		/// </summary>
		private IntPtr hwndOwner;
		private IntPtr hwndPropSheet;

		public EditSecurityDialog()
		{
            selectEntryDialog = new SelectDirectoryEntryDialog();
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public SecurityManager SecurityManager
		{
			get { return securityManager;  }
			// The compiled schema was built from the previous manager, so it is disposed and
			// rebuilt lazily on the next rights request.
			set
			{
				securityManager = value;
				// Reset cached resources
				if (compiledSchema != null)
				{
					compiledSchema.Dispose();
					compiledSchema = null;
				}
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ISecureObject SecureObject
		{
			get { return secureObject;  }
			set { secureObject = value;  }
		}

		[Browsable(true), DefaultValue(null), Localizable(true)]
		public string PageTitle
		{
			get { return pageTitle;  }
			set { pageTitle = value;  }
		}

		[Browsable(true), DefaultValue(false)]
		public bool ViewOnly
		{
			// Also decides, in GetISecurityInformation, whether the editor talks to this object
			// directly or through the wrapper.
			get { return dialogFlags[Flags.SI_VIEW_ONLY];  }
			set { dialogFlags[Flags.SI_VIEW_ONLY] = value; }
		}

		[Browsable(true), DefaultValue(false)]
		public bool PermissionsReadOnly
		{
			get { return dialogFlags[Flags.SI_READONLY];  }
			set { dialogFlags[Flags.SI_READONLY] = value; }
		}

		[Browsable(true), DefaultValue(false)]
		public bool OwnerReadOnly
		{
			get { return dialogFlags[Flags.SI_OWNER_READONLY]; }
			set { dialogFlags[Flags.SI_OWNER_READONLY] = value; }
		}

		[Browsable(true), DefaultValue(false)]
		public bool ShowAdvanced
		{
			get { return dialogFlags[Flags.SI_ADVANCED]; }
			set { dialogFlags[Flags.SI_ADVANCED] = value; }
		}

		[Browsable(true), DefaultValue(false)]
		public bool ShowOwner
		{
			get { return dialogFlags[Flags.SI_EDIT_OWNER]; }
			set { dialogFlags[Flags.SI_EDIT_OWNER] = value; }
		}

		[Browsable(true), DefaultValue(false)]
		public bool ShowAudits
		{
			get { return dialogFlags[Flags.SI_EDIT_AUDITS]; }
			set { dialogFlags[Flags.SI_EDIT_AUDITS] = value; }
		}

		[Browsable(true), DefaultValue(false)]
		public bool ShowEffectivePermissions
		{
			get { return dialogFlags[Flags.SI_EDIT_EFFECTIVE]; }
			set { dialogFlags[Flags.SI_EDIT_EFFECTIVE] = value; }
		}

		[Browsable(true), DefaultValue(false)]
		public bool ShowProperties
		{
			get { return dialogFlags[Flags.SI_EDIT_PROPERTIES]; }
			set { dialogFlags[Flags.SI_EDIT_PROPERTIES] = value; }
		}

		[Browsable(true), DefaultValue(false)]
		public bool ShowResetSecurity
		{
			get { return dialogFlags[Flags.SI_RESET]; }
			set { dialogFlags[Flags.SI_RESET] = value; }
		}

		[Browsable(true), DefaultValue(false)]
		public bool ShowResetPermissions
		{
			get { return dialogFlags[Flags.SI_RESET_DACL]; }
			set { dialogFlags[Flags.SI_RESET_DACL] = value; }
		}

		[Browsable(true), DefaultValue(false)]
		public bool ShowResetPermissionsOnChildren
		{
			get { return dialogFlags[Flags.SI_RESET_DACL_TREE]; }
			set { dialogFlags[Flags.SI_RESET_DACL_TREE] = value; }
		}

		[Browsable(true), DefaultValue(false)]
		public bool ShowResetAudits
		{
			get { return dialogFlags[Flags.SI_RESET_SACL]; }
			set { dialogFlags[Flags.SI_RESET_SACL] = value; }
		}

		[Browsable(true), DefaultValue(false)]
		public bool ShowResetAuditsOnChildren
		{
			get { return dialogFlags[Flags.SI_RESET_SACL_TREE]; }
			set { dialogFlags[Flags.SI_RESET_SACL_TREE] = value; }
		}

		[Browsable(true), DefaultValue(false)]
		public bool ShowResetOwner
		{
			get { return dialogFlags[Flags.SI_RESET_OWNER]; }
			set { dialogFlags[Flags.SI_RESET_OWNER] = value; }
		}

		[Browsable(true), DefaultValue(false)]
		public bool ShowResetOwnerOnChildren
		{
			get { return dialogFlags[Flags.SI_OWNER_RECURSE]; }
			set { dialogFlags[Flags.SI_OWNER_RECURSE] = value; }
		}

		[Browsable(true), DefaultValue(false)]
		public bool ShowSpecialPermissions
		{
			get { return !dialogFlags[Flags.SI_NO_ADDITIONAL_PERMISSION]; }
			set { dialogFlags[Flags.SI_NO_ADDITIONAL_PERMISSION] = !value; }
		}

		[Browsable(true), DefaultValue(false)]
		public bool ShowPropagateFromParent
		{
			get { return !dialogFlags[Flags.SI_NO_ACL_PROTECT]; }
			set { dialogFlags[Flags.SI_NO_ACL_PROTECT] = !value; }
		}

		[Browsable(true), DefaultValue(false)]
		public bool ShowNoPropagateInherit
		{
			get { return !dialogFlags[Flags.SI_NO_TREE_APPLY]; }
			set { dialogFlags[Flags.SI_NO_TREE_APPLY] = !value; }
		}

		[Browsable(true), DefaultValue(false)]
		public bool MayWritePermissions
		{
			get { return dialogFlags[Flags.SI_MAY_WRITE]; }
			set { dialogFlags[Flags.SI_MAY_WRITE] = value; }
		}

		[Browsable(true), DefaultValue(false)]
		public bool RequireElevationToEditPermissions
		{
			get { return dialogFlags[Flags.SI_PERMS_ELEVATION_REQUIRED]; }
			set { dialogFlags[Flags.SI_PERMS_ELEVATION_REQUIRED] = value; }
		}

		[Browsable(true), DefaultValue(false)]
		public bool RequireElevationToEditAudits
		{
			get { return dialogFlags[Flags.SI_AUDITS_ELEVATION_REQUIRED]; }
			set { dialogFlags[Flags.SI_AUDITS_ELEVATION_REQUIRED] = value; }
		}

		[Browsable(true), DefaultValue(false)]
		public bool RequireElevationToEditOwner
		{
			get { return dialogFlags[Flags.SI_OWNER_ELEVATION_REQUIRED]; }
			set { dialogFlags[Flags.SI_OWNER_ELEVATION_REQUIRED] = value; }
		}

		#region ISecurityInformation implementation

		/// <summary>
		/// Fills the editor's object description from the object's name and the packed flags.
		/// SI_PAGE_TITLE is added only for a non-empty title. A non-empty SecurityClassId adds
		/// SI_OBJECT_GUID. SI_CONTAINER is added only when the manager knows that class and marks
		/// it as a container, so an empty id or an unknown class leaves it unset.
		/// </summary>
		void NativeMethods.ISecurityInformation.GetObjectInformation(NativeMethods.SI_OBJECT_INFO objectInfo)
		{
			objectInfo.pszObjectName = secureObject.Name;
			objectInfo.dwFlags = dialogFlags.Data;

			if (!string.IsNullOrEmpty(pageTitle))
			{
				objectInfo.pszPageTitle = pageTitle;
				objectInfo.dwFlags |= Flags.SI_PAGE_TITLE;
			}

			Guid objectType = secureObject.SecurityClassId;
			if (objectType != Guid.Empty)
			{
				objectInfo.guidObjectType = objectType;
				objectInfo.dwFlags |= Flags.SI_OBJECT_GUID;

				SecurityClass securityClass = securityManager.GetSecurityClass(objectType);
				if (securityClass != null && securityClass.IsContainer)
				{
					objectInfo.dwFlags |= Flags.SI_CONTAINER;
				}
			}
		}

		/// <summary>
		/// Returns the descriptor in a new AllocHGlobal buffer that this method keeps no reference
		/// to, so freeing it falls to the caller. With isDefault set, the manager builds a
		/// descriptor for the object's class from the current Windows identity's user SID.
		/// Otherwise only the sections named by securityInformation are read from the object. A
		/// read failure shows an error box and returns S_FALSE with a zero pointer instead of
		/// throwing into native code.
		/// </summary>
		int NativeMethods.ISecurityInformation.GetSecurity(int securityInformation, out IntPtr pDescBytes, bool isDefault)
		{
			byte[] securityDescriptor;
			if (isDefault)
			{
				using (WindowsIdentity identity = WindowsIdentity.GetCurrent(TokenAccessLevels.Query))
				{
					RawSecurityDescriptor descriptor = securityManager.CreateDefaultSecurityDescriptor(secureObject.SecurityClassId, identity.User);
					securityDescriptor = new byte[descriptor.BinaryLength];
					descriptor.GetBinaryForm(securityDescriptor, 0);
				}
			}
			else
			{
				AccessControlSections sections = SecurityManager.GetAccessControlSections(securityInformation);

				try
				{
					securityDescriptor = secureObject.GetAccessControl(sections);
				}
				catch (Exception ex)
				{
					pDescBytes = IntPtr.Zero;

					ReportError(Resources.Error_UnableToGetSecurity, ex);
					return NativeMethods.S_FALSE;
				}
			}

			pDescBytes = Marshal.AllocHGlobal(securityDescriptor.Length);
			Marshal.Copy(securityDescriptor, 0, pDescBytes, securityDescriptor.Length);
			return 0;
		}

		/// <summary>
		/// Turns the editor's security-information bits into both the sections to write and the
		/// propagation mode, copies the descriptor out of native memory, and hands all three to the
		/// object; a failure is shown in a message box and returned as S_FALSE.
		/// </summary>
		int NativeMethods.ISecurityInformation.SetSecurity(int securityInformation, IntPtr pDescBytes)
		{
			AccessControlSections sections = SecurityManager.GetAccessControlSections(securityInformation);
			AccessControlPropagation propagation = SecurityManager.GetAccessControlPropagation(securityInformation);
			byte[] securityDescriptor = SecurityUtil.GetSecurityDescriptorBytes(pDescBytes);

			try
			{
				secureObject.SetAccessControl(securityDescriptor, sections, propagation);
			}
			catch (Exception ex)
			{
				ReportError(Resources.Error_UnableToSetSecurity, ex);
				return NativeMethods.S_FALSE;
			}

			return 0;
		}

		/// <summary>
		/// The rights table pointer, count and default index come straight from the compiled class
		/// for the requested type GUID, or for the object's own class when that GUID is absent or
		/// empty; nothing is copied.
		/// </summary>
		void NativeMethods.ISecurityInformation.GetAccessRights(IntPtr pObjectType, int flags, out IntPtr pAccesses, out int accessesCount, out int defaultAccessIndex)
		{
			CompiledSecurityClass securityClass = GetSecurityClass(pObjectType);
			pAccesses = securityClass.AccessRights;
			accessesCount = securityClass.AccessRightsCount;
			defaultAccessIndex = securityClass.DefaultAccessIndex;
		}

		/// <summary>
		/// IntPtr.Zero makes GetSecurityClass fall back to the secure object's class, so inherit
		/// types always describe the edited object.
		/// </summary>
		void NativeMethods.ISecurityInformation.GetInheritTypes(out IntPtr pInheritTypes, out int inheritTypesCount)
		{
			CompiledSecurityClass securityClass = GetSecurityClass(IntPtr.Zero);
			pInheritTypes = securityClass.InheritTypes;
			inheritTypesCount = securityClass.InheritTypesCount;
		}

		void NativeMethods.ISecurityInformation.MapGeneric(IntPtr pObjectType, IntPtr pAceFlags, ref int accessMask)
		{
			GenericMapping mapping = GetSecurityClass(pObjectType).GenericMapping;

			// If you call MapGeneric before IEffectivePermission::GetEffectivePermission is called, you will need to
			// remove the ADS_RIGHT_SYNCHRONIZE (0x00100000) flag from the access mask if the 'Allow' checkbox in the 
			// effective permissions page is checked. Otherwise this function will map GENERIC_ALL to a value that 
			// includes ADS_RIGHT_SYNCHRONIZE.
			accessMask = SecurityManager.MapGenericRights(ref mapping, accessMask) & (~NativeMethods.ADS_RIGHT_SYNCHRONIZE);
		}

		/// <summary>
		/// Keeps the latest page window handle and answers E_NOTIMPL to every message.
		/// </summary>
		int NativeMethods.ISecurityInformation.PropertySheetPageCallback(IntPtr hWnd, int uMsg, int pageIndex)
		{
			hwndPropSheet = hWnd;
			return NativeMethods.E_NOTIMPL;
		}

		#endregion

		#region ISecurityInformation2 implementation

		bool NativeMethods.ISecurityInformation2.IsDaclCanonical(IntPtr pAcl)
		{
			// is DACL canonical?
			if (pAcl == IntPtr.Zero)
				return true;

			// read the ACL size from the ACL header
			int aclSize = Marshal.ReadInt16(pAcl, 2);
			// AclSize covers the 8-byte header and every ACE, so this copy holds the complete list
			// that RawAcl parses; a null pointer was already treated as canonical.
			byte[] bin = new byte[aclSize];

			Marshal.Copy(pAcl, bin, 0, aclSize);

			return IsDaclCanonical(new RawAcl(bin, 0));
		}

		/// <summary>
		/// Resolves the editor's SIDs through the IPickerExtension service; without it the method
		/// returns E_NOTIMPL and a null data object. pSids holds count consecutive SID pointers,
		/// read one pointer width apart.
		/// </summary>
		int NativeMethods.ISecurityInformation2.LookupSids(int count, IntPtr pSids, out NativeMethods.IDataObject ppdo)
		{
			IPickerExtension extension = ServiceUtil.QueryService<IPickerExtension>(securityManager);
			if (extension == null)
			{
				ppdo = null;
				return NativeMethods.E_NOTIMPL;
			}

			SecurityIdentifier[] sids = new SecurityIdentifier[count];
			for (int i = 0; i < count; i++)
			{
				sids[i] = new SecurityIdentifier(Marshal.ReadIntPtr(pSids));
				pSids = NativeMethods.IntPtrAdd(pSids, IntPtr.Size);
			}

			string[] names = new string[count];
			string[] dns = new string[count];
			string[] types = new string[count];

			// The extension fills the three parallel arrays in place, index for index with sids.
			extension.LookupSids(sids, names, dns, types);

			// Translate user names to NT account names
			for (int i = 0; i < count; i++)
			{
				// Each non-empty name is parsed as a SID string and replaced by its NT account
				// name; a value that fails to parse or translate stays as the extension returned
				// it.
				if (!string.IsNullOrEmpty(names[i]))
				{
					try
					{
						NTAccount ntAccount = (NTAccount)new SecurityIdentifier(names[i]).Translate(typeof(NTAccount));
						names[i] = ntAccount.Value;
					}
					catch
					{
						// ignored
					}
				}
			}

			// All four arrays share one order, so entry i of each describes the i-th SID the
			// editor passed.
			ppdo = new EditSecurityDialogSelection(sids, names, dns, types);
			return 0;
		}

		#endregion

		#region ISecurityInformation3 implementation

		void NativeMethods.ISecurityInformation3.GetFullResourceName(out string resourceName)
		{
			resourceName = secureObject.FullName;
		}

		/// <summary>
		/// Opens the advanced editor on the requested page with an object picked by the same
		/// ViewOnly rule; a failing HRESULT becomes an exception.
		/// </summary>
		void NativeMethods.ISecurityInformation3.OpenElevatedEditor(IntPtr hWnd, int pageIndex)
		{
			Marshal.ThrowExceptionForHR(NativeMethods.EditSecurityAdvanced(hWnd, GetISecurityInformation(), pageIndex));
		}

		#endregion

		#region SecurityObjectTypeInfo implementation

		/// <summary>
		/// Tells the editor which ancestor each ACE of the given DACL or SACL came from, and how
		/// many levels up. Any other security-information value throws ArgumentException. The
		/// result is one unmanaged block: the INHERITED_FROM array first, then the ancestor names
		/// that its entries point into.
		/// </summary>
		void NativeMethods.ISecurityObjectTypeInfo.GetInheritSource(int securityInformation, IntPtr pAcl, out IntPtr pInheritArray)
		{
			switch (securityInformation)
			{
				case NativeMethods.DACL_SECURITY_INFORMATION:
				case NativeMethods.SACL_SECURITY_INFORMATION:
				{
					int count = Marshal.ReadInt16(pAcl, 2);
					byte[] bin = new byte[count];

					Marshal.Copy(pAcl, bin, 0, count);

					RawAcl realAcl = new RawAcl(bin, 0);

					List<ISecureObject> securableObjects = new List<ISecureObject>();
					List<RawSecurityDescriptor> securityDescriptors = new List<RawSecurityDescriptor>();

					ISecureObject securableObject = SecureObject;
					GenericMapping genericMapping = default(GenericMapping);

					AccessControlSections sections = SecurityManager.GetAccessControlSections(securityInformation) |
						AccessControlSections.Owner | AccessControlSections.Group;

					// Collects the object and its ancestors, nearest first, and stops after the
					// first one whose requested ACL is protected, since nothing above it is
					// inherited; with no protected level the walk reaches the root. Index k in
					// both lists is k levels above the edited object.
					for (; securableObject != null; securableObject = securableObject.Parent)
					{
						RawSecurityDescriptor descriptor = new RawSecurityDescriptor(securableObject.GetAccessControl(sections), 0);

						securableObjects.Add(securableObject);
						securityDescriptors.Add(descriptor);

						if ((securityInformation == NativeMethods.DACL_SECURITY_INFORMATION && (descriptor.ControlFlags & ControlFlags.DiscretionaryAclProtected) != 0) ||
							(securityInformation == NativeMethods.SACL_SECURITY_INFORMATION && (descriptor.ControlFlags & ControlFlags.SystemAclProtected) != 0))
						{
							break;
						}
					}

					// Rewrites ancestor descriptor i by passing it down through each lower level
					// j-1 into CreateSecurityDescriptor, using that level's class and descriptor.
					// Entries below i were rewritten in earlier passes and are the versions used.
					// With three levels, entry 1 passes through level 0 only, and entry 2 through
					// level 1's rewritten descriptor and then level 0's.
					for (int i = 1; i < securityDescriptors.Count; i++)
					{
						RawSecurityDescriptor descriptor = securityDescriptors[i];

						for (int j = i; j > 0; j--)
						{
							securableObject = securableObjects[j - 1];
							descriptor = SecurityManager.CreateSecurityDescriptor(securableObject.SecurityClassId, descriptor, securityDescriptors[j - 1], 0);
						}

						securityDescriptors[i] = descriptor;
					}

					List<NativeMethods.INHERITED_FROM> inheritedFrom = new List<NativeMethods.INHERITED_FROM>(realAcl.Count);

					// The names are packed after the fixed-size array, so their total size must be
					// known before the single allocation.
					int sizeOfINHERITED_FROM_Struct = realAcl.Count * Marshal.SizeOf(typeof(NativeMethods.INHERITED_FROM));
					int sizeOfUTFStrings = 0;
					foreach (GenericAce ace in realAcl)
					{
						NativeMethods.INHERITED_FROM item = new NativeMethods.INHERITED_FROM();

						// Only inherited ACEs are searched; explicit or unmatched ones keep a zero
						// gap and a null name. The search runs from the farthest collected
						// ancestor down to index 1, and the first ancestor whose rewritten ACL
						// covers the ACE wins.
						if (ace.IsInherited)
						{
							for (int index = securityDescriptors.Count - 1; index > 0; index--)
							{
								RawAcl securityDescriptorAcl;

								if (securityInformation == NativeMethods.DACL_SECURITY_INFORMATION)
								{
									securityDescriptorAcl = securityDescriptors[index].DiscretionaryAcl;
								}
								else
								{
									securityDescriptorAcl = securityDescriptors[index].SystemAcl;
								}

								if (securityDescriptorAcl != null && ContainsAce(ace, securityDescriptorAcl, genericMapping))
								{
									item.GenerationGap = index;
									item.AncestorName = securableObjects[index].FullName;
									// A match whose ancestor has no FullName keeps its gap but
									// adds no string bytes, and the write loop stores a null
									// pointer for it.
									if (item.AncestorName == null)
										break;
									// Each name needs its UTF-16 characters plus a terminator; for
									// example, "Root" takes (4 + 1) * 2 = 10 bytes.
									sizeOfUTFStrings += (item.AncestorName.Length + 1) * sizeof(char);
									break;
								}
							}
						}

						inheritedFrom.Add(item);
					}

					// now as we know how much space we need alloc that
					pInheritArray = Marshal.AllocHGlobal(sizeOfINHERITED_FROM_Struct + sizeOfUTFStrings);
					// Two cursors walk the block: one over the entries at its start, one over the
					// string area beginning sizeOfINHERITED_FROM_Struct bytes in.
					IntPtr pUnmanagedINHERITED_FROM_StructArray = pInheritArray;
					IntPtr pUnmanagedFreeStringsArea = NativeMethods.IntPtrAdd(pUnmanagedINHERITED_FROM_StructArray, sizeOfINHERITED_FROM_Struct);
					foreach (NativeMethods.INHERITED_FROM structinheritedFrom in inheritedFrom)
					{
						// Each entry is written as two pointer-width slots: the 32-bit
						// GenerationGap in the first and the name pointer in the second.
						Marshal.WriteInt32(pUnmanagedINHERITED_FROM_StructArray, structinheritedFrom.GenerationGap);
						pUnmanagedINHERITED_FROM_StructArray = NativeMethods.IntPtrAdd(pUnmanagedINHERITED_FROM_StructArray, IntPtr.Size);
						if (structinheritedFrom.AncestorName != null)
						{
							// The pointer targets the string's place inside the same block, so
							// freeing pInheritArray once also releases every name.
							Marshal.WriteIntPtr(pUnmanagedINHERITED_FROM_StructArray, pUnmanagedFreeStringsArea);
							char[] charWorkArray = structinheritedFrom.AncestorName.ToCharArray();
							Marshal.Copy(charWorkArray, 0, pUnmanagedFreeStringsArea, charWorkArray.Length);
							pUnmanagedFreeStringsArea = NativeMethods.IntPtrAdd(pUnmanagedFreeStringsArea, charWorkArray.Length * sizeof(char));
							// make a "null" ending to the string, outa band of .net
							Marshal.WriteInt16(pUnmanagedFreeStringsArea, 0);
							pUnmanagedFreeStringsArea = NativeMethods.IntPtrAdd(pUnmanagedFreeStringsArea, sizeof(char));
						}
						else
						{
							Marshal.WriteIntPtr(pUnmanagedINHERITED_FROM_StructArray, IntPtr.Zero);
						}
						pUnmanagedINHERITED_FROM_StructArray = NativeMethods.IntPtrAdd(pUnmanagedINHERITED_FROM_StructArray, IntPtr.Size);
					}
				}
				break;

				default:
					throw new ArgumentException("Invalid security information", "securityInformation");
			}
		}

		#endregion

		#region IEffectivePermission implementation

		/// <summary>
		/// Works out which listed rights the given user would get, using the DACL, owner and group
		/// read from the object. Object types come from the compiled class. The granted rights are
		/// returned as one mask in a new pointer-sized buffer whose length is reported as 1.
		/// </summary>
		void NativeMethods.IEffectivePermission.GetEffectivePermission(IntPtr pObjectType, IntPtr pUserSid,
			string serverName, IntPtr pSD, out IntPtr pObjectTypeList, out int objectTypeListLength,
			out IntPtr pGrantedAccessList, out int grantedAccessListLength)
		{
			byte[] bin = secureObject.GetAccessControl(AccessControlSections.Access |
				AccessControlSections.Owner | AccessControlSections.Group);

			RawSecurityDescriptor securityDescriptor = new RawSecurityDescriptor(bin, 0);

			CompiledSecurityClass securityClass = GetSecurityClass(pObjectType);
			pObjectTypeList = securityClass.ObjectTypes;
			objectTypeListLength = securityClass.ObjectTypesCount;

			pGrantedAccessList = Marshal.AllocHGlobal(IntPtr.Size);
			grantedAccessListLength = 1;

			// Each right is checked separately under one security context for the user's SID; the
			// context is disposed after the loop.
			using (SecurityContext securityContext = GetSecurityContext(new SecurityIdentifier(pUserSid)))
			{
				IntPtr pAccessListCurrent = securityClass.AccessRights;
				IntPtr pGrantedAccessListCurrent = pGrantedAccessList;
				int grantedAccess = 0;
				// Get Individual access permissions from the Access rights list.
				for (int i = 0; i < securityClass.AccessRightsCount; i++)
				{
					// Read the access rights from the read only list
					int accessRights = Marshal.ReadInt32(pAccessListCurrent, IntPtr.Size);
					// Call AccessCheck to determine whether the Individual access mask would be 
					// granted for the ACL
					if (securityManager.AccessCheck(securityContext, securityDescriptor, secureObject.SecurityClassId, accessRights))
					{
						// The ACL grants the Individual access right to the requesting user. 
						grantedAccess |= accessRights;
					}
					// Steps one SI_ACCESS record; the mask was read at offset IntPtr.Size, just
					// past the record's leading GUID pointer. If entries with masks 0x1 and 0x6
					// are listed and only the first passes AccessCheck, the mask written is 0x1.
					pAccessListCurrent = NativeMethods.IntPtrAdd(pAccessListCurrent, Marshal.SizeOf(typeof(NativeMethods.SI_ACCESS)));
				} // end for

				// Write the access mask to the granted accesslist buffer
				Marshal.WriteInt32(pGrantedAccessListCurrent, grantedAccess);
			}
		}

		#endregion

		#region DsObjectPicker implementation

		/// <summary>
		/// Passes the editor's picker settings to the built-in picker and records whether several
		/// accounts may be chosen; InvokeDialog uses this to trim results.
		/// </summary>
		void NativeMethods.IDsObjectPicker.Initialize(NativeMethods.DSOP_INIT_INFO initInfo)
		{
            selectEntryDialog.InitializePicker(initInfo);
            multiselect = (initInfo.flOptions & NativeMethods.DSOP_FLAG_MULTISELECT) > 0;
		}

		/// <summary>
		/// Chooses a picker in this order: an IPickerExtensionProvider service, which may pick an
		/// extension or cancel (returning S_FALSE); then a direct IPickerExtension service; then
		/// the built-in picker. It returns S_OK only when a selection object was produced.
		/// </summary>
		int NativeMethods.IDsObjectPicker.InvokeDialog(IntPtr hWnd, out NativeMethods.IDataObject ppdo)
		{
			IPickerExtension extension = null;

			IPickerExtensionProvider extensionProvider = ServiceUtil.QueryService<IPickerExtensionProvider>(securityManager);
			if (extensionProvider != null)
			{
				if (!extensionProvider.Select(out extension))
				{
					ppdo = null;
					return NativeMethods.S_FALSE;
				}
			}
			else
			{
				extension = ServiceUtil.QueryService<IPickerExtension>(securityManager);
			}

			if (extension != null)
			{
				SecurityIdentifier[] sids = extension.PickAccounts(hWnd);
				// With multiselect off, only the first picked account is kept.
				if (!multiselect && sids != null && sids.Length > 1)
					sids = new SecurityIdentifier[] { sids[0] };
				if (sids != null && sids.Length > 0)
				{
					string[] names = new string[sids.Length];
					string[] dns = new string[sids.Length];
					string[] types = new string[sids.Length];

					extension.LookupSids(sids, names, dns, types);

					// Extensions supply no directory paths or scopes, so these arrays go out with
					// null paths and zero scope ids.
					string[] paths = new string[sids.Length];
					int[] scopeIds = new int[sids.Length];

					ppdo = new SelectDirectoryEntryDialogSelection(names, paths, dns, types, sids, scopeIds);
				}
				else
				{
					ppdo = null;
				}
			}
			else
			{
				ppdo = selectEntryDialog.InvokePicker(hWnd);
			}

			return ppdo != null ? NativeMethods.S_OK : NativeMethods.S_FALSE;
		}
		#endregion

		#region Public methods

		/// <summary>
		/// Creates a security property page for embedding in another sheet. It throws
		/// InvalidOperationException before initialization, and the last Win32 error when no page
		/// is created. hwndOwner is not set on this path.
		/// </summary>
		public PropertySheetPage CreateSecurityPage()
		{
			ThrowIfNotInitialized();

			IntPtr hwnd = NativeMethods.CreateSecurityPage(GetISecurityInformation());
			if (hwnd == IntPtr.Zero)
			{
				throw Error.LastWin32Error();
			}

			return new EditSecurityPage(hwnd);
		}

		#endregion

		#region CommonDialog overrides

		/// <summary>
		/// Does nothing, so properties and flags keep their values across ShowDialog calls.
		/// </summary>
		public override void Reset()
		{
		}

		/// <summary>
		/// Runs the modal editor and remembers the owner for error boxes; a failing EditSecurity
		/// becomes the last Win32 error, and success returns true.
		/// </summary>
		protected override bool RunDialog(IntPtr hwndOwner)
		{
			ThrowIfNotInitialized();

			this.hwndOwner = hwndOwner;
			if (!NativeMethods.EditSecurity(hwndOwner, GetISecurityInformation()))
			{
				throw Error.LastWin32Error();
			}

			return true;
		}

		/// <summary>
		/// Both cached resources are nulled after disposal, so a repeated Dispose skips them.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (compiledSchema != null)
				{
					compiledSchema.Dispose();
					compiledSchema = null;
				}

                if (selectEntryDialog != null)
                {
                    selectEntryDialog.Dispose();
                    selectEntryDialog = null;
                }
			}

			base.Dispose(disposing);
		}

		#endregion

		#region Protected members

		/// <summary>
		/// Shows the message and the exception text in an error box owned by hwndOwner; override
		/// this to report errors differently.
		/// </summary>
		protected virtual void ReportError(string message, Exception ex)
		{
			MessageBox.Show(new Win32Window(hwndOwner),
				message + Environment.NewLine + ex.Message,
				Resources.Caption_SecurityEditorError, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		/// <summary>
		/// A null SID falls back to the manager's parameterless context.
		/// </summary>
		protected virtual SecurityContext GetSecurityContext(SecurityIdentifier userSid)
		{
			if (userSid != null)
			{
				return securityManager.CreateSecurityContext(userSid);
			}

			return securityManager.CreateSecurityContext();
		}

        /// <summary>
        /// Scores each ACE with bit 0 for access-allowed and bit 1 for inherited, so explicit deny
        /// is 0, explicit allow 1, inherited deny 2 and inherited allow 3. The ACL fails only when
        /// an explicit ACE scores below the previous ACE. Explicit allow followed by explicit deny
        /// (1 then 0) fails, and so does inherited allow followed by explicit allow (3 then 1). A
        /// drop onto an inherited ACE, such as 3 then 2, passes. An empty ACL is canonical.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId="0")]
		protected virtual bool IsDaclCanonical(GenericAcl acl)
		{
			int score = 0;
			foreach (var ace in acl)
			{
				// calculate the score for a certain ACE
				int newScore = 0;
				QualifiedAce qualifiedAce = ace as QualifiedAce;
				if (qualifiedAce != null && qualifiedAce.AceQualifier == AceQualifier.AccessAllowed)
				{
					// ACE is Access-Allow bit vector 1
					newScore |= 0x1;
				}

				if (ace.IsInherited)
				{
					newScore |= 0x2;
				}

				// Sanity checks, if bit vector 2 (lower order bit) not denoting the same. It's not canonical!
				if (newScore < score && !ace.IsInherited)
				{
					return false;
				}
				score = newScore;
			}
			return true; // it complies with the canonical criteria, if we ever get here!
		}

		#endregion

		/// <summary>
		/// Both SecurityManager and SecureObject must be set before any editor or page is created.
		/// </summary>
		private void ThrowIfNotInitialized()
		{
			if (securityManager == null || secureObject == null)
			{
				throw new InvalidOperationException(
					"SecurityManager and ISecurable object references must be specified before invoke security dialog");
			}
		}

		/// <summary>
		/// A null pointer or an empty GUID means the secure object's own class. The schema is
		/// compiled on the first call and reused while the SecurityManager stays the same.
		/// </summary>
		private CompiledSecurityClass GetSecurityClass(IntPtr pObjectType)
		{
			Guid securityClassId = Guid.Empty;

			// This will be NULL if the object has no object specific ACEs
			if (pObjectType != IntPtr.Zero)
			{
				securityClassId = (Guid)Marshal.PtrToStructure(pObjectType, typeof(Guid));
			}

			// If we can't get security class take it from secureObject
			if (securityClassId == Guid.Empty)
			{
				securityClassId = secureObject.SecurityClassId;
			}

			// Create security schema compiler
			if (compiledSchema == null)
			{
				compiledSchema = new CompiledSecuritySchema(securityManager);
			}

			return compiledSchema.GetSecurityClass(securityClassId);
		}

		/// <summary>
		/// In view-only mode the editor receives this dialog itself. Otherwise it receives a
		/// wrapper that forwards to the same explicit members but does not implement
		/// ISecurityInformation3, so GetFullResourceName and OpenElevatedEditor are reachable only
		/// through the dialog itself.
		/// </summary>
		private NativeMethods.ISecurityInformation GetISecurityInformation()
		{
			if (ViewOnly)
			{
				return this;
			}
			else
			{
				return new EditSecurityDialogWrapper(this);
			}
		}

		/// <summary>
		/// Bit values of the native SI_ object-information flags, used both as BitVector32 masks
		/// and in SI_OBJECT_INFO.dwFlags.
		/// </summary>
		private static class Flags
		{
			public const int SI_EDIT_OWNER = 0x00000001;
			public const int SI_EDIT_AUDITS = 0x00000002;
			public const int SI_CONTAINER = 0x00000004;
			public const int SI_READONLY = 0x00000008;
			public const int SI_ADVANCED = 0x00000010;
			public const int SI_RESET = 0x00000020;
			public const int SI_OWNER_READONLY = 0x00000040;
			public const int SI_EDIT_PROPERTIES = 0x00000080;
			public const int SI_OWNER_RECURSE = 0x00000100;
			public const int SI_NO_ACL_PROTECT = 0x00000200;
			public const int SI_NO_TREE_APPLY = 0x00000400;
			public const int SI_PAGE_TITLE = 0x00000800;
			public const int SI_RESET_DACL_TREE = 0x00004000;
			public const int SI_RESET_SACL_TREE = 0x00008000;
			public const int SI_OBJECT_GUID = 0x00010000;
			public const int SI_EDIT_EFFECTIVE = 0x00020000;
			public const int SI_RESET_DACL = 0x00040000;
			public const int SI_RESET_SACL = 0x00080000;
			public const int SI_RESET_OWNER = 0x00100000;
			public const int SI_NO_ADDITIONAL_PERMISSION = 0x00200000;
			public const int SI_VIEW_ONLY = 0x00400000;
			public const int SI_PERMS_ELEVATION_REQUIRED = 0x01000000;
			public const int SI_AUDITS_ELEVATION_REQUIRED = 0x02000000;
			public const int SI_OWNER_ELEVATION_REQUIRED = 0x04000000;
			public const int SI_MAY_WRITE = 0x10000000;
		}

		/// <summary>
		/// Minimal IWin32Window over a raw handle, so MessageBox can take hwndOwner as its owner.
		/// </summary>
		private sealed class Win32Window : IWin32Window
		{
			private readonly IntPtr hwnd;

			public Win32Window(IntPtr hwnd)
			{
				this.hwnd = hwnd;
			}

			public IntPtr Handle
			{
				get { return hwnd; }
			}
		}

		/// <summary>
		/// Used to supply methods of ISecurityInformation which are not declared as public members
		/// </summary>
		private sealed class EditSecurityDialogWrapper
			: NativeMethods.ISecurityInformation, NativeMethods.ISecurityInformation2,
			  NativeMethods.ISecurityObjectTypeInfo, NativeMethods.IEffectivePermission,
			  NativeMethods.IDsObjectPicker
		{
			/// <summary>
			/// Target of every forwarded call; the wrapper keeps no state of its own.
			/// </summary>
			private EditSecurityDialog securityDialog;

			public EditSecurityDialogWrapper(EditSecurityDialog securityDialog)
			{
				this.securityDialog = securityDialog;
			}

			public void GetObjectInformation(NativeMethods.SI_OBJECT_INFO pObjectInfo)
			{
				((NativeMethods.ISecurityInformation)securityDialog).GetObjectInformation(pObjectInfo);
			}

			public int GetSecurity(int requestedInformation, out IntPtr ppSecurityDescriptor, bool fDefault)
			{
				return ((NativeMethods.ISecurityInformation)securityDialog).GetSecurity(requestedInformation, out ppSecurityDescriptor, fDefault);
			}

			public int SetSecurity(int securityInformation, IntPtr pSecurityDescriptor)
			{
				return ((NativeMethods.ISecurityInformation)securityDialog).SetSecurity(securityInformation, pSecurityDescriptor);
			}

			public void GetAccessRights(IntPtr pguidObjectType, int dwFlags, out IntPtr ppAccess, out int pcAccesses, out int piDefaultAccess)
			{
				((NativeMethods.ISecurityInformation)securityDialog).GetAccessRights(pguidObjectType, dwFlags, out ppAccess, out pcAccesses, out piDefaultAccess);
			}

			public void MapGeneric(IntPtr pguidObjectType, IntPtr pAceFlags, ref int pMask)
			{
				((NativeMethods.ISecurityInformation)securityDialog).MapGeneric(pguidObjectType, pAceFlags, ref pMask);
			}

			public void GetInheritTypes(out IntPtr ppInheritTypes, out int pcInheritTypes)
			{
				((NativeMethods.ISecurityInformation)securityDialog).GetInheritTypes(out ppInheritTypes, out pcInheritTypes);
			}

			public int PropertySheetPageCallback(IntPtr hWnd, int uMsg, int pageIndex)
			{
				return ((NativeMethods.ISecurityInformation)securityDialog).PropertySheetPageCallback(hWnd, uMsg, pageIndex);
			}

			public bool IsDaclCanonical(IntPtr pAcl)
			{
				return ((NativeMethods.ISecurityInformation2)securityDialog).IsDaclCanonical(pAcl);
			}

			public int LookupSids(int cSids, IntPtr rgpSids, out NativeMethods.IDataObject ppdo)
			{
				return ((NativeMethods.ISecurityInformation2)securityDialog).LookupSids(cSids, rgpSids, out ppdo);
			}

			public void GetInheritSource(int si, IntPtr pAcl, out IntPtr ppInheritArray)
			{
				((NativeMethods.ISecurityObjectTypeInfo)securityDialog).GetInheritSource(si, pAcl, out ppInheritArray);
			}

			public void GetEffectivePermission(IntPtr pObjectType, IntPtr pUserSid, string pszServerName, IntPtr pSD,
				out IntPtr ppObjectTypeList, out int pcObjectTypeListLength, out IntPtr ppGrantedAccessList,
				out int pcGrantedAccessListLength)
			{
				((NativeMethods.IEffectivePermission)securityDialog).GetEffectivePermission(pObjectType,
					pUserSid,
					pszServerName,
					pSD,
					out ppObjectTypeList,
					out pcObjectTypeListLength,
					out ppGrantedAccessList,
					out pcGrantedAccessListLength);
			}

			public void Initialize(NativeMethods.DSOP_INIT_INFO pInitInfo)
			{
				((NativeMethods.IDsObjectPicker)securityDialog).Initialize(pInitInfo);
			}

			public int InvokeDialog(IntPtr hWnd, out NativeMethods.IDataObject ppdoSelections)
			{
				return ((NativeMethods.IDsObjectPicker)securityDialog).InvokeDialog(hWnd, out ppdoSelections);
			}
		}

		/// <summary>
		/// Tells whether acl covers all of ace's rights in three roles: rights on the object itself
		/// (remainingInheritOnlyAccessBits, set when ace is not inherit-only), container-inherited
		/// rights and object-inherited rights. Each entry that CompareAces matches clears its bits
		/// in the roles its own flags enable, and SYNCHRONIZE is ignored on both sides. For
		/// example, mask 0x3 with ContainerInherit gives 0x3, 0x3 and 0. A match with 0x1 and
		/// ContainerInherit leaves 0x2 in two roles, so a second match carrying 0x2 is needed to
		/// return true.
		/// </summary>
		private static bool ContainsAce(GenericAce ace, RawAcl acl, GenericMapping genericMapping)
		{
			if (ace.AceType > AceType.MaxDefinedAceType || ace.AceType == AceType.AccessAllowedCompound)
			{
				return false;
			}

			KnownAce knownAce = (KnownAce)ace;

			int accessMask = knownAce.AccessMask;
			accessMask &= ~NativeMethods.ADS_RIGHT_SYNCHRONIZE;

			int remainingInheritOnlyAccessBits = ((ace.AceFlags & AceFlags.InheritOnly) == 0) ? accessMask : 0;
			int remainingContainerInheritAccessBits = ((ace.AceFlags & AceFlags.ContainerInherit) != 0) ? accessMask : 0;
			int remainingObjectInheritAccessBits = ((ace.AceFlags & AceFlags.ObjectInherit) != 0) ? accessMask : 0;

			foreach (GenericAce currentAce in acl)
			{
				if (currentAce.AceType <= AceType.MaxDefinedAceType &&
					currentAce.AceType != AceType.AccessAllowedCompound &&
					CompareAces(ace, currentAce))
				{
					KnownAce currentKnownAce = (KnownAce)currentAce;
					int currentAccessMask = currentKnownAce.AccessMask;
					currentAccessMask &= ~NativeMethods.ADS_RIGHT_SYNCHRONIZE;

					if ((currentAce.AceFlags & AceFlags.InheritOnly) == 0)
					{
						remainingInheritOnlyAccessBits &= ~currentAccessMask;
					}

					if ((currentAce.AceFlags & AceFlags.ContainerInherit) != 0)
					{
						remainingContainerInheritAccessBits &= ~currentAccessMask;
					}

					if ((currentAce.AceFlags & AceFlags.ObjectInherit) != 0)
					{
						remainingObjectInheritAccessBits &= ~currentAccessMask;
					}
				}
			}

			return (remainingInheritOnlyAccessBits | remainingContainerInheritAccessBits | remainingObjectInheritAccessBits) == 0;
		}

		/// <summary>
		/// Two ACEs match when their types are equal and their SIDs are equal. For object types,
		/// each type GUID present on ace1 must also be present and equal on ace2, while a GUID
		/// absent on ace1 places no condition. Any other type never matches.
		/// </summary>
		private static bool CompareAces(GenericAce ace1, GenericAce ace2)
		{
			if (ace1.AceType != ace2.AceType)
			{
				return false;
			}

			switch (ace1.AceType)
			{
				case AceType.AccessAllowed:
				case AceType.AccessDenied:
				case AceType.SystemAudit:
				case AceType.SystemAlarm:
				case AceType.AccessAllowedCallback:
				case AceType.AccessDeniedCallback:
				case AceType.SystemAuditCallback:
				case AceType.SystemAlarmCallback:
				{
					KnownAce knownAce1 = (KnownAce)ace1;
					KnownAce knownAce2 = (KnownAce)ace2;

					if (!knownAce1.SecurityIdentifier.Equals(knownAce2.SecurityIdentifier))
					{
						return false;
					}
				}
				break;

				case AceType.AccessAllowedObject:
				case AceType.AccessDeniedObject:
				case AceType.SystemAuditObject:
				case AceType.SystemAlarmObject:
				case AceType.AccessAllowedCallbackObject:
				case AceType.AccessDeniedCallbackObject:
				case AceType.SystemAuditCallbackObject:
				case AceType.SystemAlarmCallbackObject:
				{
					ObjectAce objectAce1 = (ObjectAce)ace1;
					ObjectAce objectAce2 = (ObjectAce)ace2;

					if ((objectAce1.ObjectAceFlags & ObjectAceFlags.ObjectAceTypePresent) != 0)
					{
						if ((objectAce2.ObjectAceFlags & ObjectAceFlags.ObjectAceTypePresent) == 0 ||
							objectAce1.ObjectAceType != objectAce2.ObjectAceType)
						{
							return false;
						}
					}

					if ((objectAce1.ObjectAceFlags & ObjectAceFlags.InheritedObjectAceTypePresent) != 0)
					{
						if ((objectAce2.ObjectAceFlags & ObjectAceFlags.InheritedObjectAceTypePresent) == 0 ||
							objectAce1.InheritedObjectAceType != objectAce2.InheritedObjectAceType)
						{
							return false;
						}
					}

					if (!objectAce1.SecurityIdentifier.Equals(objectAce2.SecurityIdentifier))
					{
						return false;
					}
				}
				break;

				default:
					return false;
			}

			return true;
		}
	}
}
