using System;
using Microsoft.Win32.SafeHandles;

namespace CalleFen.Platform.Interop
{
	/// <summary>
	/// Owns an Authz client context and frees it with AuthzFreeContext.
	/// </summary>
	internal sealed class AuthzClientContextHandle : SafeHandleZeroOrMinusOneIsInvalid
	{
		/// <summary>
		/// Needed so interop can create the instance before filling in the handle.
		/// </summary>
		private AuthzClientContextHandle()
			: base(true)
		{
		}

		protected override bool ReleaseHandle()
		{
			return NativeMethods.AuthzFreeContext(this.handle);
		}
	}

	/// <summary>
	/// Owns an Authz resource manager and frees it with AuthzFreeResourceManager.
	/// </summary>
	internal sealed class AuthzResourceManagerHandle : SafeHandleZeroOrMinusOneIsInvalid
	{
		private AuthzResourceManagerHandle()
			: base(true)
		{
		}

		protected override bool ReleaseHandle()
		{
			return NativeMethods.AuthzFreeResourceManager(this.handle);
		}
	}
}
