/*
 * Creates, without throwing, the exceptions used by the IO classes: argument errors for a wrong
 * stream object or a duplicate name, NotSupportedException for an unknown document format, and
 * FormatException for a malformed property set, with messages formatted in the current culture.
 */
using System;
using System.Globalization;

namespace CalleFen.Platform.IO
{
	/// <summary>
	/// Factories return rather than throw, so call sites read "throw IOError.X(...)".
	/// </summary>
	internal static class IOError
	{
		public static Exception InvalidStreamObject(string paramName, object stream)
		{
			return new ArgumentException(string.Format(CultureInfo.CurrentCulture, "The object of type {0} is not an IStream.", stream.GetType().FullName), paramName);
		}

		public static Exception DuplicatePropertyName(string paramName, string name)
		{
			return new ArgumentException(string.Format(CultureInfo.CurrentCulture, "A property named '{0}' already exists.", name), paramName);
		}

		public static Exception UnsupportedDocument(string fileName)
		{
			return new NotSupportedException(string.Format(CultureInfo.CurrentCulture, "The format of the document '{0}' is not supported.", fileName));
		}

		/// <summary>
		/// The message names only the stream, not the place inside it where the data failed to
		/// parse.
		/// </summary>
		public static Exception InvalidPropertySet(string streamName)
		{
			return new FormatException(string.Format(CultureInfo.CurrentCulture, "The property set in the stream '{0}' is not valid.", streamName));
		}
	}
}
