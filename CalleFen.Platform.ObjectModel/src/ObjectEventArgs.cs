/*
 * Event arguments that carry the object or objects an event concerns; the cancelable variant lets
 * a handler set Cancel to stop the operation, and the modification variant adds the changed
 * property with its old and new values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace CalleFen.Platform.ObjectModel
{
	public class ObjectEventArgs : EventArgs
	{
		public ObjectEventArgs(ObjectBase objectInstance)
		{
			Object = objectInstance;
		}

		public ObjectBase Object { get; private set; }
	}

	public class ObjectsEventArgs : EventArgs
	{
		public ObjectsEventArgs(List<ObjectBase> objectInstances)
		{
			// The caller's list itself is kept, not a copy, so later changes to it show through.
			ObjectInstances = objectInstances;
		}

		public List<ObjectBase> ObjectInstances { get; private set; }
	}

	public class ObjectsCancelEventArgs : CancelEventArgs
	{
		public ObjectsCancelEventArgs(List<ObjectBase> objectInstances)
		{
			ObjectInstances = objectInstances;
		}

		public List<ObjectBase> ObjectInstances { get; private set; }
	}

	public class ObjectModifiedEventArgs : ObjectEventArgs
	{
		public ObjectModifiedEventArgs(ObjectBase objectInstance, ObjectProperty property, object oldValue, object newValue)
			: base(objectInstance)
		{
			// Values are stored as passed; nothing checks that they differ.
			Property = property;
			OldValue = oldValue;
			NewValue = newValue;
		}

		public ObjectProperty Property { get; private set; }

		public object OldValue { get; private set; }

		public object NewValue { get; private set; }
	}
}
