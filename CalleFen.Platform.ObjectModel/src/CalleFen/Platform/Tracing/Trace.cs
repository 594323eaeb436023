using System;
using System.Diagnostics;

namespace CalleFen.Platform.Tracing
{
	/// <summary>
	/// Writes the platform's trace messages to the listeners of <see cref="System.Diagnostics.Trace"/>.
	/// </summary>
	public static class Trace
	{
		public static void TraceError(Exception exception)
		{
			System.Diagnostics.Trace.TraceError(exception.ToString());
		}

		public static void TraceError(string message, Exception exception)
		{
			System.Diagnostics.Trace.TraceError("{0}{1}{2}", message, Environment.NewLine, exception);
		}

		/// <summary>An error message of a category at a trace level, with the exception that caused it.</summary>
		public static void TraceError(TraceLevel level, string category, string message, Exception exception)
		{
			TraceMessage(level, category, message + Environment.NewLine + exception);
		}

		public static void TraceMessage(TraceLevel level, string category, string message)
		{
			switch (level)
			{
				case TraceLevel.Error:
					System.Diagnostics.Trace.TraceError(message);
					break;
				case TraceLevel.Warning:
					System.Diagnostics.Trace.TraceWarning(message);
					break;
				case TraceLevel.Info:
					System.Diagnostics.Trace.TraceInformation(message);
					break;
				case TraceLevel.Verbose:
					System.Diagnostics.Trace.WriteLine(message, category);
					break;
			}
		}
	}
}
