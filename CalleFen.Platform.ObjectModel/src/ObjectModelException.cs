/*
 * Exceptions of the object model; the not-found exception builds its message from the missing
 * object's id.
 */
using System;
using System.Globalization;

namespace CalleFen.Platform.ObjectModel
{
	public class ObjectModelException : Exception
	{
		public ObjectModelException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}

	public class ObjectNotFoundException : ObjectModelException
	{
		public ObjectNotFoundException(Guid objectId)
			: this(objectId, null)
		{
		}

		public ObjectNotFoundException(Guid objectId, Exception innerException)
			: base(string.Format(CultureInfo.InvariantCulture, "Object '{0}' not found.", objectId), innerException)
		{
		}
	}
}
