/*
 * Builds exception objects for callers to throw, so call sites read `throw Error.X(...)`. Each
 * method returns the exception and does not throw it. The Win32 overloads either take an explicit
 * error code or read the calling thread's last Win32 error.
 */
using System;
using System.Runtime.InteropServices;

namespace CalleFen.Platform
{
	static class Error
	{
		public static Exception ObjectDisposed(object obj)
		{
			// The runtime type name of obj becomes the disposed object's name, so obj must not be
			// null.
			return new ObjectDisposedException(obj.GetType().Name);
		}

		public static Exception ArgumentNull(string paramName)
		{
			return new ArgumentNullException(paramName);
		}

		public static Exception ArgumentOutOfRange(string paramName, object actualValue)
		{
			return new ArgumentOutOfRangeException(paramName, actualValue, Wpf.Resources.Error_ArgumentOutOfRange);
		}

		public static Exception LastWin32Error()
		{
			// Marshal.GetLastWin32Error only holds the code of the most recent P/Invoke call
			// declared with SetLastError, so call this right after the failing call.
			return new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error());
		}

		public static Exception LastWin32Error(string message)
		{
			return new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error(), message);
		}

		public static Exception Win32Error(int errorCode)
		{
			return new System.ComponentModel.Win32Exception(errorCode);
		}

		public static Exception Win32Error(int errorCode, string message)
		{
			return new System.ComponentModel.Win32Exception(errorCode, message);
		}

		public static Exception NotSupported()
		{
			return new NotSupportedException();
		}

		public static Exception NotSupported(string message, params object[] args)
		{
			// The message is a composite format string filled from args using the current culture.
			return new NotSupportedException(string.Format(System.Globalization.CultureInfo.CurrentCulture, message, args));
		}

		public static Exception NotImplemented()
		{
			return new NotImplementedException();
		}
	}
}
