/*
 * Wraps IServiceProvider lookups with a type check. The GetService family requires a provider and
 * throws NotSupported, naming the service's full type, when nothing assignable to the requested
 * type comes back. The QueryService family accepts a missing provider or service and returns null
 * instead. The object overloads convert the provider first, and the generic overloads cast the
 * result to T.
 */
using System;
using System.Globalization;

namespace CalleFen.Platform
{
	internal static class ServiceUtil
	{
		public static object GetService(IServiceProvider serviceProvider, Type serviceType)
		{
			if (serviceProvider == null)
				throw Error.ArgumentNull("serviceProvider");
			if (serviceType == null)
				throw Error.ArgumentNull("serviceType");

			object serviceObject = serviceProvider.GetService(serviceType);
			// A returned object of an unrelated type is treated the same as no service.
			if (serviceObject != null && serviceType.IsAssignableFrom(serviceObject.GetType()))
				return serviceObject;

			throw Error.NotSupported(
					string.Format(CultureInfo.CurrentCulture, Resources.Error_MissingService, serviceType.FullName));
		}

		public static object GetService(object serviceProvider, Type serviceType)
		{
			// Uses a direct cast, so a non-provider object throws InvalidCastException instead of
			// being treated as absent.
			return GetService((IServiceProvider)serviceProvider, serviceType);
		}

		public static T GetService<T>(IServiceProvider serviceProvider)
		{
			return (T)GetService(serviceProvider, typeof(T));
		}

		public static T GetService<T>(object serviceProvider)
		{
			return (T)GetService(serviceProvider, typeof(T));
		}

		public static object QueryService(IServiceProvider serviceProvider, Type serviceType)
		{
			if (serviceType == null)
				throw Error.ArgumentNull("serviceType");

			if (serviceProvider != null)
			{
				object serviceObject = serviceProvider.GetService(serviceType);
				if (serviceObject != null && serviceType.IsAssignableFrom(serviceObject.GetType()))
					return serviceObject;
			}

			return null;
		}

		public static object QueryService(object serviceProvider, Type serviceType)
		{
			// The as-cast turns a non-provider object into null, which makes the result null.
			return QueryService(serviceProvider as IServiceProvider, serviceType);
		}

		public static T QueryService<T>(IServiceProvider serviceProvider)
		{
			return (T)QueryService(serviceProvider, typeof(T));
		}

		public static T QueryService<T>(object serviceProvider)
		{
			return (T)QueryService(serviceProvider, typeof(T));
		}
	}
}
