/*
 * Builds a licence string for a COM class identified by ProgID or CLSID. The ProgID overload
 * resolves the CLSID through ole32 and passes it on. The CLSID overload gets the class object of
 * the in-process server; when that object also supports IClassFactory2 and reports an available
 * runtime key, it requests the key. The result starts with "clsid:" and the braced GUID, followed
 * by ",license:" and the key only when a key was obtained. Failing COM calls become exceptions
 * through Marshal.ThrowExceptionForHR.
 */
using System;
using System.Security;
using System.Runtime.InteropServices;
using System.Text;

namespace CalleFen.Platform.Tools.CardManager.MetadataEditor
{
    internal static class LicenseGenerator
    {
        public static string GetLicense(string progid)
        {
			#region Parameters Validation
			// An empty ProgID is rejected as well, with the same argument-null error.
			if (string.IsNullOrEmpty(progid))
			{
				throw Error.ArgumentNull("progid");
			}
			#endregion

			Guid clsid;
			// An unknown ProgID gives a failing HRESULT, which is thrown here as an exception.
			int hr = UnsafeNativeMethods.CLSIDFromProgID(progid, out clsid);
			Marshal.ThrowExceptionForHR(hr);

			return GetLicense(clsid);
		}
		
		public static string GetLicense(Guid clsid) 
		{
            // Stays empty when the class offers no runtime key, so the result then holds only the
            // CLSID.
            string strLicense = string.Empty;

            Guid iidClassFactory = UnsafeNativeMethods.IID_IClassFactory;
            Object objClassFactory;
            // Asks only for an in-process server's class factory; local and remote servers are
            // excluded by this context flag.
            int hr = UnsafeNativeMethods.CoGetClassObject(ref clsid,
                (int)UnsafeNativeMethods.CLSCTX_INPROC_SERVER, IntPtr.Zero,
                ref iidClassFactory, out objClassFactory);
			Marshal.ThrowExceptionForHR(hr);			

			// The cast performs a COM QueryInterface and yields null when the factory does not
			// implement IClassFactory2.
			UnsafeNativeMethods.IClassFactory2 icf2 = objClassFactory as UnsafeNativeMethods.IClassFactory2;
			if (icf2 != null) 
			{
                UnsafeNativeMethods.LICINFO licinfo = new UnsafeNativeMethods.LICINFO();
				icf2.GetLicInfo(licinfo);
				// The key is requested only when the class reports one available; otherwise the
				// licence part is left out.
				if (licinfo.fRuntimeKeyAvail)
				{
                    icf2.RequestLicKey(0, out strLicense);
				}
			}
 
			return FormatLisenceString(clsid, strLicense);
		}

        private static string FormatLisenceString(Guid clsid, string license)
        {
            StringBuilder licenseBuilder = new StringBuilder();
            // The B format writes the GUID with hyphens inside braces.
            licenseBuilder.AppendFormat("clsid:{0:B}", clsid);
            if (!string.IsNullOrEmpty(license))
            {
                licenseBuilder.AppendFormat(",license:{0}", license);
            }
            
            return licenseBuilder.ToString();
        }

        [SuppressUnmanagedCodeSecurity]
        private static class UnsafeNativeMethods
        {
            public const int CLSCTX_INPROC_SERVER = 0x1;

            [DllImport("ole32")]
            public static extern int CLSIDFromProgID(
                [In, MarshalAs(UnmanagedType.LPWStr)] string lpszProgID,
                out Guid pclsid);

            [DllImport("ole32")]
            public static extern int CoGetClassObject(
                [In] ref Guid rclsid,
                [In] int dwClsContext,
                [In] IntPtr pServerInfo,
                [In] ref Guid riid,
                [Out, MarshalAs(UnmanagedType.IUnknown)] out object ppv);

            public static readonly Guid IID_IClassFactory = new Guid("00000001-0000-0000-C000-000000000046");

            public static readonly Guid IID_IClassFactory2 = new Guid("B196B28F-BAB4-101A-B69C-00AA00341D07");

            [ComImport, Guid("00000001-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
            public interface IClassFactory
            {
                void CreateInstance(
                    [In, MarshalAs(UnmanagedType.IUnknown)] object pUnkOuter,
                    [In] ref Guid riid,
                    [Out, MarshalAs(UnmanagedType.IUnknown)] out Object ppv);

                void LockServer(
                    [In] bool fLock);
            }

            /// <summary>
            /// The base methods are declared again with new because a ComImport interface's vtable
            /// is built only from its own members, in declaration order. Without them, GetLicInfo
            /// and the methods after it would map to the wrong slots.
            /// </summary>
            [ComImport, Guid("B196B28F-BAB4-101A-B69C-00AA00341D07"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
            public interface IClassFactory2 : IClassFactory
            {
                new void CreateInstance(
                    [In, MarshalAs(UnmanagedType.IUnknown)] object pUnkOuter,
                    [In] ref Guid riid,
                    [Out, MarshalAs(UnmanagedType.IUnknown)] out Object ppv);

                new void LockServer(
                    [In] bool fLock);

                void GetLicInfo(
                    [In, Out] LICINFO pLicInfo);

                void RequestLicKey(
                    [In] int dwReserved,
                    [Out, MarshalAs(UnmanagedType.BStr)] out String pBstrKey);

                void CreateInstanceLic(
                    [In, MarshalAs(UnmanagedType.IUnknown)] object pUnkOuter,
                    [In, MarshalAs(UnmanagedType.IUnknown)] object pUnkReserved,
                    [In] ref Guid riid,
                    [In, MarshalAs(UnmanagedType.BStr)] String bstrKey,
                    [Out, MarshalAs(UnmanagedType.IUnknown)] out object ppv);
            }

            /// <summary>
            /// Declared as a class with sequential layout, so it is passed by reference and
            /// GetLicInfo fills this same object. cbLicInfo must hold the structure size before the
            /// call. Size is static, so it is set before any instance initializer reads it, and the
            /// bool fields marshal as 4-byte Win32 BOOL values.
            /// </summary>
            [StructLayout(LayoutKind.Sequential)]
            public sealed class LICINFO
            {
                public static readonly Int32 Size = Marshal.SizeOf(typeof(LICINFO));
                public int cbLicInfo = Size;
                public bool fRuntimeKeyAvail;
                public bool fLicVerified;
            }
		}
	}
}
