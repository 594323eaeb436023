using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace CalleFen.Platform.ObjectModel
{
	/// <summary>
	/// Walks the object tree. An object in a collection has the collection as its parent, and a
	/// collection has the object holding it; a root object has no parent.
	/// </summary>
	public static class ObjectHelper
	{
		/// <summary>
		/// The nearest ancestor of type <typeparamref name="T"/>, or null.
		/// </summary>
		public static T GetParent<T>(this object instance) where T : class
		{
			return (T)GetParent(instance, typeof(T));
		}

		/// <summary>
		/// The nearest ancestor that is an instance of the given type, or null.
		/// </summary>
		public static object GetParent(object instance, Type parentType)
		{
			if (parentType == null)
				throw Error.ArgumentNull("parentType");

			for (object parent = GetObjectParent(instance); parent != null; parent = GetObjectParent(parent))
			{
				if (parentType.IsInstanceOfType(parent))
					return parent;
			}
			return null;
		}

		internal static object GetObjectParent(object instance)
		{
			var child = instance as IObjectWithParent;
			return child != null ? child.Parent : null;
		}

		internal static void SetObjectParent(object instance, object parent)
		{
			var child = instance as IObjectWithParent;
			if (child != null)
				child.Parent = parent;
		}

		internal static void ClearObjectParent(object instance)
		{
			SetObjectParent(instance, null);
		}

		internal static ObjectState GetObjectState(ObjectBase instance)
		{
			return ((IObjectWithState)instance).ObjectState;
		}

		internal static void SetObjectState(ObjectBase instance, ObjectState state)
		{
			((IObjectWithState)instance).ObjectState = state;
		}

		internal static void ClearObjectState(ObjectBase instance)
		{
			SetObjectState(instance, null);
		}

		/// <summary>
		/// The nearest ancestor object, skipping collections, or null.
		/// </summary>
		internal static ObjectBase GetParentObjectBase(object instance)
		{
			return (ObjectBase)GetParent(instance, typeof(ObjectBase));
		}

		/// <summary>
		/// The root of the tree above the instance, or null when the instance has no parent.
		/// </summary>
		internal static ObjectBase GetTopParentObjectBase(object instance)
		{
			ObjectBase top = null;
			for (ObjectBase parent = GetParentObjectBase(instance); parent != null; parent = GetParentObjectBase(parent))
				top = parent;
			return top;
		}

		/// <summary>
		/// The nearest ancestor object that matches, or null.
		/// </summary>
		internal static ObjectBase SearchObjectTreeUp(ObjectBase instance, Func<ObjectBase, bool> predicate)
		{
			for (ObjectBase parent = GetParentObjectBase(instance); parent != null; parent = GetParentObjectBase(parent))
			{
				if (predicate(parent))
					return parent;
			}
			return null;
		}

		/// <summary>
		/// The loaded collections that the instance holds.
		/// </summary>
		internal static IObjectWithParent[] GetDirectChildren(ObjectBase instance)
		{
			return GetPropertyValues(instance, ObjectTreeWalkFlags.WalkChildren)
				.OfType<IObjectWithParent>()
				.Where(child => child.Parent == instance)
				.ToArray();
		}

		/// <summary>
		/// Visits the instance, then the objects below it in pre-order, each once, until the visitor
		/// returns false. Only values already loaded are followed.
		/// </summary>
		internal static void WalkObjectTreeDown(ObjectBase instance, IObjectVisitor visitor, ObjectTreeWalkFlags flags)
		{
			Walk(instance, visitor.Visit, flags, new HashSet<ObjectBase>());
		}

		/// <summary>
		/// Walks until the visitor has collected an object, and tells whether it did.
		/// </summary>
		internal static bool TreeHasAnyObjects(ObjectBase instance, ObjectCollectVisitor visitor, ObjectTreeWalkFlags flags)
		{
			bool found = false;
			Walk(instance, item =>
				{
					visitor.Visit(item);
					found = visitor.Objects.Length > 0;
					return !found;
				}, flags, new HashSet<ObjectBase>());
			return found;
		}

		internal static ObjectBase[] CollectObjectTreeDown(ObjectBase instance, ObjectTreeWalkFlags flags)
		{
			return CollectObjectTreeDown(instance, item => true, flags);
		}

		internal static ObjectBase[] CollectObjectTreeDown(ObjectBase instance, Func<ObjectBase, bool> predicate, ObjectTreeWalkFlags flags)
		{
			var visitor = new ObjectCollectVisitor(predicate);
			WalkObjectTreeDown(instance, visitor, flags);
			return visitor.Objects;
		}

		private static bool Walk(ObjectBase instance, Func<ObjectBase, bool> visit, ObjectTreeWalkFlags flags, HashSet<ObjectBase> visited)
		{
			if (instance == null || !visited.Add(instance))
				return true;

			if (!visit(instance))
				return false;

			foreach (object value in GetPropertyValues(instance, flags))
			{
				var objectValue = value as ObjectBase;
				if (objectValue != null)
				{
					if (!Walk(objectValue, visit, flags, visited))
						return false;
					continue;
				}

				// Items of a collection that was never loaded are not read.
				var initializable = value as IInitializable;
				if (initializable != null && !initializable.IsInitialized)
					continue;

				foreach (ObjectBase item in ((IEnumerable)value).Cast<ObjectBase>().ToArray())
				{
					if (!Walk(item, visit, flags, visited))
						return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Values of the collection properties (WalkChildren) and object properties
		/// (WalkProperties) that are loaded.
		/// </summary>
		private static IEnumerable<object> GetPropertyValues(ObjectBase instance, ObjectTreeWalkFlags flags)
		{
			foreach (ObjectProperty property in ObjectProperty.GetRegistered(instance.GetType()))
			{
				bool wanted =
					((flags & ObjectTreeWalkFlags.WalkChildren) != 0 && TypeHelper.IsCollectionType(property.PropertyType)) ||
					((flags & ObjectTreeWalkFlags.WalkProperties) != 0 && TypeHelper.IsObjectType(property.PropertyType));

				if (wanted && instance.HasValue(property))
				{
					object value = instance.GetValue(property);
					if (value != null)
						yield return value;
				}
			}
		}
	}
}
