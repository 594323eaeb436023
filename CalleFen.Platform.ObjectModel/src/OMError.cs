/*
 * Static factory methods that build the exceptions the object model throws, used as `throw
 * OMError.X(...)`. Most methods return an InvalidOperationException with a fixed or formatted
 * message. Argument problems return ArgumentException with the offending parameter name, and
 * missing objects return ObjectNotFoundException. Messages show only Type.Name, so two types with
 * the same short name in different namespaces read alike.
 */
using System;

namespace CalleFen.Platform.ObjectModel
{
	internal static class OMError
	{
		public static Exception ContextNotInitialized()
		{
			// The caller throws the returned exception; nothing is thrown here.
			return new InvalidOperationException("There is no ObjectContext currently initialized.");
		}

		public static Exception ContextAlreadyInitialized()
		{
			return new InvalidOperationException("ObjectContext already initialized.");
		}

		public static Exception UnsupportedObjectType(Type objectType)
		{
			// Type.Name drops the namespace, so the message for a type Ns.Card reads "Unsupported
			// object type 'Card'.".
			return new InvalidOperationException(String.Format("Unsupported object type '{0}'.", objectType.Name));
		}

		/// <summary>
		/// Returns the dedicated ObjectNotFoundException rather than InvalidOperationException, so
		/// callers can catch a missing object separately.
		/// </summary>
		public static Exception ObjectNotFound(Guid objectId)
		{
			return new ObjectNotFoundException(objectId);
		}

		/// <summary>
		/// Same as the overload above, but keeps the underlying failure as the inner exception.
		/// </summary>
		public static Exception ObjectNotFound(Guid objectId, Exception inner)
		{
			return new ObjectNotFoundException(objectId, inner);
		}

		/// <summary>
		/// Wraps any lower-level failure under one ObjectModelException with a fixed message; the
		/// detail stays in the inner exception.
		/// </summary>
		public static Exception ObjectModelException(Exception inner)
		{
			return new ObjectModelException("Object model exception", inner);
		}

		/// <summary>
		/// paramName becomes ArgumentException.ParamName; name appears only in the message text.
		/// </summary>
		public static Exception InvalidPropertyName(string paramName, string name)
		{
			return new ArgumentException(String.Format("Invalid property name '{0}' specified.", name), paramName);
		}

		public static Exception PropertyAlreadyRegistered(string name, Type ownerType)
		{
			// The format puts the owner first although the parameters list the name first: name
			// "Title" with owner type Card gives "Property 'Card:Title' already registered.".
			return new InvalidOperationException(String.Format("Property '{0}:{1}' already registered.", ownerType.Name, name));
		}

		public static Exception TooManyPropertiesRegistered(string name, Type ownerType)
		{
			return new InvalidOperationException(String.Format("Unable to register property '{0}:{1}'. Too many properties registered.", ownerType.Name, name));
		}

		public static Exception PropertyNotRegistered(string name, Type ownerType)
		{
			return new InvalidOperationException(String.Format("Property '{0}:{1}' not registered.", ownerType.Name, name));
		}

		public static Exception PropertyReadOnly(string name, Type ownerType)
		{
			return new InvalidOperationException(String.Format("Property '{0}:{1}' is readonly and could not be modified.", ownerType.Name, name));
		}

		public static Exception PropertyIsSystem(string name, Type ownerType)
		{
			return new InvalidOperationException(String.Format("Property '{0}:{1}' is system and could not be modified.", ownerType.Name, name));
		}

		public static Exception MapperAlreadyRegistered(Type objectType)
		{
			return new InvalidOperationException(String.Format("Object mapper already registered for the given type '{0}'.", objectType.Name));
		}

		public static Exception InvalidObjectType(string paramName, Type objectType)
		{
			return new ArgumentException(String.Format("Invalid object type '{0}' specified.", objectType.Name), paramName);
		}

		public static Exception InvalidObjectState(ObjectStateFlags flags)
		{
			// The flags are formatted by the enum's own string form, so the message shows the
			// state names rather than a number.
			return new InvalidOperationException(String.Format("Operation not applicable to an object in the '{0}' state.", flags));
		}

		public static Exception ObjectNotAttached(ObjectBase objectInstance)
		{
			// The message is fixed; the object argument does not appear in it.
			return new InvalidOperationException("Object not attached to context.");
		}

		public static Exception ObjectAlreadyAttached(ObjectBase objectInstance, IObjectRef objectRef)
		{
			return new InvalidOperationException("Object already attached to context.");
		}

		public static Exception ObjectAlreadyHasParent(ObjectBase objectInstance)
		{
			return new InvalidOperationException("Object already has a parent.");
		}

		public static Exception CannotDeleteObjectFromCollection(ObjectBase objectInstance)
		{
			return new InvalidOperationException("Cannot delete object from collection.");
		}

		public static Exception CollectionReadOnly()
		{
			return new InvalidOperationException("Collection is readonly and could not be modified.");
		}

		public static Exception ObjectReadOnly()
		{
			return new InvalidOperationException("Object is readonly and it properties could not be modified.");
		}

		public static Exception TransactionNotActive()
		{
			return new InvalidOperationException("Transaction is not active.");
		}

		public static Exception TransactionAlreadyActive()
		{
			return new InvalidOperationException("Transaction is already active.");
		}

		public static Exception GetObjectTypeFailed(Exception innerException)
		{
			// The message comes from the resource string, not from the inner exception.
			return new ArgumentOutOfRangeException(Resources.Error_ArgumentOutOfRange, innerException);
		}

		public static Exception NoSessionProvider()
		{
			// Both session errors use plain InvalidOperationException, so only the message tells
			// them apart.
			return new InvalidOperationException("No session provider instance.");
		}

		public static Exception NoSession()
		{
			return new InvalidOperationException("No session instance.");
		}
	}
}
