/*
 * Wraps Windows certificate and crypto APIs through P/Invoke for picking and viewing certificates,
 * for ASN.1 encoding and decoding, and for a few kernel32 calls. The selection dialog opens the
 * personal "MY" system store around the native call and returns a raw certificate context pointer.
 * Encoding and decoding use a two-pass pattern. A first CryptEncodeObject or CryptDecodeObject
 * call with an invalid handle returns the needed size, LocalAlloc reserves that many bytes, and a
 * second call fills them. The octet-string helpers build on that pattern, copy results into
 * managed byte arrays, and throw CryptographicException from the last Win32 error on failure.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using CalleFen.BackOffice.ObjectModel;
using Microsoft.Win32.SafeHandles;

namespace CalleFen.BackOffice.Interop
{
	/// <summary>
	/// Holds static P/Invoke declarations, native structure layouts and thin wrappers; Win32 errors
	/// can be read afterwards only for imports that declare SetLastError.
	/// </summary>
	internal static class NativeMethods
	{
		/// <summary>
		/// Kept as uint because the value has the high bit set and is above int.MaxValue, so it
		/// must be compared against error codes held as unsigned numbers.
		/// </summary>
		internal const uint ActionWasCanceledByTheUserErrorCode = 0x8010006E;
		/// <summary>
		/// Passed as dwContextType to CryptUIDlgViewContext so that pvContext is read as a
		/// certificate context.
		/// </summary>
		internal const int CERT_STORE_CERTIFICATE_CONTEXT = 1;

		/// <summary>
		/// Tag byte that DecodeBerString requires as the first octet; 12 is the universal ASN.1 tag
		/// for UTF8String.
		/// </summary>
		private const int UTF8String = 12;

		/// <summary>
		/// These codes come in two forms: the int constants are signed values, while
		/// CRYPT_E_REVOKED is unsigned hex, so a comparison must match the sign of the error value
		/// being tested.
		/// </summary>
		public const int CRYPT_E_UNKNOWN_ALGO = -2146889726;	//CRYPT_E_UNKNOWN_ALGO
		public const int CERT_E_EXPIRED = -2146762495;			//CERT_E_EXPIRED
		public const uint CRYPT_E_REVOKED = 0x80092010;		//CRYPT_E_REVOKED

		/// <summary>
		/// Marshaled in field order with Unicode strings, so the order and types must match the
		/// native selection structure; arrayCertStore and arrayCertContext point to unmanaged
		/// handle arrays that ShowCertificateDialog allocates and frees.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		internal struct CERT_SELECT_STRUCT
		{
			public int dwSize;
			public IntPtr hwndParent;
			public IntPtr hInstance;
			public IntPtr pTemplateName;
			public int dwFlags;
			public string szTitle;
			public int cCertStore;
			public IntPtr arrayCertStore;
			public string szPurposeOid;
			public int cCertContext;
			public IntPtr arrayCertContext;
			public int lCustData;
			public IntPtr pfnHook;
			/// <summary>
			/// Marshaled as a native function pointer that the selection dialog calls back through.
			/// </summary>
			public CertFilterCallBackProc pfnFilter;
			public string szHelpFileName;
			public int dwHelpId;
			public IntPtr hprov;
		}

		#region Проверка и просмотр сертификатов

		/// <summary>
		/// Shows the system certificate viewer for one context; ShowCertificatePropertiesDialog
		/// ignores the int result.
		/// </summary>
		[DllImport("cryptui.dll", CharSet = CharSet.Auto)]
		internal static extern int CryptUIDlgViewContext(int dwContextType, IntPtr pvContext, IntPtr hwnd,
			string pwszTitle, int dwFlags, IntPtr pvReserved);

		/// <summary>
		/// Sequential Unicode layout for CertViewProperties, which reads the fields by position, so
		/// their order and types must not change.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		internal struct CERT_VIEWPROPERTIES_STRUCT
		{
			public int dwSize;
			public IntPtr hwndParent;
			public IntPtr hInstance;
			public int dwFlags;
			public string szTitle;
			public IntPtr pCertContext;
			public string szPurposeOid;
			public int cArrayPurposes;
			public int cRootStores;
			public IntPtr rghstoreRoots;
			public int cStores;
			public IntPtr rghstoreCAs;
			public int cTrustStores;
			public IntPtr rghstoreTrust;
			public IntPtr hprov;
			public IntPtr lCustData;
			public int dwPad;
			public string szHelpFileName;
			public int dwHelpId;
			public int nStartPage;
			public int cArrayPropSheetPages;
			public IntPtr arrayPropSheetPages;
		}

		[DllImport("cryptdlg.dll", CharSet = CharSet.Auto)]
		internal static extern bool CertViewProperties(ref CERT_VIEWPROPERTIES_STRUCT certViewInfo);

		/// <summary>
		/// Returns IntPtr.Zero when the store cannot be opened; ShowCertificateDialog then skips
		/// the selection dialog.
		/// </summary>
		[DllImport("crypt32.dll", CharSet = CharSet.Auto)]
		internal static extern IntPtr CertOpenSystemStore(IntPtr hProv, string storeName);

		/// <summary>
		/// ShowCertificateDialog treats a nonzero result as a selection and then reads the chosen
		/// context back from the first slot of arrayCertContext.
		/// </summary>
		[DllImport("cryptdlg.dll", CharSet = CharSet.Auto)]
		internal static extern int CertSelectCertificate(ref CERT_SELECT_STRUCT certSelectStruct);

		[DllImport("crypt32.dll", CharSet = CharSet.Auto)]
		internal static extern int CertCloseStore(IntPtr hCertStore, int dwFlags);

		/// <summary>
		/// Signature of the filter callback reached through pfnFilter; all parameters are raw
		/// native values.
		/// </summary>
		internal delegate int CertFilterCallBackProc(IntPtr pCertContext, int lCustData, int dwFlags, int dwDisplayWell);

		/// <summary>
		/// Shows the selection dialog preloaded with pCertContext and returns the chosen context.
		/// If the store does not open or the dialog returns zero, the original pCertContext comes
		/// back unchanged. Both one-element handle arrays are unmanaged memory allocated and freed
		/// within this method.
		/// </summary>
		internal static IntPtr ShowCertificateDialog(IntPtr parentWnd, CertFilterCallBackProc callbackDelegate, IntPtr pCertContext, string title)
		{
			var hCertStore = CertOpenSystemStore(IntPtr.Zero, "MY");
			var viewCertContext = pCertContext;

			if (hCertStore != IntPtr.Zero)
			{
				var cSelectStruct = new CERT_SELECT_STRUCT();
				// The structure size is taken from Marshal.SizeOf rather than fixed, so it follows
				// the marshaled layout on 32-bit and 64-bit.
				cSelectStruct.dwSize = Marshal.SizeOf(typeof(CERT_SELECT_STRUCT));
				cSelectStruct.hwndParent = parentWnd;
				cSelectStruct.pfnFilter += callbackDelegate;
				cSelectStruct.szTitle = title;
				// The store handle goes into a pointer-sized unmanaged array because the structure
				// takes an array of store handles plus a count.
				cSelectStruct.cCertStore = 1;
				cSelectStruct.arrayCertStore = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(IntPtr)));
				Marshal.WriteIntPtr(cSelectStruct.arrayCertStore, hCertStore);
				// The initial context is passed the same way, and the result is read back from
				// this same slot after the call.
				cSelectStruct.cCertContext = 1;
				cSelectStruct.arrayCertContext = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(IntPtr)));
				Marshal.WriteIntPtr(cSelectStruct.arrayCertContext, pCertContext);

				if (CertSelectCertificate(ref cSelectStruct) != 0)
				{
					viewCertContext = Marshal.ReadIntPtr(cSelectStruct.arrayCertContext);
				}

				// FreeHGlobal releases only the arrays, not the store handle or the context they
				// held, and the context slot is cleared before its array is freed.
				Marshal.WriteIntPtr(cSelectStruct.arrayCertContext, IntPtr.Zero);
				Marshal.FreeHGlobal(cSelectStruct.arrayCertStore);
				Marshal.FreeHGlobal(cSelectStruct.arrayCertContext);
			}

			// Runs only after the dialog has returned and the arrays are freed, so the store stays
			// open for the whole dialog.
			CertCloseStore(hCertStore, 0);
			return viewCertContext;
		}

		/// <summary>
		/// Uses the caption "Certificate"; the three-argument overload passes flags 0 and no
		/// reserved pointer.
		/// </summary>
		internal static void ShowCertificatePropertiesDialog(IntPtr parentWnd, IntPtr pCertContext)
		{
			ShowCertificatePropertiesDialog(parentWnd, pCertContext, "Certificate");
		}

		internal static void ShowCertificatePropertiesDialog(IntPtr parentWnd, IntPtr pCertContext, string sCaption)
		{
			CryptUIDlgViewContext(CERT_STORE_CERTIFICATE_CONTEXT, pCertContext, parentWnd, sCaption, 0, IntPtr.Zero);
		}

		#endregion Проверка и просмотр сертификатов

		#region Декодирование и кодирование сертификатов

		/// <summary>
		/// This overload takes the structure type as a pointer-sized value, the form used for
		/// predefined numeric type ids; the string overload marshals an ANSI object identifier. The
		/// encode helpers pass SafeLocalAllocHandle.InvalidHandle first and read the required size
		/// back from pcbEncoded.
		/// </summary>
		[DllImport("crypt32.dll", CharSet = CharSet.Auto, SetLastError = true)]
		internal static extern bool CryptEncodeObject([In] uint dwCertEncodingType, [In] IntPtr lpszStructType, [In] IntPtr pvStructInfo, [In, Out] SafeLocalAllocHandle pbEncoded, [In, Out] ref uint pcbEncoded);

		[DllImport("crypt32.dll", CharSet = CharSet.Auto, SetLastError = true)]
		internal static extern bool CryptEncodeObject([In] uint dwCertEncodingType, [In, MarshalAs(UnmanagedType.LPStr)] string lpszStructType, [In] IntPtr pvStructInfo, [In, Out] SafeLocalAllocHandle pbEncoded, [In, Out] ref uint pcbEncoded);

		/// <summary>
		/// The IntPtr and byte[] decode overloads differ only in where the input lives: unmanaged
		/// memory with an explicit length, or a managed array whose Length callers pass as
		/// cbEncoded.
		/// </summary>
		[DllImport("crypt32.dll", CharSet = CharSet.Auto, SetLastError = true)]
		internal static extern bool CryptDecodeObject([In] uint dwCertEncodingType, [In] IntPtr lpszStructType,
			[In] IntPtr pbEncoded, [In] uint cbEncoded, [In] uint dwFlags, [In, Out] SafeLocalAllocHandle pvStructInfo, [In, Out] ref uint pcbStructInfo);

		[DllImport("crypt32.dll", CharSet = CharSet.Auto, SetLastError = true)]
		internal static extern bool CryptDecodeObject([In] uint dwCertEncodingType, [In] IntPtr lpszStructType,
			[In] byte[] pbEncoded, [In] uint cbEncoded, [In] uint dwFlags, [In, Out] SafeLocalAllocHandle pvStructInfo, [In, Out] ref uint pcbStructInfo);

		/// <summary>
		/// Two-pass decode. The first call puts the size in decodedEnrollStatusSize, LocalAlloc
		/// with flags 0 reserves that many bytes, and the second call fills the buffer and may
		/// update the size. On success the caller owns decodedValue and must dispose it; on false
		/// the Win32 error is left for Marshal.GetLastWin32Error, as DecodeOctetBytes reads it.
		/// pbEncoded must not be null because its Length is read.
		/// </summary>
		[SecurityCritical]
		internal static bool DecodeObject(IntPtr pszStructType, byte[] pbEncoded,
			out SafeLocalAllocHandle decodedValue, out uint cbDecodedValue)
		{
			// Out values are set first so that any false return leaves an invalid handle and a
			// zero size.
			decodedValue = SafeLocalAllocHandle.InvalidHandle;
			cbDecodedValue = 0;

			uint decodedEnrollStatusSize = 0;
			var decodedEnrollStatus = SafeLocalAllocHandle.InvalidHandle;

			if (!CryptDecodeObject(0x00010001,
									   pszStructType,
									   pbEncoded,
									   (uint)pbEncoded.Length,
									   0,
									   decodedEnrollStatus,
									   ref decodedEnrollStatusSize))
			{
				return false;
			}

			// Allocate memory.
			decodedEnrollStatus = NativeMethods.LocalAlloc(0, new IntPtr(decodedEnrollStatusSize));

			if (!CryptDecodeObject(0x00010001,
									   pszStructType,
									   pbEncoded,
									   (uint)pbEncoded.Length,
									   0,
									   decodedEnrollStatus,
									   ref decodedEnrollStatusSize))
			{
				return false;
			}

			decodedValue = decodedEnrollStatus;
			cbDecodedValue = decodedEnrollStatusSize;

			return true;
		}

		/// <summary>
		/// Same two-pass decode as the byte[] overload, for input already in unmanaged memory;
		/// cbEncoded must be the byte count at pbEncoded.
		/// </summary>
		[SecurityCritical]
		internal static bool DecodeObject(IntPtr pszStructType, IntPtr pbEncoded, uint cbEncoded,
			out SafeLocalAllocHandle decodedValue, out uint cbDecodedValue)
		{
			decodedValue = SafeLocalAllocHandle.InvalidHandle;
			cbDecodedValue = 0;

			uint decodedEnrollStatusSize = 0;
			var decodedEnrollStatus = SafeLocalAllocHandle.InvalidHandle;

			if (!CryptDecodeObject(0x00010001,
									   pszStructType,
									   pbEncoded,
									   cbEncoded,
									   0,
									   decodedEnrollStatus,
									   ref decodedEnrollStatusSize))
			{
				return false;
			}

			// Allocate memory.
			decodedEnrollStatus = NativeMethods.LocalAlloc(0, new IntPtr(decodedEnrollStatusSize));

			if (!CryptDecodeObject(0x00010001,
									   pszStructType,
									   pbEncoded,
									   cbEncoded,
									   0,
									   decodedEnrollStatus,
									   ref decodedEnrollStatusSize))
			{
				return false;
			}

			decodedValue = decodedEnrollStatus;
			cbDecodedValue = decodedEnrollStatusSize;

			return true;
		}

		/// <summary>
		/// Every caller here passes flags 0, which gives a fixed block whose contents are not
		/// zeroed.
		/// </summary>
		[DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
		internal static extern SafeLocalAllocHandle LocalAlloc([In] uint uFlags, [In] IntPtr sizetdwBytes);

		/// <summary>
		/// Two-pass encode into a LocalAlloc buffer, whose bytes are then copied into a new managed
		/// array. encodedData is an empty array whenever false is returned, and the Win32 error is
		/// left for the caller.
		/// </summary>
		[SecuritySafeCritical]
		internal static bool EncodeObject(IntPtr lpszStructType, IntPtr pvStructInfo, out byte[] encodedData)
		{
			encodedData = new byte[0];
			uint cbEncoded = 0;

			var pbEncoded = SafeLocalAllocHandle.InvalidHandle;

			if (!NativeMethods.CryptEncodeObject(0x00010001, lpszStructType, pvStructInfo, pbEncoded, ref cbEncoded))
			{
				return false;
			}

			pbEncoded = NativeMethods.LocalAlloc(0, new IntPtr(cbEncoded));

			if (!NativeMethods.CryptEncodeObject(0x00010001, lpszStructType, pvStructInfo, pbEncoded, ref cbEncoded))
			{
				return false;
			}

			encodedData = new byte[cbEncoded];
			// The copy has to come before Dispose, since the raw pointer from DangerousGetHandle
			// is not kept alive once the handle is released.
			Marshal.Copy(pbEncoded.DangerousGetHandle(), encodedData, 0, (int)cbEncoded);
			pbEncoded.Dispose();

			return true;
		}

		/// <summary>
		/// Same as the IntPtr overload, except the structure type is an ANSI object identifier
		/// string marshaled as LPStr.
		/// </summary>
		[SecurityCritical]
		internal static bool EncodeObject(string lpszStructType, IntPtr pvStructInfo, out byte[] encodedData)
		{
			encodedData = new byte[0];
			uint cbEncoded = 0;

			var pbEncoded = SafeLocalAllocHandle.InvalidHandle;

			if (!NativeMethods.CryptEncodeObject(0x00010001, lpszStructType, pvStructInfo, pbEncoded, ref cbEncoded))
			{
				return false;
			}

			pbEncoded = NativeMethods.LocalAlloc(0, new IntPtr(cbEncoded));

			if (!NativeMethods.CryptEncodeObject(0x00010001, lpszStructType, pvStructInfo, pbEncoded, ref cbEncoded))
			{
				return false;
			}

			encodedData = new byte[cbEncoded];
			Marshal.Copy(pbEncoded.DangerousGetHandle(), encodedData, 0, (int)cbEncoded);
			pbEncoded.Dispose();

			return true;
		}

		/// <summary>
		/// Copies octets into CoTaskMem, wraps them in a CRYPTOAPI_BLOB and encodes that as an
		/// octet string. Example: octets {0x01, 0x02} give cbData 2, and a successful encode
		/// returns the two data bytes preceded by the tag and length octets.
		/// </summary>
		[SecuritySafeCritical]
		internal static byte[] EncodeOctetBytes(byte[] octets)
		{
			var blob = new CRYPTOAPI_BLOB();
			blob.cbData = (uint)(octets.Length);
			blob.pbData = Marshal.AllocCoTaskMem(octets.Length);
			// Writes each byte into the unmanaged buffer so pbData points to a native copy of
			// octets for the encode call.
			for (int i = 0; i < octets.Length; i++)
				Marshal.WriteByte(blob.pbData, i, octets[i]);

			byte[] encodedData = new byte[0];
			// The block is sized as sizeof(CRYPTOAPI_BLOB), which covers the padding of the blob's
			// uint to pointer size on 32-bit and 64-bit alike.
			IntPtr pBlob = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(CRYPTOAPI_BLOB)));
			// The marshaled blob carries only the pointer, so blob.pbData must stay allocated
			// until EncodeObject has returned, which is why both frees come after it.
			Marshal.StructureToPtr(blob, pBlob, true);

			// Throws with the Win32 error that the failing CryptEncodeObject call set.
			if (!EncodeObject(new IntPtr((int)CryptDecodeObjectStructType.X509_OCTET_STRING), pBlob, out encodedData))
				throw new CryptographicException(Marshal.GetLastWin32Error());

			Marshal.FreeCoTaskMem(blob.pbData);
			Marshal.FreeCoTaskMem(pBlob);
			return encodedData;
		}

		/// <summary>
		/// Decodes an encoded octet string back to its raw bytes; a decoded size of 0 returns an
		/// empty array. The decoded buffer starts with a CRYPTOAPI_BLOB, which BlobToByteArray
		/// reads and copies out while the using block still holds the buffer.
		/// </summary>
		[SecuritySafeCritical]
		internal static byte[] DecodeOctetBytes(byte[] encodedOctetBytes)
		{
			uint cbStructInfo = 0;
			SafeLocalAllocHandle pvStructInfo = null;

			if (!DecodeObject(new IntPtr((int)CryptDecodeObjectStructType.X509_OCTET_STRING),
							  encodedOctetBytes, out pvStructInfo, out cbStructInfo))
				throw new CryptographicException(Marshal.GetLastWin32Error());
			if (cbStructInfo == 0)
				return new byte[0];

			using (pvStructInfo)
			{
				return NativeMethods.BlobToByteArray(pvStructInfo.DangerousGetHandle());
			}
		}

		/// <summary>
		/// Native blob layout: a 32-bit byte count followed by a pointer to the bytes.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		internal struct CRYPTOAPI_BLOB
		{
			internal uint cbData;
			internal IntPtr pbData;
		}

		/// <summary>
		/// Reads the blob header at pBlob and copies its data; a zero count returns an empty array
		/// without reading pbData.
		/// </summary>
		[SecurityCritical]
		internal static byte[] BlobToByteArray(IntPtr pBlob)
		{
			CRYPTOAPI_BLOB blob = (CRYPTOAPI_BLOB)Marshal.PtrToStructure(pBlob, typeof(CRYPTOAPI_BLOB));
			if (blob.cbData == 0)
			{
				return new byte[0];
			}
			return NativeMethods.BlobToByteArray(blob);
		}

		/// <summary>
		/// Copies exactly cbData bytes from pbData, which must point to at least that many readable
		/// bytes.
		/// </summary>
		[SecurityCritical]
		internal static byte[] BlobToByteArray(CRYPTOAPI_BLOB blob)
		{
			if (blob.cbData == 0)
				return new byte[0];

			byte[] result = new byte[blob.cbData];

			Marshal.Copy(blob.pbData, result, 0, result.Length);

			return result;
		}

		/// <summary>
		/// Decodes a BER UTF8String by skipping the tag and length octets and reading UTF-8 up to
		/// the end of the array; the encoded length only decides how many octets are skipped. Null
		/// input returns null, while fewer than two bytes or a first byte other than 12 throws.
		/// </summary>
		internal static string DecodeBerString(byte[] data)
		{
			if (data == null)
			{
				return null;
			}
			if (data.Length < 2)
			{
				throw new Exception("Data is not BER-encoded");
			}
			int dataType = data[0];
			if (dataType != UTF8String)
			{
				throw new Exception(string.Format("Invalid data type: {0}. Supported only UTF8String decoding", dataType));
			}
			// Next octets contain encoded length
			int index = 1;
			int length = data[1];
			// A long-form length keeps the count of following length octets in its low seven bits.
			// Example: {12, 0x81, 0x05, ...} makes index 1 + 1 = 2, so the text starts at offset
			// 3; the short form {12, 0x03, 'a', 'b', 'c'} keeps index 1 and starts at offset 2.
			if ((length & 0x80) == 0x80)
			{
				index += length - 0x80;
			}
			int stringStart = index + 1;
			return Encoding.UTF8.GetString(data, stringStart, data.Length - stringStart);
		}

		/// <summary>
		/// Declared without SetLastError, so Marshal.GetLastWin32Error is not meaningful after this
		/// call.
		/// </summary>
		[DllImport("kernel32.dll")]
		internal static extern IntPtr GlobalLock(IntPtr hMem);

		#endregion Декодирование и кодирование сертификатов

		/// <summary>
		/// shortPath needs a capacity of at least shortPathLength characters. The result is the
		/// number of characters written, the size needed when the buffer is too small, or 0 on
		/// failure.
		/// </summary>
		[DllImport("kernel32.dll", CharSet = CharSet.Auto)]
		internal static extern int GetShortPathName(
			[MarshalAs(UnmanagedType.LPTStr)]
			string path,
			[MarshalAs(UnmanagedType.LPTStr)]
			StringBuilder shortPath,
			int shortPathLength);
	}
}
