/*
 * Loads assemblies by name and caches each successful load in a static dictionary. TryGetInstance
 * uses that lookup to create an object of the first concrete type implementing T, and TryGetType
 * looks up a type by name. Each method reports success through its bool result and out parameter.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace CalleFen.BackOffice.Helpers
{
    static class AssemblyHelper
    {

        /// <summary>
        /// The key is the exact string passed in, so two spellings of one assembly are cached
        /// separately. Failed names are not stored, so they are retried on every call.
        /// </summary>
        private static readonly Dictionary<string, Assembly> assemblyCache = new Dictionary<string, Assembly>();


        public static bool TryGetAssembly(string assemblyFullName, out Assembly assembly)
        {
            bool result = true;
            assembly = null;

            if (!assemblyCache.TryGetValue(assemblyFullName, out assembly))
            {
                try
                {
                    // Three strategies are tried in turn: by display name, then as a file path,
                    // then by partial name. Any exception moves on to the next, and a failure of
                    // the last is swallowed.
                    assembly = Assembly.Load(assemblyFullName);
                }
                catch
                {
                    try
                    {
                        assembly = Assembly.LoadFrom(assemblyFullName);
                    }
                    catch
                    {
                        try
                        {
                            assembly = Assembly.LoadWithPartialName(assemblyFullName);
                        }
                        catch
                        {
                        }
                    }
                }
                if (assembly == null)
                {
                    result = false;
                    System.Diagnostics.Trace.WriteLine(String.Format("{0} : Unable to load assembly '{1}'.", DateTime.Now, assemblyFullName));
                }
                else
                {
                    assemblyCache[assemblyFullName] = assembly;
                }
            }
            return result;
        }


        /// <summary>
        /// Creates the first non-abstract, non-interface type assignable to T, in GetTypes order,
        /// with no constructor arguments. Exceptions from CreateInstance are not caught here.
        /// </summary>
        public static bool TryGetInstance<T>(string assemblyFullName, out T instance) where T : class
        {
            bool result = false;

            instance = null;

            Assembly assembly;

            if (TryGetAssembly(assemblyFullName, out assembly))
            {
                var types = assembly.GetTypes();
                if (types != null)
                {
                    foreach (var type in types)
                    {
                        if (typeof(T).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface)
                        {
                            instance = Activator.CreateInstance(type) as T;
                            if (instance != null)
                            {
                                result = true;
                                break;
                            }
                        }
                    }
                }
            }
            return result;
        }

        public static bool TryGetType(Assembly assembly, string typeName, out Type type)
        {
            bool result = true;

            try
            {
                // Because throwOnError is true, a missing type becomes an exception, which is
                // reported as false with a null type.
                type = assembly.GetType(typeName, true);
            }
            catch (Exception)
            {
                type = null;
                result = false;
            }
            return result;
        }
    }
}
