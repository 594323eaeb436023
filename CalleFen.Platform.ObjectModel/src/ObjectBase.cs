/*
 * Stores an object's property values in a list of slots sorted by property index and reads and
 * writes them through registered ObjectProperty descriptors. Reads go through GetPropertySlot and
 * ResolvePropertyValue, which may run a one-time initialization delegate, evaluate accessor
 * delegates, create empty collections, swap detached objects for attached ones or map ints to enum
 * members, and then cache the result in the slot. Writes validate dates, resolve Guids to objects,
 * raise a cancellable PropertyChanging, store the value, report it to the state service and raise
 * PropertyChanged. Attached ObjectState drives change tracking and reference resolution, and
 * SetPropertyValue keeps the parent links of collection values current.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlTypes;
using System.Linq;
using System.Reflection;

#endregion

namespace CalleFen.Platform.ObjectModel
{
	/// <summary>
	/// Provides an implementation of the notion object in the object model.
	/// </summary>
	/// <threadsafety static="true" instance="false" />
	public abstract class ObjectBase : IDisposable, IObjectWithState, IObjectWithParent, INotifyPropertyChanging, INotifyPropertyChanged, IComparable
	{
		#region Fields

		/// <summary>
		/// Keys under which the two property events keep their handlers in the shared
		/// EventHandlerList.
		/// </summary>
		private static readonly object EventPropertyChanging = new object();
		private static readonly object EventPropertyChanged = new object();
		/// <summary>
		/// Bounds of the SqlDateTime range, filled once by the static constructor and used by
		/// ValidateDateTime.
		/// </summary>
		private static readonly DateTime maxDateTime;
		private static readonly DateTime minDateTime;

		/// <summary>
		/// Created on first use by Events, and dropped again by Dispose.
		/// </summary>
		private EventHandlerList events;
		/// <summary>
		/// Kept sorted by PropertyIndex in ascending order so FindPropertySlot can binary-search
		/// it; every insert goes to the position that search reports.
		/// </summary>
		private List<ObjectPropertySlot> properties;
		/// <summary>
		/// Deferred source of initial values; GetPropertySlot runs it at most once, on the first
		/// slot lookup that misses.
		/// </summary>
		private ObjectInitializationDelegate initializationDelegate;

		#endregion

		static ObjectBase()
		{
			maxDateTime = SqlDateTime.MaxValue.Value;
			minDateTime = SqlDateTime.MinValue.Value;
		}

		/// <summary>
		/// Initializes a new instance of the ObjectBase class.
		/// </summary>
		protected ObjectBase()
			: this(null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the ObjectBase class.
		/// </summary>
		protected ObjectBase(ObjectInitializationData initialData)
		{
			// With no initial data the object starts with no slots and no delegate, and every
			// property reads its default.
			if (initialData != null)
			{
				// Slots are filled without setting Changed, so initial values do not count as
				// edits.
				this.InitializeProperties(initialData.Values);
				this.initializationDelegate = initialData.InitializationDelegate;
			}
		}

		private List<ObjectPropertySlot> Properties
		{
			get
			{
				if (this.properties == null)
					this.properties = new List<ObjectPropertySlot>();

				return this.properties;
			}
		}

		#region Events

		/// <summary>
		/// Gets event handler list.
		/// </summary>
		protected EventHandlerList Events
		{
			get
			{
				// Created lazily so objects with no subscribers never allocate a handler list.
				if (this.events == null)
				{
					this.events = new EventHandlerList();
				}

				return this.events;
			}
		}

		/// <summary>
		/// Occurs when an property is changing.
		/// </summary>
		public event PropertyChangingEventHandler PropertyChanging
		{
			add { this.Events.AddHandler(EventPropertyChanging, value); }
			remove { this.Events.RemoveHandler(EventPropertyChanging, value); }
		}

		/// <summary>
		/// Occurs when an property is changed.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged
		{
			add { this.Events.AddHandler(EventPropertyChanged, value); }
			remove { this.Events.RemoveHandler(EventPropertyChanged, value); }
		}

		#endregion

		#region Dispose pattern

		/// <summary>
		/// See <see cref="IDisposable.Dispose"/>.
		/// </summary>
		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Dispose managed and unmanaged resources.
		/// </summary>
		/// <param name="disposing">If true, dispose managed and unmanaged resources; otherwise only dispose unmanaged resources.</param>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				// After disposal a later subscribe or raise goes through Events, which creates a
				// fresh list.
				if (this.events != null)
				{
					this.events.Dispose();
					this.events = null;
				}
			}
		}

		#endregion

		#region IObjectWithState Members

		/// <summary>
		/// Null while the object is detached; the reset methods then do nothing, and GetObjectId
		/// throws.
		/// </summary>
		ObjectState IObjectWithState.ObjectState { get; set; }

		#endregion

		#region IObjectWithParent Members

		object IObjectWithParent.Parent { get; set; }

		#endregion

		#region Methods

		/// <summary>
		/// Specifies whether the specified property has a value.
		/// </summary>
		public bool HasValue(ObjectProperty property)
		{
			// Searches only the slots already present, without running the initialization
			// delegate. It is true only after GetValue or SetValue has marked the slot Accessed.
			int propertySlotIndex = this.FindPropertySlot(property);
			return propertySlotIndex > -1 && this.Properties[propertySlotIndex].Accessed;
		}

		/// <summary>
		/// Gets the value of the specified property.
		/// </summary>
		public object GetValue(string propertyName)
		{
			if (string.IsNullOrEmpty(propertyName))
				throw Error.ArgumentNull("propertyName");

			Type type = this.GetType();
			// The lookup uses the runtime type, so names registered on derived classes resolve.
			ObjectProperty property = ObjectProperty.GetByName(type, propertyName);

			if (property == null)
				throw OMError.PropertyNotRegistered(propertyName, type);

			return this.GetValue(property);
		}

		/// <summary>
		/// Gets the value of the specified property.
		/// </summary>
		public object GetValue(ObjectProperty property)
		{
			if (property == null)
				throw Error.ArgumentNull("property");

			if (!ObjectProperty.IsRegistered(GetType(), property))
				throw OMError.PropertyNotRegistered(property.Name, property.OwnerType);

			object propertyValue;

			// With create false, reading a property does not add a slot unless resolution produces
			// a value worth caching.
			ObjectPropertySlot propertySlot = this.GetPropertySlot(property, false);
			if (propertySlot == null)
			{
				propertyValue = property.DefaultValue;
				// If the default resolves, for example to a new empty collection, a slot is
				// created and the value stored. It is flagged Changed only when the resolved value
				// is non-null.
				if (this.ResolvePropertyValue(property.PropertyType, ref propertyValue))
				{
					propertySlot = this.GetPropertySlot(property, true);
					this.SetPropertyValue(propertySlot, propertyValue, propertyValue != null);
				}
			}
			else
			{
				propertyValue = propertySlot.PropertyValue;
				// The resolved value replaces the stored one, so an accessor delegate is evaluated
				// once and its result is kept, without setting Changed.
				if (this.ResolvePropertyValue(property.PropertyType, ref propertyValue))
				{
					this.SetPropertyValue(propertySlot, propertyValue);
				}
			}

			if (propertySlot != null)
				propertySlot.Accessed = true;

			return propertyValue;
		}

		/// <summary>
		/// Gets the value of the specified property as <typeparamref name="T"/>.
		/// </summary>
		public T GetValue<T>(ObjectProperty property)
		{
			// A null result for a non-nullable value type T fails on unboxing, and a mismatched
			// type throws InvalidCastException.
			return (T)GetValue(property);
		}

		/// <summary>
		/// Gets a reference value of the specified property.
		/// </summary>
		public Guid? GetReferenceValue(ObjectProperty property)
		{
			if (property == null)
				throw Error.ArgumentNull("property");

			if (!ObjectProperty.IsRegistered(GetType(), property))
				throw OMError.PropertyNotRegistered(property.Name, property.OwnerType);

			// A property with no slot yields null without consulting its default.
			ObjectPropertySlot propertySlot = this.GetPropertySlot(property, false);
			if (propertySlot == null)
			{
				return null;
			}

			// Throws when the stored value is not a null, an accessor delegate, an object
			// reference or an attached object.
			return this.ResolvePropertyReference(propertySlot);
		}

		/// <summary>
		/// Checks whether value of the specified property was changed after last resetting of change flags.
		/// </summary>
		public bool ValueChanged(ObjectProperty property)
		{
			if (property == null)
				throw Error.ArgumentNull("property");

			if (!ObjectProperty.IsRegistered(GetType(), property))
				throw OMError.PropertyNotRegistered(property.Name, property.OwnerType);

			ObjectPropertySlot propertySlot = this.GetPropertySlot(property, false);
			// A property that was never written, or whose flags were reset, reports false.
			return propertySlot != null && propertySlot.Changed;
		}

		/// <summary>
		/// Sets the value of the specified property.
		/// </summary>
		public void SetValue(ObjectProperty property, object value)
		{
			if (property == null)
				throw Error.ArgumentNull("property");

			if (!ObjectProperty.IsRegistered(GetType(), property))
				throw OMError.PropertyNotRegistered(property.Name, property.OwnerType);

			if (!ValidateDateTime(property, value))
			{
				throw new ArgumentOutOfRangeException("value", "Must be correct SqlDateTime and OleAut date (from 1/1/1753 to 12/31/9999)");
			}

			// A Guid assigned to an object-typed property is replaced by the matching object from
			// the context; on a detached object it becomes null.
			if (value is Guid && typeof(ObjectBase).IsAssignableFrom(property.PropertyType))
			{
				var state = ObjectHelper.GetObjectState(this);
				value = state != null
							? state.Context.GetObject(property.PropertyType, (Guid)value)
							: null;
			}

			ObjectPropertySlot propertySlot = this.GetPropertySlot(property, true);
			propertySlot.Accessed = true;

			// The current value is resolved first, so the old value compared and reported is the
			// materialized one rather than a pending delegate.
			object propertyValue = propertySlot.PropertyValue;
			if (this.ResolvePropertyValue(property.PropertyType, ref propertyValue))
			{
				this.SetPropertyValue(propertySlot, propertyValue);
			}

			// Equal values raise no events and record nothing, though the slot has still been
			// created and marked Accessed.
			if (!object.Equals(propertyValue, value))
			{
				var e = new ObjectPropertyChangingEventArgs(property, propertyValue, value);
				this.OnPropertyChanging(e);
				// A PropertyChanging handler can set Cancel, which leaves the slot holding the old
				// value.
				if (!e.Cancel)
				{
					// The value is stored before tracking and PropertyChanged run, so handlers
					// already read the new value.
					this.SetPropertyValue(propertySlot, value, true);

					IObjectWithState thisObject = this;
					if (thisObject.ObjectState != null)
						((ObjectStateService)thisObject.ObjectState.Context.GetService<IObjectStateService>()).TrackModifiedObject(this, property, propertyValue, value);

					var args = new ObjectPropertyChangedEventArgs(property, propertyValue, value);
					this.OnPropertyChanged(args);
				}
			}
		}

		/// <summary>
		/// Resets the values of the properties to their originals.
		/// </summary>
		public void ResetToOriginalValues()
		{
			// Only properties that have a slot and an original value are restored. Others keep
			// their current value.
			ObjectState state = ((IObjectWithState)this).ObjectState;
			if (state == null)
				return;

			foreach (ObjectProperty item in ObjectProperty.GetRegistered(this.GetType()))
			{
				var slot = Properties.FirstOrDefault(s => s.PropertyIndex == item.Index);
				object originalValue;
				if (slot != null && state.TryGetOriginalValue(item, out originalValue))
				{
					// The value is assigned directly rather than through SetPropertyValue, so
					// collection parent links are not updated and no events are raised.
					slot.PropertyValue = originalValue;
					slot.Changed = false;
				}
			}
		}

		/// <summary>
		/// Resets the values of property change flags.
		/// </summary>
		public void ResetValueChangedFlags()
		{
			if (((IObjectWithState)this).ObjectState == null)
				return;

			foreach (ObjectProperty item in ObjectProperty.GetRegistered(this.GetType()))
			{
				// Linear search over the slots; properties that have no slot are skipped.
				var slot = Properties.FirstOrDefault(s => s.PropertyIndex == item.Index);
				if (slot != null)
					slot.Changed = false;
			}
		}

		/// <summary>
		/// Gets the id of this object from its object state.
		/// </summary>
		public virtual Guid GetObjectId()
		{
			// Detached objects have no id, so this throws instead of returning Guid.Empty.
			var objectState = ((IObjectWithState)this).ObjectState;
			if (objectState == null)
				throw new Exception("Object state is null. Unable to get object id");
			return objectState.Reference.Id;
		}

		/// <summary>
		/// Moves collection ownership: an outgoing collection loses its parent and an incoming one
		/// is parented to this object. When changed is false, Changed is left as it was and is
		/// never cleared here.
		/// </summary>
		private void SetPropertyValue(ObjectPropertySlot propertySlot, object newValue, bool changed = false)
		{
			object oldValue = propertySlot.PropertyValue;
			if (oldValue != null && TypeHelper.IsCollectionType(oldValue.GetType()))
				ObjectHelper.SetObjectParent(oldValue, null);

			if (newValue != null && TypeHelper.IsCollectionType(newValue.GetType()))
				ObjectHelper.SetObjectParent(newValue, this);

			propertySlot.PropertyValue = newValue;
			if (changed)
				propertySlot.Changed = true;
		}

		private ObjectPropertySlot GetPropertySlot(ObjectProperty property, bool create)
		{
			// On a miss the initialization delegate may supply the slot, so the search is repeated
			// after it runs.
			int index = this.FindPropertySlot(property);
			if (index < 0)
			{
				this.EnsurePropertiesInitialized();
				index = this.FindPropertySlot(property);
			}

			if (index >= 0)
			{
				return this.Properties[index];
			}

			if (!create)
			{
				return null;
			}

			ObjectPropertySlot propertySlot = new ObjectPropertySlot(property.Index);
			// A miss returns the complement of the insertion point. With slot indexes [2,5,9] and
			// target 6 the search ends with lower = 2 and returns ~2 = -3; ~(-3) = 2 inserts
			// before 9, which keeps the order.
			this.Properties.Insert(~index, propertySlot);

			// A new slot starts from the property default and counts as changed only when that
			// default is non-null.
			this.SetPropertyValue(propertySlot, property.DefaultValue, property.DefaultValue != null);

			return propertySlot;
		}

		private int FindPropertySlot(ObjectProperty property)
		{
			int lower = 0;
			int uppder = this.Properties.Count - 1;
			while (lower <= uppder)
			{
				// Midpoint of the remaining range; lower and uppder narrow until the target is
				// found or the range is empty.
				int index = (uppder + lower) / 2;
				ObjectPropertySlot item = this.Properties[index];
				if (item.PropertyIndex == property.Index)
				{
					return index;
				}

				if (item.PropertyIndex < property.Index)
				{
					lower = index + 1;
				}
				else
				{
					uppder = index - 1;
				}
			}

			// For any lower of zero or more the complement is negative, which separates a miss
			// from a found index.
			return ~lower;
		}

		private void InitializeProperties(ObjectPropertyValueCollection values)
		{
			Type type = this.GetType();
			// A name that is not registered throws. A name that already has a slot is ignored, so
			// the first value for each property wins.
			foreach (ObjectPropertyValue value in values)
			{
				ObjectProperty property = ObjectProperty.GetByName(type, value.Name);
				if (property == null)
					throw OMError.PropertyNotRegistered(value.Name, type);

				int index = FindPropertySlot(property);
				if (index < 0)
				{
					ObjectPropertySlot propertySlot = new ObjectPropertySlot(property.Index);
					Properties.Insert(~index, propertySlot);

					SetPropertyValue(propertySlot, value.Value);
				}
			}
		}

		private void EnsurePropertiesInitialized()
		{
			// The delegate is cleared after it runs, so later misses do not call it again; its
			// values only add slots that are still missing.
			if (this.initializationDelegate != null)
			{
				ObjectInitializationDelegateArgs args = new ObjectInitializationDelegateArgs(this);
				this.initializationDelegate(args);
				this.initializationDelegate = null;

				this.InitializeProperties(args.Values);
			}
		}

		private bool ResolvePropertyValue(Type propertyType, ref object propertyValue)
		{
			// An accessor delegate is replaced by its result. If the result is null but the
			// delegate reports a non-empty Guid id, false keeps the delegate in the slot so the
			// reference stays readable. A null result with Guid.Empty returns true and stores
			// null.
			var accessorDelegate = propertyValue as ObjectPropertyAccessorDelegate;
			if (accessorDelegate != null)
			{
				propertyValue = accessorDelegate(new ObjectPropertyAccessorDelegateArgs(this));
				if (propertyValue == null)
				{
					object id = accessorDelegate(new ObjectPropertyAccessorDelegateArgs(this, true));
					if (id is Guid && (Guid)id != Guid.Empty)
					{
						return false;
					}
				}
				return true;
			}

			// A missing collection is created on demand; the true argument allows a non-public
			// parameterless constructor.
			if (propertyValue == null && TypeHelper.IsCollectionType(propertyType))
			{
				propertyValue = Activator.CreateInstance(propertyType, true);
				return true;
			}

			ObjectBase valueObject = propertyValue as ObjectBase;
			if (valueObject != null)
			{
				ObjectState thisState = ((IObjectWithState)this).ObjectState;
				ObjectState state = ((IObjectWithState)valueObject).ObjectState;
				// A detached object held by an attached owner is swapped for the context's
				// instance with the same id.
				if (thisState != null && state != null && (thisState.Flags & ObjectStateFlags.Attached) != 0 && (state.Flags & ObjectStateFlags.Attached) == 0)
				{
					ObjectContext context = thisState.Context;
					propertyValue = context.GetObject(valueObject.GetType(), context.GetObjectRef(valueObject).Id);
					return true;
				}
			}

			if (propertyValue is int && propertyType.IsEnum)
			{
				// Maps a stored int to the matching enum member by its position in GetEnumValues,
				// or converts it directly when no declared member matches.
				int index = propertyType.GetEnumValues().Cast<int>().ToList().IndexOf((int)propertyValue);
				propertyValue = index >= 0
									? propertyType.GetEnumValues().GetValue(index)
									: Enum.ToObject(propertyType, (int)propertyValue);
				return true;
			}

			// False tells callers to leave the slot as it is.
			return false;
		}

		private Guid? ResolvePropertyReference(ObjectPropertySlot slot)
		{
			object propertyValue = slot.PropertyValue;
			if (propertyValue == null)
			{
				return null;
			}

			ObjectPropertyAccessorDelegate propertyDelegate = propertyValue as ObjectPropertyAccessorDelegate;
			if (propertyDelegate != null)
			{
				// The second accessor argument asks the delegate for the referenced id instead of
				// the object.
				return (Guid)propertyDelegate(new ObjectPropertyAccessorDelegateArgs(this, true));
			}

			IObjectRef objectRef = propertyValue as IObjectRef;
			if (objectRef != null)
			{
				return objectRef.Id;
			}

			ObjectBase objectBase = propertyValue as ObjectBase;
			if (objectBase != null)
			{
				ObjectState thisState = ((IObjectWithState)this).ObjectState;
				ObjectState state = ((IObjectWithState)objectBase).ObjectState;

				// The object's id is read only when both objects have state and this one is
				// attached; otherwise control falls through to the throw.
				if (thisState != null && state != null && (thisState.Flags & ObjectStateFlags.Attached) != 0)
					return thisState.Context.GetObjectRef(objectBase).Id;
			}

			throw new Exception("Not reference property");
		}

		private bool ValidateDateTime(ObjectProperty property, object dateVal)
		{
			// Only DateTime, DateTime? and object properties are checked, and any value that is
			// not a DateTime passes.
			if (!(property.PropertyType == typeof(DateTime) || property.PropertyType == typeof(DateTime?) || property.PropertyType == typeof(object)))
				return true;

			if (!(dateVal is DateTime))
				return true;

			var dateTime = (DateTime)dateVal;
			if (dateTime < minDateTime || maxDateTime < dateTime)
			{
				return false;
			}

			try
			{
				// ToOADate throws for dates OLE Automation cannot represent; the catch turns that
				// into a rejection.
				dateTime.ToOADate();
			}
			catch
			{
				return false;
			}

			return true;
		}

		#endregion

		#region Event dispatching

		/// <summary>
		/// Raises <see cref="E:PropertyChanging"/> event.
		/// </summary>
		protected virtual void OnPropertyChanging(ObjectPropertyChangingEventArgs e)
		{
			// Reading Events creates the list when it is null, so raising after Dispose works with
			// no handlers.
			var handler = (PropertyChangingEventHandler)Events[EventPropertyChanging];
			if (handler != null)
				handler(this, e);
		}

		/// <summary>
		/// Raises <see cref="E:PropertyChanged"/> event.
		/// </summary>
		protected virtual void OnPropertyChanged(ObjectPropertyChangedEventArgs e)
		{
			var handler = (PropertyChangedEventHandler)Events[EventPropertyChanged];
			if (handler != null)
				handler(this, e);
		}

		/// <summary>
		/// Raises <see cref="E:PropertyChanged"/> event.
		/// </summary>
		protected virtual void OnPropertyChanged(string propertyName)
		{
			// A null or empty name throws rather than raising an all-properties notification.
			if (string.IsNullOrEmpty(propertyName))
				throw Error.ArgumentOutOfRange("propertyName", propertyName);

			var handler = (PropertyChangedEventHandler)Events[EventPropertyChanged];
			if (handler != null)
				handler(this, new PropertyChangedEventArgs(propertyName));
		}

		#endregion

		#region IComparable Members

		int IComparable.CompareTo(object obj)
		{
			// Strings are compared only when ToString is overridden; otherwise it returns the type
			// name, the same as object.ToString, and the hash codes are subtracted instead.
			if (ToString() != base.ToString())
			{
				return ToString().CompareTo(obj == null ? string.Empty : obj.ToString());
			}

			return this.GetHashCode() - obj.GetHashCode();
		}

		#endregion
	}
}
