using System;
using System.Runtime.InteropServices;
using CalleFen.Platform.Interop;

namespace CalleFen.Platform.WinForms
{
	/// <summary>
	/// The services of a native host object: a service is asked for by its type's GUID through the
	/// object's OLE service provider.
	/// </summary>
	internal sealed class NativeServiceProvider : IServiceProvider, IDisposable
	{
		private NativeMethods.IServiceProvider serviceProvider;

		public NativeServiceProvider(object nativeObject)
		{
			// An object without a service provider offers no services.
			this.serviceProvider = nativeObject as NativeMethods.IServiceProvider;
		}

		public object GetService(Type serviceType)
		{
			if (serviceType == null)
				throw Error.ArgumentNull("serviceType");

			if (serviceProvider == null)
				return null;

			Guid service = serviceType.GUID;
			Guid iid = serviceType.GUID;
			IntPtr pUnk;
			// A failed query means the host has no such service.
			if (serviceProvider.QueryService(ref service, ref iid, out pUnk) != NativeMethods.S_OK || pUnk == IntPtr.Zero)
				return null;

			try
			{
				return Marshal.GetObjectForIUnknown(pUnk);
			}
			finally
			{
				Marshal.Release(pUnk);
			}
		}

		public void Dispose()
		{
			if (serviceProvider != null)
			{
				Marshal.ReleaseComObject(serviceProvider);
				serviceProvider = null;
			}
		}
	}
}
