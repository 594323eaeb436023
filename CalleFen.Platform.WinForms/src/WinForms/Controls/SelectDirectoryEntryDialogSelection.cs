using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.DirectoryServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Security.Permissions;
using System.Security.Principal;
using System.Windows.Forms;
using CalleFen.Platform.Interop;
using SysEnv = System.Environment;

namespace CalleFen.Platform.WinForms.Controls
{
	/// <summary>
	/// Data object handed to the Windows object picker, holding a directory selection in the
	/// DS_SELECTION_LIST format; it owns every native string and SID it allocates.
	/// </summary>
	internal sealed class SelectDirectoryEntryDialogSelection : DataObject
	{
		#region Constructors
		public SelectDirectoryEntryDialogSelection(string[] objectNames,
																							 string[] objectADsPaths,
																							 string[] objectClasses,
																							 string[] objectUPNs,
																							 SecurityIdentifier[] objectSids,
																							 int[] scopeTypes)
		{
			//
			// First instantiate arrays for the variants and strings
			//
			this.objectSids = AllocateSids(objectSids);
			this.objectNames = AllocateStrings(objectNames);
			this.objectClasses = AllocateStrings(objectClasses);
			this.objectUPNs = AllocateStrings(objectUPNs);
			this.objectADsPathes = AllocateStrings(objectADsPaths);
			this.scopeTypes = scopeTypes;
		}
		#endregion

		#region Methods

		#region Public And IDataObject Methods
		public override void GetData(ref FORMATETC format, out NativeMethods.STGMEDIUM medium)
		{
			// Only the DS selection list format delivered in global memory is served; any other
			// request throws.
			if (format.cfFormat != (short)NativeMethods.CFSTR_DSOP_DS_SELECTION_LIST.Id ||
					format.tymed != TYMED.TYMED_HGLOBAL)
			{
				throw new ArgumentException("Invalid format specified", "format");
			}

			medium = new NativeMethods.STGMEDIUM();
			medium.tymed = (int)TYMED.TYMED_HGLOBAL;
			medium.pData = CreateSelectionList();
			// The global block is returned together with this object as its release owner, so the
			// native side controls how long it lives.
			medium.pUnkForRelease = Marshal.GetIUnknownForObject(this);
		}
		#endregion

		#region Protected And Private Methods
		protected override void Dispose(bool disposing)
		{
			FreePtrs(objectSids);
			FreePtrs(objectNames);
			FreePtrs(objectClasses);
			FreePtrs(objectUPNs);
			FreePtrs(objectADsPathes);

			base.Dispose(disposing);
		}

		private IntPtr CreateSelectionList()
		{
			int offset = 0;
			// The header holds two 4-byte counts and each entry takes six pointer-sized slots; for
			// example, two selections on 64-bit need 8 + 6 * 8 * 2 = 104 bytes.
			IntPtr result = Marshal.AllocHGlobal(8 + 6 * IntPtr.Size * objectNames.Length);

			//
			// write the number of selections
			//
			Marshal.WriteInt32(result, offset, objectNames.Length);
			offset += 4;

			//
			// Write FetchedAttributes (which is always a single value of 1
			// for us).
			//
			Marshal.WriteInt32(result, offset, 1);
			offset += 4;

			//
			// write each selection (always 6 words at a time)
			//
			for (int i = 0; i < objectNames.Length; i++)
			{
				//
				// write pwzName - first field of DS_SELECTION structure
				//
				Marshal.WriteIntPtr(result, offset, objectNames[i]);
				offset += IntPtr.Size;

				//
				// write pwzADsPath - second field of DS_SELECTION structure
				//
				Marshal.WriteIntPtr(result, offset, objectADsPathes[i]);
				offset += IntPtr.Size;

				//
				// write pwzClass - third field of DS_SELECTION structure
				//
				Marshal.WriteIntPtr(result, offset, objectClasses[i]);
				offset += IntPtr.Size;

				//
				// write pwzUPN - fourth field of DS_SELECTION structure
				//
				Marshal.WriteIntPtr(result, offset, objectUPNs[i]);
				offset += IntPtr.Size;

				//
				// write pvarFetchedAttributes - first element in the 
				// DS_SELECTION.pvarFetchedAttributes array for example,
				// dsPropertyPage.dll seems to crash if we leave this field
				// null.
				//		
				Marshal.WriteIntPtr(result, offset, objectSids[i]);
				offset += IntPtr.Size;

				// The scope type is a 4-byte value but uses a whole pointer-sized slot, keeping
				// every entry at six slots.
				Marshal.WriteInt32(result, offset, scopeTypes[i]);
				offset += IntPtr.Size;
			}

			return result;
		}

		private static IntPtr[] AllocateSids(SecurityIdentifier[] sids)
		{
			IntPtr[] sidPtrs = new IntPtr[sids.Length];

			for (int i = 0; i < sids.Length; i++)
			{
				// A null SID leaves a zero pointer, which FreePtrs skips.
				if (sids[i] != null)
				{
					byte[] temp = new byte[sids[i].BinaryLength];
					sids[i].GetBinaryForm(temp, 0);

					// Each SID is passed as a VARIANT wrapping its binary form, allocated with
					// CoTaskMem so FreePtrs can release it the same way as the strings.
					sidPtrs[i] = Marshal.AllocCoTaskMem(NativeMethods.VARIANT_SIZE);
					Marshal.GetNativeVariantForObject(temp, sidPtrs[i]);
				}
			}

			return sidPtrs;
		}

		private static IntPtr[] AllocateStrings(string[] strings)
		{
			IntPtr[] ptrs = new IntPtr[strings.Length];

			for (int i = 0; i < strings.Length; i++)
			{
				if (strings[i] != null)
				{
					ptrs[i] = Marshal.StringToCoTaskMemUni(strings[i]);
				}
			}

			return ptrs;
		}

		private static void FreePtrs(IntPtr[] ptrs)
		{
			for (int i = 0; i < ptrs.Length; i++)
			{
				if (ptrs[i] != IntPtr.Zero)
				{
					Marshal.FreeCoTaskMem(ptrs[i]);
					// Zeroing each freed slot makes a repeated Dispose harmless.
					ptrs[i] = IntPtr.Zero;
				}
			}
		}
		#endregion
		#endregion
		#region Fields
		private IntPtr[] objectSids;              // SIDs (if any) of objects in the selection
		private IntPtr[] objectNames;             // names of objects in the selection
		private IntPtr[] objectClasses;           // LDAP classes of objects in the selection
		private IntPtr[] objectUPNs;              // UPNs of objects in the selection
		private IntPtr[] objectADsPathes;         // ADsPaths of objects in the selection
		private int[] scopeTypes;               // The DS_SELECTION_SCOPETYPE flag for objects in the selection
		#endregion
	}
}
