using System;

namespace CalleFen.Platform
{
	/// <summary>
	/// This part's own copy of the internal Error helper (007's CalleFen.Platform.Error), with the
	/// members this part calls. Each helper returns the exception instead of throwing it, so callers
	/// write "throw Error.X(...)" and the throw stays visible at the call site.
	/// </summary>
	internal static class Error
	{
		public static Exception ArgumentNull(string paramName)
		{
			return (new ArgumentNullException(paramName));
		}

		public static Exception NotSupported(string message)
		{
			return (new NotSupportedException(message));
		}
	}
}
