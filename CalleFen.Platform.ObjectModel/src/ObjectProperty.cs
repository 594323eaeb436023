using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace CalleFen.Platform.ObjectModel
{
	/// <summary>
	/// A property registered for an object type. Every object keeps its values in slots ordered by
	/// the property's Index, which is unique across all registered properties.
	/// </summary>
	public sealed class ObjectProperty
	{
		private const int MaxPropertyCount = ushort.MaxValue;

		private static readonly object syncRoot = new object();
		private static readonly Dictionary<Type, List<ObjectProperty>> registeredProperties = new Dictionary<Type, List<ObjectProperty>>();
		private static int propertyCount;

		private ObjectProperty(string name, Type propertyType, Type ownerType, ObjectPropertyOptions options, object defaultValue, int index)
		{
			Name = name;
			PropertyType = propertyType;
			OwnerType = ownerType;
			ReadOnly = (options & ObjectPropertyOptions.ReadOnly) != 0;
			Virtual = (options & ObjectPropertyOptions.VirtualProperty) != 0;
			DefaultValue = defaultValue;
			Index = index;
		}

		public string Name { get; private set; }

		public Type PropertyType { get; private set; }

		public Type OwnerType { get; private set; }

		public bool ReadOnly { get; private set; }

		/// <summary>
		/// True for a property that is loaded from its field but never written back.
		/// </summary>
		public bool Virtual { get; private set; }

		public object DefaultValue { get; private set; }

		public int Index { get; private set; }

		/// <summary>
		/// Registers a property whose default is the default value of its type.
		/// </summary>
		public static ObjectProperty Register(string name, Type propertyType, Type ownerType)
		{
			if (propertyType == null)
				throw Error.ArgumentNull("propertyType");

			return Register(name, propertyType, ownerType, ObjectPropertyOptions.None, TypeHelper.GetDefaultValue(propertyType));
		}

		public static ObjectProperty Register(string name, Type propertyType, Type ownerType, ObjectPropertyOptions options = ObjectPropertyOptions.None, object defaultValue = null)
		{
			if (string.IsNullOrEmpty(name))
				throw OMError.InvalidPropertyName("name", name);
			if (propertyType == null)
				throw Error.ArgumentNull("propertyType");
			if (ownerType == null)
				throw Error.ArgumentNull("ownerType");

			lock (syncRoot)
			{
				// A name may be registered once per owner type. A derived type's property of the same
				// name hides the base one, since lookups start at the most derived type.
				List<ObjectProperty> properties;
				if (registeredProperties.TryGetValue(ownerType, out properties) && properties.Any(p => p.Name == name))
					throw OMError.PropertyAlreadyRegistered(name, ownerType);
				if (propertyCount >= MaxPropertyCount)
					throw OMError.TooManyPropertiesRegistered(name, ownerType);

				var property = new ObjectProperty(name, propertyType, ownerType, options, defaultValue, propertyCount++);

				if (properties == null)
					registeredProperties.Add(ownerType, properties = new List<ObjectProperty>());
				properties.Add(property);

				return property;
			}
		}

		/// <summary>
		/// Finds the property of the given name registered for the type or one of its base types,
		/// or null.
		/// </summary>
		public static ObjectProperty GetByName(Type type, string name)
		{
			if (type == null)
				throw Error.ArgumentNull("type");

			EnsureRegistered(type);
			lock (syncRoot)
			{
				return FindRegistered(type, name);
			}
		}

		/// <summary>
		/// Checks that the property is registered for the type or one of its base types.
		/// </summary>
		public static bool IsRegistered(Type type, ObjectProperty property)
		{
			if (type == null)
				throw Error.ArgumentNull("type");
			if (property == null)
				throw Error.ArgumentNull("property");

			return property.OwnerType.IsAssignableFrom(type);
		}

		/// <summary>
		/// All properties of the type and its base types, base type properties first.
		/// </summary>
		public static ObjectProperty[] GetRegistered(Type type)
		{
			if (type == null)
				throw Error.ArgumentNull("type");

			EnsureRegistered(type);
			lock (syncRoot)
			{
				return GetHierarchy(type).Reverse()
					.SelectMany(t => registeredProperties.TryGetValue(t, out var properties) ? properties : Enumerable.Empty<ObjectProperty>())
					.ToArray();
			}
		}

		private static ObjectProperty FindRegistered(Type type, string name)
		{
			foreach (Type t in GetHierarchy(type))
			{
				List<ObjectProperty> properties;
				if (registeredProperties.TryGetValue(t, out properties))
				{
					var property = properties.FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.Ordinal));
					if (property != null)
						return property;
				}
			}
			return null;
		}

		private static IEnumerable<Type> GetHierarchy(Type type)
		{
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				yield return t;
		}

		/// <summary>
		/// Properties are registered by the static initializers of their owner types, which have
		/// to run before the lookup.
		/// </summary>
		private static void EnsureRegistered(Type type)
		{
			foreach (Type t in GetHierarchy(type))
			{
				if (!t.ContainsGenericParameters)
					RuntimeHelpers.RunClassConstructor(t.TypeHandle);
			}
		}
	}

	/// <summary>
	/// Holds one property value of one object.
	/// </summary>
	internal sealed class ObjectPropertySlot
	{
		public ObjectPropertySlot(int propertyIndex)
		{
			PropertyIndex = propertyIndex;
		}

		public int PropertyIndex { get; private set; }

		/// <summary>
		/// The value, or an <see cref="ObjectPropertyAccessorDelegate"/> that loads it.
		/// </summary>
		public object PropertyValue { get; set; }

		public bool Changed { get; set; }

		public bool Accessed { get; set; }
	}

	/// <summary>
	/// A property value passed to an object when it is created.
	/// </summary>
	public sealed class ObjectPropertyValue
	{
		public ObjectPropertyValue(string name, object value)
		{
			Name = name;
			Value = value;
		}

		public string Name { get; private set; }

		public object Value { get; private set; }
	}

	public sealed class ObjectPropertyValueCollection : IEnumerable<ObjectPropertyValue>
	{
		private readonly List<ObjectPropertyValue> values = new List<ObjectPropertyValue>();

		public void Add(ObjectProperty property, object value)
		{
			if (property == null)
				throw Error.ArgumentNull("property");

			Add(new ObjectPropertyValue(property.Name, value));
		}

		/// <summary>
		/// Adds a value that is loaded when the property is first read.
		/// </summary>
		public void Add(ObjectProperty property, ObjectPropertyAccessorDelegate accessor)
		{
			Add(property, (object)accessor);
		}

		public void Add(ObjectPropertyValue value)
		{
			if (value == null)
				throw Error.ArgumentNull("value");

			values.Add(value);
		}

		public IEnumerator<ObjectPropertyValue> GetEnumerator()
		{
			return values.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	public sealed class ObjectPropertyAccessorDelegateArgs : EventArgs
	{
		public ObjectPropertyAccessorDelegateArgs(ObjectBase objectInstance)
			: this(objectInstance, false)
		{
		}

		/// <param name="referenceValueAccess">True when only the id of the referenced object is asked for.</param>
		public ObjectPropertyAccessorDelegateArgs(ObjectBase objectInstance, bool referenceValueAccess)
		{
			Object = objectInstance;
			ReferenceValueAccess = referenceValueAccess;
		}

		public ObjectBase Object { get; private set; }

		public bool ReferenceValueAccess { get; private set; }
	}

	public class ObjectPropertyChangingEventArgs : System.ComponentModel.PropertyChangingEventArgs
	{
		public ObjectPropertyChangingEventArgs(ObjectProperty property, object oldValue, object newValue)
			: base(property.Name)
		{
			Property = property;
			OldValue = oldValue;
			NewValue = newValue;
		}

		public ObjectProperty Property { get; private set; }

		public object OldValue { get; private set; }

		public object NewValue { get; private set; }

		/// <summary>
		/// Set by a handler to keep the old value.
		/// </summary>
		public bool Cancel { get; set; }
	}

	public class ObjectPropertyChangedEventArgs : System.ComponentModel.PropertyChangedEventArgs
	{
		public ObjectPropertyChangedEventArgs(ObjectProperty property, object oldValue, object newValue)
			: base(property.Name)
		{
			Property = property;
			OldValue = oldValue;
			NewValue = newValue;
		}

		public ObjectProperty Property { get; private set; }

		public object OldValue { get; private set; }

		public object NewValue { get; private set; }
	}
}
