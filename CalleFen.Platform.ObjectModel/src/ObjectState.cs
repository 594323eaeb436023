using System;
using System.Collections.Generic;
using System.Threading;

namespace CalleFen.Platform.ObjectModel
{
	/// <summary>
	/// The state an object context keeps for one attached object: its reference, its flags, the
	/// values its properties had before the first change since the last accept, and a timestamp
	/// of the last state change that orders saving and rollback.
	/// </summary>
	public sealed class ObjectState
	{
		private static long lastTimestamp;

		private Dictionary<ObjectProperty, object> originalValues;

		internal ObjectState(ObjectContext context, ObjectBase instance, IObjectRef reference)
		{
			if (context == null)
				throw Error.ArgumentNull("context");
			if (instance == null)
				throw Error.ArgumentNull("instance");
			if (reference == null)
				throw Error.ArgumentNull("reference");

			Context = context;
			Instance = instance;
			Reference = reference;
			UpdateTimestamp();
		}

		public ObjectContext Context { get; private set; }

		public ObjectBase Instance { get; private set; }

		public IObjectRef Reference { get; internal set; }

		public ObjectStateFlags Flags { get; private set; }

		/// <summary>
		/// Grows with every state change of any object, so equal values never occur.
		/// </summary>
		public long Timestamp { get; private set; }

		public bool TemporaryLocked { get; set; }

		/// <summary>
		/// True when any of the given flags is set.
		/// </summary>
		public bool IsFlagSet(ObjectStateFlags flags)
		{
			return (Flags & flags) != 0;
		}

		public bool IsNew()
		{
			return IsFlagSet(ObjectStateFlags.Added);
		}

		public void SetFlags(ObjectStateFlags flags)
		{
			Flags |= flags;
		}

		public void ClearFlags(ObjectStateFlags flags)
		{
			Flags &= ~flags;
		}

		/// <summary>
		/// Throws unless all of the given flags are set.
		/// </summary>
		public void RequireFlagsSet(ObjectStateFlags flags)
		{
			if ((Flags & flags) != flags)
				throw OMError.InvalidObjectState(Flags);
		}

		/// <summary>
		/// Throws when any of the given flags is set.
		/// </summary>
		public void RequireFlagsNotSet(ObjectStateFlags flags)
		{
			if (IsFlagSet(flags))
				throw OMError.InvalidObjectState(Flags);
		}

		/// <summary>
		/// Keeps the first value given for a property, so the original survives later changes.
		/// </summary>
		public void SetOriginalValue(ObjectProperty property, object value)
		{
			if (property == null)
				throw Error.ArgumentNull("property");

			if (originalValues == null)
				originalValues = new Dictionary<ObjectProperty, object>();
			if (!originalValues.ContainsKey(property))
				originalValues.Add(property, value);
		}

		public bool TryGetOriginalValue(ObjectProperty property, out object value)
		{
			value = null;
			return originalValues != null && originalValues.TryGetValue(property, out value);
		}

		public void ClearOriginalValues()
		{
			originalValues = null;
		}

		public void UpdateTimestamp()
		{
			Timestamp = Interlocked.Increment(ref lastTimestamp);
		}

		/// <summary>
		/// A detached copy: later changes to either state do not show in the other.
		/// </summary>
		public ObjectState Clone()
		{
			var clone = (ObjectState)MemberwiseClone();
			if (originalValues != null)
				clone.originalValues = new Dictionary<ObjectProperty, object>(originalValues);
			return clone;
		}
	}
}
