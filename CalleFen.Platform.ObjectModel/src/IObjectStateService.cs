/*
 * Declares attaching and detaching objects for tracking, state queries by instance or by
 * reference, change checks, and recording of a property's old and new values, with events for
 * objects added, deleted or modified.
 */
using System;

namespace CalleFen.Platform.ObjectModel
{
	/// <summary>
	/// Tracks states of the objects.
	/// </summary>
	public interface IObjectStateService
	{
		event EventHandler<ObjectEventArgs> ObjectAdded;
		event EventHandler<ObjectEventArgs> ObjectDeleted;
		event EventHandler<ObjectModifiedEventArgs> ObjectModified;

		ObjectState AttachObject(ObjectBase objectInstance, IObjectRef objectRef);
		void DetachObject(ObjectBase objectInstance);
		ObjectState GetObjectState(ObjectBase objectInstance);
		bool HasChangedObjects();
		bool IsObjectChanged(ObjectBase objectInstance);
		ObjectState GetObjectState(IObjectRef objectRef);
		ObjectBase[] GetModifiedObjects(ObjectBase objectInstance);
		void TrackModifiedObject(ObjectBase objectInstance, ObjectProperty property, object oldValue, object newValue);
	}
}
