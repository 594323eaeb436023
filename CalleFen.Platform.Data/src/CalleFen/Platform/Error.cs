/*
 * Static factory of exception objects. Each method builds and returns a standard .NET exception
 * rather than throwing it, so callers write `throw Error.ArgumentNull(...)` and the throw stays
 * visible at the call site.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.InteropServices;

namespace CalleFen.Platform
{
    internal static class Error
    {
        public static Exception ObjectDisposed(object obj)
        {
            return new ObjectDisposedException(obj.GetType().Name);
        }

        public static Exception ArgumentNull(string paramName)
        {
            return new ArgumentNullException(paramName);
        }

        public static Exception ArgumentOutOfRange(string paramName, object actualValue)
        {
            return new ArgumentOutOfRangeException(paramName, actualValue, Resources.Error_ArgumentOutOfRange);
        }

        public static Exception LastWin32Error()
        {
            // Reads the thread's last Win32 error code, so call it straight after the failing
            // P/Invoke, before any other native call overwrites the code.
            return new Win32Exception(Marshal.GetLastWin32Error());
        }

        public static Exception Win32Error(int errorCode)
        {
            return new Win32Exception(errorCode);
        }

        public static Exception NotSupported()
        {
            return new NotSupportedException();
        }

        public static Exception NotSupported(string message, params object[] args)
        {
            // Formats with the current culture. A format string that references more placeholders
            // than `args` supplies throws `FormatException`.
            return new NotSupportedException(string.Format(CultureInfo.CurrentCulture, message, args));
        }

        public static Exception NotImplemented()
        {
            return new NotImplementedException();
        }
    }
}
