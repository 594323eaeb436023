/*
 * Copies a set of security principals into unmanaged memory and serves them through GetData in the
 * SID info list format. The constructor copies each SID's binary form and each name, class and UPN
 * string into COM task memory, kept in four parallel pointer arrays. GetData builds a new HGLOBAL
 * block whose entries point into those arrays, so the arrays must outlive any use of that block.
 * Dispose frees every nonzero pointer and zeroes its slot.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Security.Principal;
using CalleFen.Platform.Interop;

namespace CalleFen.Platform.WinForms.Controls
{
	/// <summary>
	/// Data object that passes the selected security principals to the security editor.
	/// </summary>
	internal sealed class EditSecurityDialogSelection : DataObject
	{
		#region Private Fields

		/// <summary>
		/// Parallel arrays: index i in each of the four describes the same principal, and a null
		/// input entry leaves IntPtr.Zero in that slot.
		/// </summary>
		private IntPtr[] objectSids;
		private IntPtr[] objectNames;
		private IntPtr[] objectClasses;
		private IntPtr[] objectUPNs;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the EditSecurityDialogSelection class.
		/// </summary>
		public EditSecurityDialogSelection(SecurityIdentifier[] objectSids, string[] objectNames, string[] objectClasses, string[] objectUPNs)
		{
			// CreateSidInfos reads index i from all four arrays, so their lengths must match; a
			// mismatch throws before anything is allocated.
			if (objectSids.Length != objectNames.Length || objectSids.Length != objectClasses.Length || objectSids.Length != objectUPNs.Length)
			{
				throw new ArgumentException();
			}

			this.objectSids = AllocateSids(objectSids);
			this.objectNames = AllocateStrings(objectNames);
			this.objectClasses = AllocateStrings(objectClasses);
			this.objectUPNs = AllocateStrings(objectUPNs);
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Returns the list of selected principals in the SID info list format.
		/// </summary>
		public override void GetData(ref FORMATETC format, out NativeMethods.STGMEDIUM medium)
		{
			// Only the SID info list format on an HGLOBAL medium is served; any other request
			// throws.
			if (format.cfFormat != (short) NativeMethods.CFSTR_ACLUI_SID_INFO_LIST.Id || format.tymed != TYMED.TYMED_HGLOBAL)
			{
				throw new ArgumentException("Invalid format specified", "format");
			}

			medium = new NativeMethods.STGMEDIUM();
			medium.tymed = (int) TYMED.TYMED_HGLOBAL;
			medium.pData = CreateSidInfos();
			// The medium carries this object's IUnknown as its release owner, next to a block that
			// only points into memory this object holds.
			medium.pUnkForRelease = Marshal.GetIUnknownForObject(this);
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Releases the unmanaged memory held by the selection.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Each array is freed in place with its slots zeroed, so a second Dispose finds only
			// zeros and frees nothing.
			FreePtrs(objectSids);
			FreePtrs(objectNames);
			FreePtrs(objectClasses);
			FreePtrs(objectUPNs);

			base.Dispose(disposing);
		}

		#endregion

		#region Private Method

		/// <summary>
		/// The block starts with the count in a pointer-sized slot, with only its low 32 bits
		/// written, followed by four pointers per principal: SID, name, class and UPN. With 8-byte
		/// pointers and 2 principals it is 8 + 4*8*2 = 72 bytes, and the second principal starts at
		/// offset 40.
		/// </summary>
		private IntPtr CreateSidInfos()
		{
			IntPtr sidInfos = Marshal.AllocHGlobal(IntPtr.Size + 4 * IntPtr.Size * objectSids.Length);
			Marshal.WriteInt32(sidInfos, objectSids.Length);

			int offset = IntPtr.Size;
			for (int i = 0; i < objectSids.Length; i++)
			{
				Marshal.WriteIntPtr(sidInfos, offset, objectSids[i]);
				offset += IntPtr.Size;
				Marshal.WriteIntPtr(sidInfos, offset, objectNames[i]);
				offset += IntPtr.Size;
				Marshal.WriteIntPtr(sidInfos, offset, objectClasses[i]);
				offset += IntPtr.Size;
				Marshal.WriteIntPtr(sidInfos, offset, objectUPNs[i]);
				offset += IntPtr.Size;
			}

			return sidInfos;
		}

		/// <summary>
		/// Each SID's binary form goes into a COM task allocation of exactly BinaryLength bytes;
		/// null entries stay IntPtr.Zero.
		/// </summary>
		private static IntPtr[] AllocateSids(SecurityIdentifier[] sids)
		{
			IntPtr[] result = new IntPtr[sids.Length];
			for (int i = 0; i < sids.Length; i++)
			{
				if (sids[i] != null)
				{
					byte[] binaryForm = new byte[sids[i].BinaryLength];
					sids[i].GetBinaryForm(binaryForm, 0);

					result[i] = Marshal.AllocCoTaskMem(binaryForm.Length);
					Marshal.Copy(binaryForm, 0, result[i], binaryForm.Length);
				}
			}
			return result;
		}

		/// <summary>
		/// Strings are copied as null-terminated UTF-16 text; null entries stay IntPtr.Zero.
		/// </summary>
		private static IntPtr[] AllocateStrings(string[] strings)
		{
			IntPtr[] result = new IntPtr[strings.Length];
			for (int i = 0; i < strings.Length; i++)
			{
				if (strings[i] != null)
				{
					result[i] = Marshal.StringToCoTaskMemUni(strings[i]);
				}
			}
			return result;
		}

		private static void FreePtrs(IntPtr[] ptrs)
		{
			for (int i = 0; i < ptrs.Length; i++)
			{
				if (ptrs[i] != IntPtr.Zero)
				{
					Marshal.FreeCoTaskMem(ptrs[i]);
					ptrs[i] = IntPtr.Zero;
				}
			}
		}

		#endregion
	}
}
