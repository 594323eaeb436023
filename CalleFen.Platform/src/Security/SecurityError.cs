/*
 * Builds, without throwing, the exceptions the security code raises, each with a localized message
 * from resources, so callers write throw SecurityError.X(...) at the failure site.
 */
using System;
using System.Globalization;

namespace CalleFen.Platform.Security
{
	internal static class SecurityError
	{
		/// <summary>
		/// Invalid context state maps to InvalidOperationException, while the argument checks
		/// return ArgumentException carrying the offending parameter name.
		/// </summary>
		public static Exception SecurityContextCompleted()
		{
			return new InvalidOperationException(Resources.Error_SecurityContext_Completed);
		}

		public static Exception InvalidSecurityDescriptor(string paramName)
		{
			return new ArgumentException(Resources.Error_SecurityUtil_InvalidSecurityDescriptor, paramName);
		}

		public static Exception InvalidObjectType(string paramName, Guid objectType)
		{
			// The current culture formats the object-type GUID into the resource message.
			return new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resources.Error_SecurityManager_InvalidObjectType, objectType), paramName);
		}

		public static Exception InvalidAccessRightMask(string paramName)
		{
			return new ArgumentException(Resources.Error_SecuritySchema_InvalidAccessRightMask, paramName);
		}

		public static Exception InvalidMandatoryLabel(string paramName)
		{
			return new ArgumentException(Resources.Error_SecurityManager_InvalidMandatoryLabel, paramName);
		}

		public static Exception DuplicateSid(string paramName)
		{
			return new InvalidOperationException(Resources.Error_SecurityContext_DuplicateSid);
		}
	}
}
