/*
 * Helpers that create exception objects for callers to throw, which keeps message building out of
 * the calling methods; none of these methods throws by itself.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.IO;

namespace CalleFen.Platform
{
	static class Error
	{
		public static Exception ObjectDisposed(object obj)
		{
			return new ObjectDisposedException(obj.GetType().Name);
		}

		public static Exception ArgumentNull(string paramName)
		{
			return new ArgumentNullException(paramName);
		}

		/// <summary>
		/// The message is always the fixed text "Argument out of range". The exception stores
		/// actualValue in ActualValue and appends it to Message.
		/// </summary>
		public static Exception ArgumentOutOfRange(string paramName, object actualValue)
		{
			return new ArgumentOutOfRangeException(paramName, actualValue, "Argument out of range");
		}

		public static Exception LastWin32Error()
		{
			return new Win32Exception(Marshal.GetLastWin32Error());
		}

		public static Exception LastWin32Error(string message)
		{
			return new Win32Exception(Marshal.GetLastWin32Error(), message);
		}

		public static Exception Win32Error(int errorCode)
		{
			return new Win32Exception(errorCode);
		}

		public static Exception Win32Error(int errorCode, string message)
		{
			return new Win32Exception(errorCode, message);
		}

		public static Exception NotSupported()
		{
			return new NotSupportedException();
		}

		/// <summary>
		/// Formats with the current culture, so numbers and dates in args follow the user's locale,
		/// unlike InvalidOperation, which formats with the invariant culture. A null message makes
		/// String.Format throw ArgumentNullException.
		/// </summary>
		public static Exception NotSupported(string message, params object[] args)
		{
			return new NotSupportedException(String.Format(CultureInfo.CurrentCulture, message, args));
		}

		public static Exception NotImplemented()
		{
			return new NotImplementedException();
		}

		public static Exception InvalidOperation(string message)
		{
			return new InvalidOperationException(message);
		}

		/// <summary>
		/// Example: ("Card {0} not found", 5) gives the message "Card 5 not found".
		/// </summary>
		public static Exception InvalidOperation(string template, params object[] parameters)
		{
			return new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, template, parameters));
		}

		public static Exception FileNotFound(string fileName)
		{
			return new FileNotFoundException(fileName);
		}
	}
}
