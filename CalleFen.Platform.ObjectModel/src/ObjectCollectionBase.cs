#region Using directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
#endregion

namespace CalleFen.Platform.ObjectModel
{
	/// <summary>
	/// Представляет сгенерированную коллекцию объектов.
	/// </summary>
	/// <typeparam name="T">Тип объектов в коллекции.</typeparam>
	public abstract class ObjectCollectionBase<T> : IEnumerable<T>, IObjectWithParent, IObjectSet, INotifyCollectionChanged, IInitializable where T : ObjectBase
	{
		private int count;
		private ObjectCollectionItemsGettingDelegate itemsGettingDelegate;

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the ObjectCollection class.
		/// </summary>
		protected ObjectCollectionBase()
			: this(null)
		{
			// -1 is the sentinel for "not loaded", and IsInitialized relies on it.
			this.count = -1;
		}

		/// <summary>
		/// Initializes a new instance of the ObjectCollection class.
		/// </summary>
		protected ObjectCollectionBase(ObjectCollectionInitializationData initialData)
		{
			this.count = -1;
			if (initialData != null)
			{
				this.itemsGettingDelegate = initialData.ItemsGettingDelegate;
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the count of objects in the collection.
		/// </summary>
		public int Count
		{
			get
			{
				EnsureInitialized();
				return count;
			}
		}

		#endregion

		/// <summary>
		/// Gets a value indicating whether the collection is initialized by storage object items.
		/// </summary>
		public bool IsInitialized
		{
			get { return count != -1; }
		}

		/// <summary>
		/// See <see cref="IEnumerable{T}.GetEnumerator()"/>
		/// </summary>
		/// <returns></returns>
		public abstract IEnumerator<T> GetEnumerator();

		#region IEnumerable Members

		/// <summary>
		/// See <see cref="IEnumerable.GetEnumerator"/>
		/// </summary>
		/// <returns></returns>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		#endregion

		#region IObjectWithParent Members

		/// <summary>
		/// See <see cref="IObjectWithParent.Parent"/>
		/// </summary>
		object IObjectWithParent.Parent { get; set; }

		#endregion

		#region IObjectSet Members

		/// <summary>
		/// See <see cref="IObjectSet.AddObject"/>.
		/// </summary>
		void IObjectSet.AddObject(ObjectBase objectInstance)
		{
			AddItem((T)objectInstance);
		}

		/// <summary>
		/// See <see cref="IObjectSet.RemoveObject"/>.
		/// </summary>
		bool IObjectSet.RemoveObject(ObjectBase objectInstance)
		{
			return RemoveItem((T)objectInstance);
		}

		#endregion

		/// <summary>
		/// Ensures the collection initialized from storage.
		/// </summary>
		protected virtual void EnsureInitialized()
		{
			// Only the loading step is locked; the rest of the collection is not.
			lock (this)
			{
				if (IsInitialized)
					return;

				if (this.itemsGettingDelegate != null)
				{
					// The delegate's items are parented while CreateCollection enumerates them.
					// The delegate is cleared only after the collection has loaded successfully,
					// so a failed load can be retried.
					count = this.CreateCollection(GetCollectionItems(itemsGettingDelegate()));
					this.itemsGettingDelegate = null;
				}
				else
				{
					count = this.CreateCollection(null);
				}
			}
		}

		/// <summary>
		/// Checks, whether it is ok to add the item to the collection.
		/// </summary>
		protected bool CheckIfCanAdd(T item)
		{
			EnsureInitialized();

			// An object may belong to only one parent; adding an item that already has one throws
			// instead of returning false.
			if (ObjectHelper.GetObjectParent(item) != null)
				throw OMError.ObjectAlreadyHasParent(item);

			return true;
		}

		/// <summary>
		/// Checks, whether it is ok to remove the item from the collection.
		/// </summary>
		protected bool CheckIfCanRemove(T item)
		{
			EnsureInitialized();

			// An item not owned by this collection is skipped silently, and the caller gets false.
			return ObjectHelper.GetObjectParent(item) == this;
		}

		/// <summary>
		/// Adds an item and invokes collection changed event
		/// </summary>
		/// <param name="item">Object to add</param>
		protected virtual void AddItem(T item)
		{
			CheckIfCanAdd(item);

			ObjectHelper.SetObjectParent(item, this);

			ObjectStateService objectStateService = GetObjectStateService() as ObjectStateService;
			if (objectStateService != null)
			{
				objectStateService.TrackAddedObject(item);
			}

			// Loading is forced before count++ so the increment is not applied to the -1 sentinel.
			EnsureInitialized();

			count++;
			OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item));
		}

		/// <summary>
		/// Removes the specified item and invokes collection changed event
		/// </summary>
		/// <param name="item">Object to remove</param>
		/// <returns>
		///  <c>true</c> if object successfully removed; otherwise, <c>false</c>.
		/// </returns>
		protected virtual bool RemoveItem(T item)
		{
			if (CheckIfCanRemove(item))
			{
				ObjectStateService objectStateService = GetObjectStateService() as ObjectStateService;
				if (objectStateService != null)
				{
					objectStateService.TrackDeletedObject(item);
				}

				EnsureInitialized();

				count--;
				OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item));

				return true;
			}

			return false;
		}

		/// <summary>
		/// Adds an item and invokes collection changed event. No tracking
		/// </summary>
		/// <param name="item">Object to add</param>
		protected virtual void AddItemWithoutTracking(T item)
		{
			if (CheckIfCanAdd(item))
			{
				EnsureInitialized();

				count++;
				ObjectHelper.SetObjectParent(item, this);

				OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item));
			}
		}

		/// <summary>
		/// Removes the specified item and invokes collection changed event. No tracking
		/// </summary>
		/// <param name="item">Object to remove</param>
		/// <returns>
		///  <c>true</c> if object successfully removed; otherwise, <c>false</c>.
		/// </returns>
		protected virtual bool RemoveItemWithoutTracking(T item)
		{
			if (CheckIfCanRemove(item))
			{
				EnsureInitialized();

				count--;
				ObjectHelper.SetObjectParent(item, null);

				OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item));

				return true;
			}

			return false;
		}

		/// <summary>
		/// Clears the collection items.
		/// </summary>
		protected virtual void ClearItems()
		{
			// Only tracking and the count change here; derived classes clear the underlying
			// storage after this call returns. Items keep their parent.
			foreach (T item in this)
			{
				ObjectStateService objectStateService = GetObjectStateService() as ObjectStateService;				
				if (objectStateService != null)
				{
					objectStateService.TrackDeletedObject(item);
				}

				EnsureInitialized();

				count--;
			}

			// One Reset event replaces a Remove event for each item.
			OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
		}

		/// <summary>
		/// Creates the underlying collection.
		/// </summary>
		/// <returns>Count of object in collection.</returns>
		protected abstract int CreateCollection(IEnumerable<T> items);

		/// <summary>
		/// Raises the CollectionChanged event.
		/// </summary>
		/// <param name="e">CollectionChangedEventArgs</param>
		protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
		{
			if (CollectionChanged != null)
				CollectionChanged(this, e);
		}

		private IEnumerable<T> GetCollectionItems(IEnumerable enumerable)
		{
			foreach (T item in enumerable)
			{
				ObjectHelper.SetObjectParent(item, this);
				yield return item;
			}
		}

		/// <summary>
		/// Gets object state service
		/// </summary>
		/// <returns>Instance of state service</returns>
		protected IObjectStateService GetObjectStateService()
		{
			IObjectWithParent thisObject = this;
			if (thisObject.Parent != null)
			{
				IObjectWithState parent = (IObjectWithState)thisObject.Parent;
				if (parent.ObjectState != null)
				{
					// The collection is tracked only while its parent object is attached to a
					// context.
					return (ObjectStateService)parent.ObjectState.Context.GetService<IObjectStateService>();
				}
			}

			return null;
		}

		#region Events

		/// <summary>
		/// See <see cref="INotifyCollectionChanged.CollectionChanged"/>
		/// </summary>
		public event NotifyCollectionChangedEventHandler CollectionChanged;

		#endregion
	}
}
