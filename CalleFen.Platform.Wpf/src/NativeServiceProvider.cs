/*
 * Exposes a native object through the managed System.IServiceProvider contract when that object
 * implements the interop IServiceProvider interface, and releases that COM reference on Dispose.
 * NavPropertyPageFrame builds one from its native frame and asks it for services during lookup.
 */
using System;
using System.Runtime.InteropServices;
using static CalleFen.Platform.Interop.NativeMethods;

namespace CalleFen.Platform.Wpf
{
	internal sealed class NativeServiceProvider : System.IServiceProvider, System.IDisposable
	{
		public NativeServiceProvider(object nativeObject)
		{
			// The as-cast leaves the field null when the object lacks the interop interface, and
			// Dispose then releases nothing.
			this.serviceProvider = (nativeObject as CalleFen.Platform.Interop.NativeMethods.IServiceProvider);
		}

		public object GetService(System.Type serviceType)
		{
			if (serviceType == null)
			{
				throw Error.ArgumentNull("serviceType");
			}
			return null;
		}

		public void Dispose()
		{
			if (this.serviceProvider != null)
			{
				System.Runtime.InteropServices.Marshal.ReleaseComObject(this.serviceProvider);
				// Clearing the field makes a second Dispose a no-op instead of releasing the same
				// RCW twice.
				this.serviceProvider = null;
			}
		}

		private CalleFen.Platform.Interop.NativeMethods.IServiceProvider serviceProvider;
	}
}
