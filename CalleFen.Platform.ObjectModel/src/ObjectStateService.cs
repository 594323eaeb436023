/*
 * Tracks the state of every attached object in one of five dictionaries keyed by IObjectRef. The
 * dictionary is chosen from the state's flags with the priority Modified, Added, Deleted,
 * DeletedFromParent, and otherwise unmodified. Every transition removes the state first, then
 * changes its flags, then adds it back, because RemoveObjectState finds the dictionary from the
 * flags current at that moment. Changing flags first would leave a stale entry behind and make the
 * later Add fail on a duplicate key. AttachObject files objects as unmodified; the Track methods
 * move them and raise the events; ResetObjectStates returns accepted changes to unmodified.
 */
using System;
using System.Collections.Generic;

namespace CalleFen.Platform.ObjectModel
{
	internal sealed class ObjectStateService : IObjectStateService
	{
		private readonly ObjectContext context;

		/// <summary>
		/// Each dictionary holds the states whose highest-priority flag matches it, as decided by
		/// AddObjectState and RemoveObjectState.
		/// </summary>
		private readonly Dictionary<IObjectRef, ObjectState> unmodifiedObjects = new Dictionary<IObjectRef, ObjectState>();
		private readonly Dictionary<IObjectRef, ObjectState> modifiedObjects = new Dictionary<IObjectRef, ObjectState>();
		private readonly Dictionary<IObjectRef, ObjectState> addedObjects = new Dictionary<IObjectRef, ObjectState>();
		private readonly Dictionary<IObjectRef, ObjectState> deletedObjects = new Dictionary<IObjectRef, ObjectState>();
		private readonly Dictionary<IObjectRef, ObjectState> deletedFromParentObjects = new Dictionary<IObjectRef, ObjectState>();

		public ObjectStateService(ObjectContext context)
		{
			this.context = context;
		}

		public event EventHandler<ObjectEventArgs> ObjectAdded;
		
		public event EventHandler<ObjectEventArgs> ObjectDeleted;
		
		public event EventHandler<ObjectModifiedEventArgs> ObjectModified;
		
		#region IObjectStateService Interface

		/// <summary>
		/// Fails if the instance already carries a state. The new state has only Attached set, so
		/// it is filed in unmodifiedObjects.
		/// </summary>
		public ObjectState AttachObject(ObjectBase objectInstance, IObjectRef objectRef)
		{
			if (objectInstance == null)
				throw Error.ArgumentNull("objectInstance");
			if (objectRef == null)
				throw Error.ArgumentNull("objectRef");

			ObjectState objectState = ObjectHelper.GetObjectState(objectInstance);
			if (objectState != null)
				throw OMError.ObjectAlreadyAttached(objectInstance, objectRef);

			objectState = new ObjectState(context, objectInstance, objectRef);
			// The state is stored on the instance as well, which is what
			// GetObjectState(ObjectBase) and IsObjectAttached read.
			ObjectHelper.SetObjectState(objectInstance, objectState);

			objectState.SetFlags(ObjectStateFlags.Attached);

			AddObjectState(objectState);

			return objectState;
		}

		public void DetachObject(ObjectBase objectInstance)
		{
			if (objectInstance == null)
				throw Error.ArgumentNull("objectInstance");

			var objectState = GetObjectState(objectInstance);
			if (objectState == null)
				throw OMError.ObjectNotAttached(objectInstance);

			// Removal runs while the flags still point at the right dictionary, before the
			// instance loses its link to the state.
			RemoveObjectState(objectState);
			ObjectHelper.SetObjectState(objectInstance, null);
		}

		/// <summary>
		/// Searches the dictionaries in order and returns the first match; a reference in none of
		/// them yields null.
		/// </summary>
		public ObjectState GetObjectState(IObjectRef objectRef)
		{
			if (objectRef == null)
				throw Error.ArgumentNull("objectRef");

			ObjectState objectState;
			if (unmodifiedObjects.TryGetValue(objectRef, out objectState))
				return objectState;

			if (modifiedObjects.TryGetValue(objectRef, out objectState))
				return objectState;

			if (addedObjects.TryGetValue(objectRef, out objectState))
				return objectState;

			if (deletedObjects.TryGetValue(objectRef, out objectState))
				return objectState;

			if (deletedFromParentObjects.TryGetValue(objectRef, out objectState))
				return objectState;

			return null;
		}

		public ObjectState GetObjectState(ObjectBase objectInstance)
		{
			if (objectInstance == null)
				throw Error.ArgumentNull("objectInstance");

			// Reads the state held by the instance itself, not the dictionaries, so an object
			// dropped from tracking can still return a state here.
			return ObjectHelper.GetObjectState(objectInstance);
		}

		public bool HasChangedObjects()
		{
			// Unmodified states do not count as changes.
			return modifiedObjects.Count > 0 || addedObjects.Count > 0 || deletedObjects.Count > 0 || deletedFromParentObjects.Count > 0;
		}

		public bool IsObjectChanged(ObjectBase objectInstance)
		{
			var objectState = GetObjectState(objectInstance);

			// An object with no state is treated as new and therefore changed.
			bool added = (objectState == null) || ((objectState.Flags & ObjectStateFlags.Added) == ObjectStateFlags.Added);
			bool modified = (objectState != null) && ((objectState.Flags & ObjectStateFlags.Modified) == ObjectStateFlags.Modified);

			if (added || modified)
				return true;

			// Otherwise the object counts as changed when anything in its tree of children and
			// properties is changed.
			return HasModifiedObjects(objectInstance);
		}

		/// <summary>
		/// Возвращает список объектов в требуемом состоянии.
		/// </summary>
		/// <param name="flags">Набор флагов, указывающий требуемые состояния объектов.</param>
		/// <returns>Список объектов.</returns>
		public ObjectState[] GetObjectStates(ObjectStateFlags flags)
		{
			// Flags can be combined: Modified | Added returns the modified states followed by the
			// added ones. Unmodified states have no flag here and are never returned.
			var objectStates = new List<ObjectState>();
                                                                        
			if ((flags & ObjectStateFlags.Modified) == ObjectStateFlags.Modified)
				objectStates.AddRange(modifiedObjects.Values);

			if ((flags & ObjectStateFlags.Added) == ObjectStateFlags.Added)
				objectStates.AddRange(addedObjects.Values);

			if ((flags & ObjectStateFlags.Deleted) == ObjectStateFlags.Deleted)
				objectStates.AddRange(deletedObjects.Values);

			if ((flags & ObjectStateFlags.DeletedFromParent) == ObjectStateFlags.DeletedFromParent)
				objectStates.AddRange(deletedFromParentObjects.Values);

			return objectStates.ToArray();
		}

		public ObjectBase[] GetModifiedObjects(ObjectBase objectInstance)
		{
			var visitor = new ObjectCollectVisitor();
			// Accepts unattached or changed objects. As a side effect, each deleted object whose
			// parent is the visited item is added to the result, so deleted children are reported
			// under the tree being walked.
			visitor.Predicate = delegate(ObjectBase item)
			{
				var state = GetObjectState(item);
				if (state != null && deletedObjects != null)
				{
					foreach (IObjectRef objectRef in deletedObjects.Keys)
					{
						var deletedObject = context.GetObject(objectRef);
						if (!visitor.ContainsObject(deletedObject))
						{
							// GetParent searches upward from the deleted object for an ancestor of
							// the item's type, which is compared with the item.
							if (item.Equals(ObjectHelper.GetParent(deletedObject, item.GetType())))
							{
								visitor.AddObject(deletedObject);
							}
						}
					}
				}
				return state == null || state.IsFlagSet(ObjectStateFlags.Modified | ObjectStateFlags.Added | ObjectStateFlags.Deleted | ObjectStateFlags.DeletedFromParent);
			};

			ObjectHelper.WalkObjectTreeDown(objectInstance, visitor, ObjectTreeWalkFlags.WalkChildren | ObjectTreeWalkFlags.WalkProperties);

			return visitor.Objects;
		}

		public bool HasModifiedObjects(ObjectBase objectInstance)
		{
			// Same predicate as GetModifiedObjects, but only whether any object matches is
			// returned.
			var visitor = new ObjectCollectVisitor();
			visitor.Predicate = delegate(ObjectBase item)
			{
				var state = GetObjectState(item);
				if (state != null && deletedObjects != null)
				{
					foreach (IObjectRef objectRef in deletedObjects.Keys)
					{
						var deletedObject = context.GetObject(objectRef);
						if (!visitor.ContainsObject(deletedObject))
						{
							if (item.Equals(ObjectHelper.GetParent(deletedObject, item.GetType())))
							{
								visitor.AddObject(deletedObject);
							}
						}
					}
				}
				return state == null || state.IsFlagSet(ObjectStateFlags.Modified | ObjectStateFlags.Added | ObjectStateFlags.Deleted | ObjectStateFlags.DeletedFromParent);
			};

			return ObjectHelper.TreeHasAnyObjects(objectInstance, visitor, ObjectTreeWalkFlags.WalkChildren | ObjectTreeWalkFlags.WalkProperties);
		}

		/// <summary>
		/// Moves a newly added object and its whole tree of children and properties into the added
		/// set. This happens only when it is a root or sits under an attached ancestor; an object
		/// in a detached tree stays untracked.
		/// </summary>
		public void TrackAddedObject(ObjectBase objectInstance)
		{
			// Disable attaching by some properties or children collection for objects which already has a parent

			if (NeedAttachOnAdd(objectInstance))
			{
				foreach (var childInstance in ObjectHelper.CollectObjectTreeDown(objectInstance, ObjectTreeWalkFlags.WalkChildren | ObjectTreeWalkFlags.WalkProperties))
				{
					// Objects already attached keep their current state and raise no event.
					if (IsObjectAttached(childInstance))
						continue;

					// Reuses a state the instance already carries, otherwise attaches it; the
					// checks below then require a clean Attached state before it becomes Added.
					var objectState = GetObjectState(childInstance) ?? AttachObject(childInstance, context.GetObjectRef(childInstance));

					objectState.RequireFlagsSet(ObjectStateFlags.Attached);
					objectState.RequireFlagsNotSet(ObjectStateFlags.Modified | ObjectStateFlags.Added | ObjectStateFlags.Deleted | ObjectStateFlags.DeletedFromParent);

					// modify state of object from unmodified collection to added collection
					RemoveObjectState(objectState);
					objectState.SetFlags(ObjectStateFlags.Added);
					// The timestamp lets ObjectStateTimestampComparer order states by when they
					// last changed.
					objectState.UpdateTimestamp();
					AddObjectState(objectState);

					if (ObjectAdded != null)
					{
						// The event fires once per newly added object and carries that object.
						var args = new ObjectEventArgs(childInstance);
						ObjectAdded(this, args);
					}
				}
			}
		}

		/// <summary>
		/// Deleting an Added object forgets it and its descendants entirely. Deleting a stored
		/// object marks it Deleted and its descendants DeletedFromParent. ObjectDeleted fires in
		/// both cases; untracked objects are ignored.
		/// </summary>
		public void TrackDeletedObject(ObjectBase objectInstance)
		{
			var objectState = GetObjectState(objectInstance);
			if (objectState != null)
			{
				objectState.RequireFlagsSet(ObjectStateFlags.Attached);
				objectState.RequireFlagsNotSet(ObjectStateFlags.Deleted);
				objectState.RequireFlagsNotSet(ObjectStateFlags.DeletedFromParent);

				if (objectState.IsFlagSet(ObjectStateFlags.Added))
				{
					TrackDeletedFromParentObjects(objectInstance);

					// Remove object from object collection if object is added and deleted
					RemoveObjectState(objectState);
					// After this the state sits in no dictionary, so a lookup by reference returns
					// null although the instance still holds the state.
					objectState.ClearFlags(ObjectStateFlags.Added);
				}
				else
				{
					TrackDeletedFromParentObjects(objectInstance);

					RemoveObjectState(objectState);
					// Modified outranks Deleted in the dictionary priority, so it is cleared to
					// file the state under deletedObjects.
					if (objectState.IsFlagSet(ObjectStateFlags.Modified))
						objectState.ClearFlags(ObjectStateFlags.Modified);
					objectState.SetFlags(ObjectStateFlags.Deleted);
					objectState.UpdateTimestamp();
					AddObjectState(objectState);
				}

				if (ObjectDeleted != null)
				{
					var args = new ObjectEventArgs(objectInstance);
					ObjectDeleted(this, args);
				}
			}
		}

		/// <summary>
		/// Visits descendants through child collections only, excluding the starting object itself.
		/// </summary>
		private void TrackDeletedFromParentObjects(ObjectBase objectInstance)
		{
			foreach (var childInstance in ObjectHelper.CollectObjectTreeDown(objectInstance, obj => obj != objectInstance, ObjectTreeWalkFlags.WalkChildren))
			{
				var childObjectState = GetObjectState(childInstance);
				if (childObjectState != null)
				{
					// Added children were never stored, so they are simply dropped from tracking.
					if (childObjectState.IsFlagSet(ObjectStateFlags.Added))
					{
						// Remove object from object collection if object is added and deleted
						RemoveObjectState(childObjectState);
					}
					else
					{
						RemoveObjectState(childObjectState);
						if (childObjectState.IsFlagSet(ObjectStateFlags.Modified))
							childObjectState.ClearFlags(ObjectStateFlags.Modified);
						// Stored children are filed under DeletedFromParent, separate from the
						// explicitly deleted root.
						childObjectState.SetFlags(ObjectStateFlags.DeletedFromParent);
						childObjectState.UpdateTimestamp();
						AddObjectState(childObjectState);
					}
				}
			}
		}

		public void TrackLockedObject(ObjectBase objectInstance, bool permanently)
		{
			// Permanent locks are not tracked here; only temporary locks set a flag on the state.
			if (permanently)
				return;
			
			var objectState = GetObjectState(objectInstance);
			if (objectState != null)
			{
				objectState.RequireFlagsSet(ObjectStateFlags.Attached);
				objectState.TemporaryLocked = true;
			}
		}

		public void TrackUnlockedObject(ObjectBase objectInstance)
		{
			var objectState = GetObjectState(objectInstance);
			if (objectState != null)
			{
				objectState.RequireFlagsSet(ObjectStateFlags.Attached);
				objectState.TemporaryLocked = false;
			}
		}

		/// <summary>
		/// An unmodified object moves to modifiedObjects; an Added or already Modified object stays
		/// where it is. A null property changes only the state, with no original value recorded and
		/// no event raised.
		/// </summary>
		public void TrackModifiedObject(ObjectBase objectInstance, ObjectProperty property, object oldValue, object newValue)
		{
			var objectState = GetObjectState(objectInstance);
			if (objectState != null)
			{
				objectState.RequireFlagsNotSet(ObjectStateFlags.Deleted);
				objectState.RequireFlagsNotSet(ObjectStateFlags.DeletedFromParent);

				// IsFlagSet with two flags is used here to skip objects that already carry either
				// flag, such as Added ones, which remain in addedObjects.
				if (!objectState.IsFlagSet(ObjectStateFlags.Modified | ObjectStateFlags.Added))
				{
					RemoveObjectState(objectState);
					objectState.SetFlags(ObjectStateFlags.Modified);
					objectState.UpdateTimestamp();
					AddObjectState(objectState);
				}

				if (property != null)
				{
					// Records the value held before this change for the property.
					objectState.SetOriginalValue(property, oldValue);

					if (ObjectModified != null)
					{
						var args = new ObjectModifiedEventArgs(objectInstance, property, oldValue, newValue);
						ObjectModified(this, args);
					}
				}
			}
		}

		/// <summary>
		/// Each state is moved out of its changed dictionary, loses its change flag and original
		/// values, and is filed back as unmodified.
		/// </summary>
		public void ResetObjectStates(IEnumerable<ObjectState> objectStates)
		{
			foreach (var objectState in objectStates)
			{
				RemoveObjectState(objectState);

				if (objectState.IsFlagSet(ObjectStateFlags.Modified))
				{
					objectState.ClearFlags(ObjectStateFlags.Modified);
					objectState.ClearOriginalValues();
					AddObjectState(objectState);
				}
				else if (objectState.IsFlagSet(ObjectStateFlags.Added))
				{
					objectState.ClearFlags(ObjectStateFlags.Added);
					objectState.ClearOriginalValues();
					AddObjectState(objectState);
				}
				else if (objectState.IsFlagSet(ObjectStateFlags.Deleted) || objectState.IsFlagSet(ObjectStateFlags.DeletedFromParent))
				{
					if (objectState.IsFlagSet(ObjectStateFlags.Deleted))
						objectState.ClearFlags(ObjectStateFlags.Deleted);
					if (objectState.IsFlagSet(ObjectStateFlags.DeletedFromParent))
						objectState.ClearFlags(ObjectStateFlags.DeletedFromParent);
					objectState.ClearOriginalValues();
					AddObjectState(objectState);
				}
			}
		}

		#endregion

		/// <summary>
		/// Dictionary.Add throws on a duplicate key, so a state must be removed before it is added
		/// again under the same reference.
		/// </summary>
		private void AddObjectState(ObjectState objectState)
		{
			Dictionary<IObjectRef, ObjectState> collection;
			if (objectState.IsFlagSet(ObjectStateFlags.Modified))
				collection = modifiedObjects;
			else if (objectState.IsFlagSet(ObjectStateFlags.Added))
				collection = addedObjects;
			else if (objectState.IsFlagSet(ObjectStateFlags.Deleted))
				collection = deletedObjects;
			else if (objectState.IsFlagSet(ObjectStateFlags.DeletedFromParent))
				collection = deletedFromParentObjects;
			else
				collection = unmodifiedObjects;

			// Each dictionary is locked on its own; only these writes take the lock.
			lock (collection)
			{
				collection.Add(objectState.Reference, objectState);
			}
		}

		/// <summary>
		/// Must be called before the flags change, since the flags pick the dictionary to remove
		/// from.
		/// </summary>
		private void RemoveObjectState(ObjectState objectState)
		{
			Dictionary<IObjectRef, ObjectState> collection;
			if (objectState.IsFlagSet(ObjectStateFlags.Modified))
				collection = modifiedObjects;
			else if (objectState.IsFlagSet(ObjectStateFlags.Added))
				collection = addedObjects;
			else if (objectState.IsFlagSet(ObjectStateFlags.Deleted))
				collection = deletedObjects;
			else if (objectState.IsFlagSet(ObjectStateFlags.DeletedFromParent))
				collection = deletedFromParentObjects;
			else
				collection = unmodifiedObjects;

			lock (collection)
			{
				collection.Remove(objectState.Reference);
			}
		}

		private bool NeedAttachOnAdd(ObjectBase objectInstance)
		{
			// A parentless object is a root and is always tracked when added.
			if (ObjectHelper.GetObjectParent(objectInstance) == null)
				return true;

			// add object with parent need attached
			if (FindAttachedParent(objectInstance) != null)
				return true;

			return false;
		}

		private ObjectBase FindAttachedParent(ObjectBase objectInstance)
		{
			// Searches up the object tree for an attached object using IsObjectAttached.
			return ObjectHelper.SearchObjectTreeUp(objectInstance, IsObjectAttached);
		}

		private bool IsObjectAttached(ObjectBase objectInstance)
		{
			var objectState = GetObjectState(objectInstance);
			return objectState != null && objectState.IsFlagSet(ObjectStateFlags.Attached);
		}

		/// <summary>
		/// Re-keys a state in each of the four changed-state dictionaries.
		/// </summary>
		internal void UpdateObjectReference(IObjectRef oldObjectRef, IObjectRef newObjectRef)
		{
			UpdateObjectReference(addedObjects, oldObjectRef, newObjectRef);
			UpdateObjectReference(modifiedObjects, oldObjectRef, newObjectRef);
			UpdateObjectReference(deletedObjects, oldObjectRef, newObjectRef);
			UpdateObjectReference(deletedFromParentObjects, oldObjectRef, newObjectRef);
		}

		private static void UpdateObjectReference(Dictionary<IObjectRef, ObjectState> dictionary, IObjectRef oldObjectRef, IObjectRef newObjectRef)
		{
			lock (dictionary)
			{
				ObjectState objectState;
				// A reference found in no dictionary leaves everything unchanged.
				if (dictionary.TryGetValue(oldObjectRef, out objectState))
				{
					dictionary.Remove(oldObjectRef);
					// With a new reference the state moves to the new key; with null it is removed
					// and all its flags are cleared.
					if (newObjectRef != null)
					{
						dictionary.Add(newObjectRef, objectState);

						// попытка корректно обновить состояние объекта,
						// обновление состояния объекта должно отсылать событие на подписчиков ObjectContext
						objectState.Reference = newObjectRef;
					}
					else
					{
						// если не указана новая ссылка, то нужно корректно завершить возращение состояния объекта
						objectState.ClearFlags(objectState.Flags);
					}
				}
			}
		}
	}
}
