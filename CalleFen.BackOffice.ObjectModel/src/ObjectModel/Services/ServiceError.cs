/*
 * Factory methods that build exceptions for the object model services without throwing them, so
 * callers write throw ServiceError.X(...), as RemoveScript does. Some map to specific framework
 * exception types, some take localized messages from Resources, and several return a plain
 * Exception that carries only a message.
 */
using System;
using System.Globalization;
using System.IO;

using CalleFen.BackOffice.ObjectModel.Services.Entities;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel.Services
{
	public static class ServiceError
	{
		/// <summary>
		/// Fills the localized template with the service name.
		/// </summary>
		public static Exception ServiceNotAvailable(string serviceName)
		{
			return new ServiceNotAvailableException(string.Format(Resources.Error_ServiceNotAvailable, serviceName));
		}

		/// <summary>
		/// Access denial is reported as a MethodAccessException.
		/// </summary>
		public static Exception OperationAccessDenied(string message)
		{
			return new MethodAccessException(message);
		}

		public static Exception InvalidOperation(string message)
		{
			return new InvalidOperationException(message);
		}

		/// <summary>
		/// Formats with the invariant culture, so numbers and dates in the message ignore the
		/// current culture.
		/// </summary>
		public static Exception InvalidOperation(string template, params object[] parameters)
		{
			return new InvalidOperationException(String.Format(CultureInfo.InvariantCulture, template, parameters));
		}

		public static Exception FileNotFound(string fileName)
		{
			return new FileNotFoundException(fileName);
		}

		public static Exception ArgumentNull(string argumentName)
		{
			return new ArgumentNullException(argumentName);
		}

		/// <summary>
		/// A plain Exception with a localized message, which catch blocks cannot tell apart by
		/// type.
		/// </summary>
		public static Exception WrongStatePassed()
		{
			return new Exception(Resources.AccessCheckingService_ErrorWrongStatePassed);
		}

		public static Exception ArgumentOutOfRange(string param)
		{
			return new ArgumentOutOfRangeException(param);
		}

		public static Exception PathTooLong(string message)
		{
			return new PathTooLongException(message);
		}

		/// <summary>
		/// Returns the concrete type, so callers can use its members without a cast.
		/// </summary>
		public static TaskInactivePerformersException TaskInactivePerformersException(string message)
		{
			return new TaskInactivePerformersException(message);
		}

		public static TaskHierarchySearchException TaskHierarchySearchException(string message)
		{
			return new TaskHierarchySearchException(message);
		}

		public static Exception ObjectLockedException(string message)
		{
			return new Exception(message);
		}

		public static Exception SettingsForKindAreNull()
		{
			return new Exception("Settings are null");
		}

		public static Exception FileNameContainsInvalidCharacters(string fileName)
		{
			return new ArgumentException(Resources.DocumentService_FileNameContainsInvalidCharacters, "fileName");
		}

		public static Exception FileNameExtensionCanNotBeChanged()
		{
			return new InvalidOperationException(Resources.DocumentService_FileNameExtensionCanNotBeChanged);
		}
	}
}
