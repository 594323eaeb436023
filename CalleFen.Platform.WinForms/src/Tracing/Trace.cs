using System.Diagnostics;

namespace CalleFen.Platform.Tracing
{
	/// <summary>
	/// This assembly's copy of the platform's trace helper (part 005's CalleFen.Platform.Tracing.Trace),
	/// with the member it calls: writes to the listeners of <see cref="System.Diagnostics.Trace"/>.
	/// </summary>
	internal static class Trace
	{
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
