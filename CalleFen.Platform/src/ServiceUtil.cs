using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace CalleFen.Platform
{
    /// <summary>
    /// This class allows us get different services.
    /// </summary>
    internal static class ServiceUtil
    {
        /// <summary>
        /// Search special service type in specified service provider
        /// </summary>
        /// <param name="serviceProvider">Service provider</param>
        /// <param name="serviceType">Type of service we find for</param>
        /// <returns>Instance of our service type</returns>
        public static object GetService(IServiceProvider serviceProvider, Type serviceType)
        {
            // A required lookup, so a missing provider is an error here, unlike QueryService.
            if (serviceProvider == null)
                throw new ArgumentNullException("serviceProvider");
            if (serviceType == null)
                throw new ArgumentNullException("serviceType");

            object service = serviceProvider.GetService(serviceType);
            // ReSharper disable once PossibleNullReferenceException
            if ((service != null) && (serviceType.IsAssignableFrom(service.GetType())))
            {
                return service;
            }

// ReSharper disable once PossibleNullReferenceException
			throw new NotSupportedException(String.Format(CultureInfo.CurrentCulture, Resources.Error_MissingService, serviceType.FullName));
        }

        /// <summary>
        /// Search special service type in specified service provider
        /// </summary>
        /// <param name="serviceProvider">Service provider</param>
        /// <param name="serviceType">Type of service we find for</param>
        /// <returns>Instance of our service type</returns>
        public static object GetService(object serviceProvider, Type serviceType)
        {
            // A hard cast, so a provider that does not implement IServiceProvider throws
            // InvalidCastException, and null passes through to the ArgumentNullException above.
            return GetService((IServiceProvider)serviceProvider, serviceType);
        }

        /// <summary>
        /// Search special service type in specified service provider
        /// </summary>
        /// <param name="serviceProvider">Service provider</param>
        /// <typeparam name="T">Type of service we find for</typeparam>
        /// <returns>Instance of our service type</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "GetService validates the argument")]
        public static T GetService<T>(IServiceProvider serviceProvider)
        {
            // The cast cannot fail because the result was already checked against typeof(T).
            return (T) GetService(serviceProvider, typeof (T));
        }

        /// <summary>
        /// Search special service type in specified service provider
        /// </summary>
        /// <param name="serviceProvider">Service provider</param>
        /// <typeparam name="T">Type of service we find for</typeparam>
        /// <returns>Instance of our service type</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "GetService validates the argument")]
        public static T GetService<T>(object serviceProvider)
        {
            return (T) GetService(serviceProvider, typeof (T));
        }

        /// <summary>
        /// Search special service type in specified service provider
        /// </summary>
        /// <param name="serviceProvider">Service provider</param>
        /// <param name="serviceType">Type of service we find for</param>
        /// <returns>Instance of our service type</returns>
        public static object QueryService(IServiceProvider serviceProvider, Type serviceType)
        {
            if (serviceType == null)
                throw new ArgumentNullException("serviceType");

            if (serviceProvider != null)
            {
                object service = serviceProvider.GetService(serviceType);
                if ((service != null) && (serviceType.IsAssignableFrom(service.GetType())))
                {
                    return service;
                }
            }

            return null;
        }

        /// <summary>
        /// Search special service type in specified service provider
        /// </summary>
        /// <param name="serviceProvider">Service provider</param>
        /// <param name="serviceType">Type of service we find for</param>
        /// <returns>Instance of our service type</returns>
        public static object QueryService(object serviceProvider, Type serviceType)
        {
            // Uses "as", so an object that is not a provider is treated like null and yields null.
            return QueryService(serviceProvider as IServiceProvider, serviceType);
        }

        /// <summary>
        /// Search special service type in specified service provider
        /// </summary>
        /// <param name="serviceProvider">Service provider</param>
        /// <typeparam name="T">Type of service we find for</typeparam>
        /// <returns>Instance of our service type</returns>
        public static T QueryService<T>(IServiceProvider serviceProvider)
        {
            // If T is a non-nullable value type and the service is missing, unboxing null throws
            // NullReferenceException.
            return (T) QueryService(serviceProvider, typeof (T));
        }

        /// <summary>
        /// Search special service type in specified service provider
        /// </summary>
        /// <param name="serviceProvider">Service provider</param>
        /// <typeparam name="T">Type of service we find for</typeparam>
        /// <returns>Instance of our service type</returns>
        public static T QueryService<T>(object serviceProvider)
        {
            return (T) QueryService(serviceProvider, typeof (T));
        }
    }
}
