/*
 * Factory methods that build exception objects without throwing them, so callers write throw
 * Error.X(...) at the point of failure. The Win32 variants read the calling thread's last error
 * code through Marshal.GetLastWin32Error. They must be called straight after the failing platform
 * call, before any other such call replaces that code.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.ComponentModel;
using CalleFen.Platform;

namespace CalleFen.Platform
{
	internal static class Error
	{
		/// <summary>
		/// obj must not be null, since its runtime type's short name becomes the exception's object
		/// name.
		/// </summary>
		public static Exception ObjectDisposed(object obj)
		{
			return (new ObjectDisposedException(obj.GetType().Name));
		}

		public static Exception ArgumentNull(string paramName)
		{
			return (new ArgumentNullException(paramName));
		}

		public static Exception ArgumentOutOfRange(string paramName, object actualValue)
		{
			// The message text comes from the resource string, not from the caller.
			return (new ArgumentOutOfRangeException(paramName, actualValue, Resources.Error_ArgumentOutOfRange));
		}

		public static Exception LastWin32Error()
		{
			return (new Win32Exception(Marshal.GetLastWin32Error()));
		}

		public static Exception LastWin32Error(string message)
		{
			return (new Win32Exception(Marshal.GetLastWin32Error(), message));
		}

		public static Exception Win32Error(int errorCode)
		{
			return (new Win32Exception(errorCode));
		}

		public static Exception NotSupported()
		{
			return (new NotSupportedException());
		}

		public static Exception NotSupported(string message, params object[] args)
		{
			// Formats with the current culture; a null message makes string.Format throw before
			// any exception is built.
			return new NotSupportedException(string.Format(CultureInfo.CurrentCulture, message, args));
		}

		public static Exception NotImplemented()
		{
			return (new NotImplementedException());
		}
	}
}
