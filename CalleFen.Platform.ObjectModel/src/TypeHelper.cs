/*
 * Supplies reflection helpers for the object model: a boxed default value for a runtime Type, and
 * checks for ObjectBase types and ObjectCollectionBase<> collections. Common primitives get
 * preboxed defaults, while other value types are computed once through TypeHelper<T> and cached.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace CalleFen.Platform.ObjectModel
{
    /// <summary>
    /// Invoked by reflection from GetDefaultValue, so default(T) can be produced for a Type known
    /// only at runtime.
    /// </summary>
    internal static class TypeHelper<T>
    {
        public static T GetDefaultValue()
        {
            return default(T);
        }
    }

    internal static class TypeHelper
    {
        // Cached default values
        private static readonly object defaultBoolean = false;
        /// <summary>
        /// Boxed once, so repeated calls return the same object instead of boxing again.
        /// </summary>
        private static readonly object defaultInt32 = 0;
        private static readonly object defaultInt64 = 0L;
        private static readonly object defaultSingle = 0F;
        private static readonly object defaultDouble = 0D;
        /// <summary>
        /// FromOADate(0) is the OLE Automation zero point, not DateTime.MinValue, so this default
        /// differs from default(DateTime).
        /// </summary>
        private static readonly object defaultDateTime = DateTime.FromOADate(0);
        private static readonly object defaultGuid = Guid.Empty;

        // Dynamically retrieved default values
        private static readonly Dictionary<Type, object> defaultValues = new Dictionary<Type, object>();

        public static object GetDefaultValue(Type valueType)
        {
            // Nullable<T> is a struct, so it passes this check, reaches the reflection path and
            // caches null.
            if (valueType.IsClass || valueType.IsInterface)
            {
                return null;
            }

            if (valueType == typeof(bool))
            {
                return defaultBoolean;
            }

            if (valueType == typeof(int))
            {
                return defaultInt32;
            }

            if (valueType == typeof(long))
            {
                return defaultInt64;
            }

            if (valueType == typeof(float))
            {
                return defaultSingle;
            }

            if (valueType == typeof(double))
            {
                return defaultDouble;
            }

            if (valueType == typeof(DateTime))
            {
                return defaultDateTime;
            }

            if (valueType == typeof(Guid))
            {
                return defaultGuid;

            }

            // The lock guards the shared dictionary against concurrent writes. The reflection call
            // runs inside it, so the first lookup of a type blocks other callers.
            lock (defaultValues)
            {
                if (!defaultValues.TryGetValue(valueType, out var value))
                {
                    // Example: for an enum E this closes TypeHelper<E>, invokes its static
                    // GetDefaultValue and caches E's boxed zero value.
                    value = typeof(TypeHelper<>)
                        .MakeGenericType(valueType)
                        .GetMethod("GetDefaultValue", BindingFlags.Public | BindingFlags.Static)
                        .Invoke(null, null);

                    defaultValues[valueType] = value;
                }

                return value;
            }
        }

        public static bool IsObjectType(Type type)
        {
            return typeof(ObjectBase).IsAssignableFrom(type);
        }

        /// <summary>
        /// Only base classes are searched, not interfaces, so implementing IEnumerable alone never
        /// matches.
        /// </summary>
        public static bool IsCollectionType(Type type)
        {
            if (typeof(IEnumerable).IsAssignableFrom(type))
            {
                do
                {
                    // The IsGenericType test avoids the exception GetGenericTypeDefinition throws
                    // on non-generic types.
                    if (type.IsGenericType && (type.GetGenericTypeDefinition() == typeof(ObjectCollectionBase<>)))
                    {
                        return true;
                    }

                    // The walk ends once BaseType is null, past System.Object.
                    type = type.BaseType;
                }
                while (type != null);
            }

            return false;
        }

        public static Type GetCollectionItemType(Type type)
        {
            if (typeof(IEnumerable).IsAssignableFrom(type))
            {
                do
                {
                    if (type.IsGenericType && (type.GetGenericTypeDefinition() == typeof(ObjectCollectionBase<>)))
                    {
                        // Example: a non-generic class Docs : ObjectCollectionBase<Doc> moves to
                        // its base, which returns Doc.
                        return type.GetGenericArguments().First();
                    }

                    type = type.BaseType;
                }
                while (type != null);
            }

            // Returned when no ObjectCollectionBase<> appears in the base chain.
            return null;
        }
    }
}
