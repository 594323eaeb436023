namespace CalleFen.Platform
{
    using System;
    using System.Diagnostics;
    using System.Globalization;

    /// <summary>
    /// Provides utility functions, based off of System.ComponentModel.ServiceUtil,
    /// for when an object is treated as an IServiceProvider or when
    /// IServiceProvider is treated as an object.  This allows for
    /// designer and ISite/IServiceProvider awareness without casting
    /// each time.
    /// </summary>
    internal static class ServiceUtil
    {
        // Services

        /// <summary>
        /// Locates a service given a serviceType.  Throws if the service fails to be located.
        /// </summary>
        public static object GetService(IServiceProvider serviceProvider, Type serviceType)
        {
            if (serviceProvider == null)
            {
                throw Error.ArgumentNull("serviceProvider");
            }

            if (serviceType == null)
            {
                throw Error.ArgumentNull("serviceType");
            }

            object instance = serviceProvider.GetService(serviceType);

            // The assert only flags a mismatched provider in debug builds; the check below
            // enforces the same rule in release builds too.
            Debug.Assert(instance == null || serviceType.IsAssignableFrom(instance.GetType()), string.Format(CultureInfo.InvariantCulture, "GetService implementation for {0} returned an instance that does not match the requested type of {1}.", serviceProvider.GetType().FullName, serviceType.FullName));

            // A missing service and an instance of the wrong type are both treated as absent, so
            // callers never get an object that fails the cast to serviceType.
            if (instance == null || !serviceType.IsAssignableFrom(instance.GetType()))
            {
                throw Error.NotSupported(string.Format(CultureInfo.CurrentCulture, "Requested service is missing", serviceType.FullName), new object[0]);
            }

            return instance;
        }

        /// <summary>
        /// Locates a service given a serviceType.  Throws if the service fails to be located.
        /// </summary>
        /// <param name="serviceProvider">Object of type IServiceProvider</param>
        /// <param name="serviceType">Type of the service to look for</param>
        /// <returns>Object implementing the requested service</returns>
        public static object GetService(object serviceProvider, Type serviceType)
        {
            // This is a direct cast, so a non-null object that is not an IServiceProvider throws
            // InvalidCastException here, unlike QueryService, which treats it as having no
            // services.
            return GetService((IServiceProvider)serviceProvider, serviceType);
        }

        /// <summary>
        /// Locates a service given a serviceType by querying the service provider.  Throws if the service fails to be located.
        /// </summary>
        /// <typeparam name="T">Type of the service to locate</typeparam>
        /// <param name="serviceProvider">Service provider that should be queried for the specified service</param>
        /// <returns>Object implementing the requested service</returns>
        public static T GetService<T>(IServiceProvider serviceProvider)
        {
            // The cast cannot fail for a reference type because GetService has already checked
            // that the instance is assignable to T.
            return (T)ServiceUtil.GetService(serviceProvider, typeof(T));
        }

        /// <summary>
        /// Locates a service given a serviceType by querying the service provider. Throws if the service fails to be located.
        /// </summary>
        /// <typeparam name="T">Type of the service to locate</typeparam>
        /// <param name="serviceProvider">Object of type IServiceProvider</param>
        /// <returns>Object implementing the requested service</returns>
        public static T GetService<T>(object serviceProvider)
        {
            return (T)ServiceUtil.GetService(serviceProvider, typeof(T));
        }

        /// <summary>
        /// Checks the IServiceProvider for the requested service type and, if it's not found,
        /// returns null.  Use this method for opportunistic services only, where the service is not
        /// required.
        /// </summary>
        public static object QueryService(IServiceProvider serviceProvider, Type serviceType)
        {
            // Only serviceType is required; a null provider just means no service is available, so
            // the method returns null.
            if (serviceType == null)
            {
                throw Error.ArgumentNull("serviceType");
            }

            if (serviceProvider != null)
            {
                object instance = serviceProvider.GetService(serviceType);

                Debug.Assert(instance == null || serviceType.IsAssignableFrom(instance.GetType()), string.Format(CultureInfo.InvariantCulture, "GetService implementation for {0} returned an instance that does not match the requested type of {1}.", serviceProvider.GetType().FullName, serviceType.FullName));

                // A wrong-typed instance is discarded rather than returned, so callers can cast
                // the result without checking.
                if (instance != null && serviceType.IsAssignableFrom(instance.GetType()))
                {
                    return instance;
                }
            }

            return null;
        }

        /// <summary>
        /// Checks the IServiceProvider for the requested service type and, if it's not found,
        /// returns null.  Use this method for opportunistic services only, where the service is not
        /// required.
        /// </summary>
        /// <param name="serviceProvider">Object of type IServiceProvider</param>
        /// <param name="serviceType">Type of the service to look for</param>
        /// <returns>Object implementing the requested service</returns>
        public static object QueryService(object serviceProvider, Type serviceType)
        {
            // Using "as" turns any object that is not an IServiceProvider into null, which yields
            // a null result instead of an exception.
            return QueryService(serviceProvider as IServiceProvider, serviceType);
        }

        /// <summary>
        /// Checks the IServiceProvider for the requested service type and, if it's not found,
        /// returns null.  Use this method for opportunistic services only, where the service is not
        /// required.
        /// </summary>
        /// <typeparam name="T">Type of the service to locate</typeparam>
        /// <param name="serviceProvider">Service provider that should be queried for the specified service</param>
        /// <returns>Object implementing the requested service</returns>
        public static T QueryService<T>(IServiceProvider serviceProvider)
        {
            // When T is a value type and the service is missing, unboxing null throws
            // NullReferenceException, so T should be a reference type.
            return (T)QueryService(serviceProvider, typeof(T));
        }

        /// <summary>
        /// Checks the IServiceProvider for the requested service type and, if it's not found,
        /// returns null.  Use this method for opportunistic services only, where the service is not
        /// required.
        /// </summary>
        /// <typeparam name="T">Type of the service to locate</typeparam>
        /// <param name="serviceProvider">Object of type IServiceProvider</param>
        /// <returns>Object implementing the requested service</returns>
        public static T QueryService<T>(object serviceProvider)
        {
            return (T)QueryService(serviceProvider, typeof(T));
        }
    } // class ServiceUtil
} // namespace CalleFen.Platform
