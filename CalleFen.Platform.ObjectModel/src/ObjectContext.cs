namespace CalleFen.Platform.ObjectModel
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.ComponentModel.Design;
  using System.Linq;
  using CalleFen.Platform.Data.Metadata;
  using CalleFen.Platform.ObjectModel.Mapping;
  using CalleFen.Platform.ObjectModel.Persistence;
  using CalleFen.Platform.ObjectModel.Search;
  using CalleFen.Platform.StorageServer;
  using CalleFen.Platform.Tracing;

  /// <summary>	
  /// Provides an object context 
  /// </summary>
  /// <remarks>	
  /// ObjectContext instances are the services provider. The service contains one persistent service
  /// which corresponds to the store where the objects is fetched.<br/>
  /// In addition the object context is the main part of object unit of work implementation. 
  /// </remarks>
  /// <example>
  /// The ObjectContext instance can be obtained from ObjectModelService
  /// <code>  
  /// ObjectContext context = objectModelService.GetContext();  
  /// </code>  
  /// </example>
  public sealed class ObjectContext :
                                          IDisposable,
                                          IServiceContainer,
                                          IObjectContext,
                                          ILockManager
  {
    /// <summary>
    /// IDispose implementation flag
    /// </summary>
    private bool disposed;
        
    /// <summary>
    /// Contains context local services
    /// </summary>
    /// <remarks>
    /// services variable should not be readonly, because it is should be closed and sets to null.
    /// </remarks>
    private ServiceContainer services;

    /// <summary>
    /// Represents the lock object for thread-safe ObjectContext instance using.
    /// </summary>
    static private object lockObject = new Object();

    /// <summary>
    /// Initialize a new instance of the ObjectContext class
    /// </summary>
    /// <param name="parentProvider">Paren context</param>
    /// <remarks>
    /// A new service container is getting created.
    /// The container contains an instance of ServiceFactoryRegistry, ObjectMapperFactoryRegistry,
    /// ObjectStateService, ObjectInfoService
    /// </remarks>
    public ObjectContext(IServiceProvider parentProvider)
    {
      // Lookups that miss this local container fall through to parentProvider before the factory
      // registries are tried.
      services = new ServiceContainer(parentProvider);

      // ServiceFactoryRegistry is registered first because every later FindService miss and every
      // IObjectInfoService lookup reads its Factories list.
      this.AddService(typeof(IServiceFactoryRegistry), new ServiceFactoryRegistry());
      this.AddService(typeof(IObjectMapperFactoryRegistry), new ObjectMapperFactoryRegistry(this));
      this.AddService(typeof(IObjectStateService), new ObjectStateService(this));
      this.AddService(typeof(IObjectInfoService), new ObjectInfoService(this));
    }

#region Local Static Services

    /// <summary>
    /// Gets the persistent store of current objuect context
    /// </summary>
    internal IPersistentStore PersistentStore
    {
      // Throws through GetService when no IPersistentStore has been added, so one must be supplied
      // through AddService<IPersistentStore> before any save, search or UserAccount call.
      get { return this.GetService<IPersistentStore>(); }
    }

    /// <summary>
    /// Gets the current objuect state service
    /// </summary>
    internal ObjectStateService ObjectStateService
    {
      // The cast needs the concrete class. The constructor registers one, and the private
      // AddService never replaces a service that is already present.
      get { return (ObjectStateService)this.GetService<IObjectStateService>(); }
    }

    /// <summary>
    /// Gets the current objuect mapper factory registry instance
    /// </summary>
    internal ObjectMapperFactoryRegistry ObjectMapperFactoryRegistry
    {
      get { return (ObjectMapperFactoryRegistry)this.GetService<IObjectMapperFactoryRegistry>(); }
    }

    /// <summary>
    /// Gets the current service factory registry instance
    /// </summary>
    internal ServiceFactoryRegistry ServiceFactoryRegistry
    {
      get { return (ServiceFactoryRegistry)this.GetService<IServiceFactoryRegistry>(); }
    }

#endregion Local Static Services		
		
    /// <summary>
    /// Gets the actions list object
    /// </summary>
    /// <remarks>
    /// If actionlist object is not defined then new ObjectActionsList instance will be assigned to the the actionsList
    /// </remarks>
    public ObjectActionsList ActionsList
    {
      get
      {
        // Created on first read. Setting the property to null makes the next read start a fresh,
        // empty list.
        return _actionsList ?? (_actionsList = new ObjectActionsList());
      }
      set
      {
        _actionsList = value;
      }
    }

    private ObjectActionsList _actionsList;
		
#region Events

    /// <summary>
    /// Represents the events, that handles the object context disposing..
    /// </summary>
    public event EventHandler Disposed;

    /// <summary>
    /// Represents the Disposed event
    /// </summary>
    private void OnDisposed()
    {
      // Raised from Dispose before the service container is torn down, so handlers can still
      // resolve services.
      if (Disposed != null)
      {
        Disposed(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// Represents the events, that handles the accepting of the object cancellation event
    /// </summary>
    public event EventHandler<ObjectCancelEventArgs> AcceptingObject;

    /// <summary>
    /// Represents the AcceptingObject  event raise
    /// </summary>
    /// <param name="args">contains args for event such as object instance and cancellation attribute</param>
    /// <returns>whether hte event was cancelled</returns>
    private bool OnAcceptingObject(ObjectCancelEventArgs args)
    {
      // Returns true when the operation may go on, that is, when no handler set Cancel. With no
      // subscribers the initial Cancel value of args decides.
      if (AcceptingObject != null)
      {
        AcceptingObject(this, args);
      }
      return !args.Cancel;
    }

    /// <summary>
    /// Represents the events, that handles the accepting of the object event
    /// </summary>
    public event EventHandler<ObjectEventArgs> AcceptedObject;

    /// <summary>
    /// Represents the AcceptedObject  event raise
    /// </summary>
    /// <param name="args">contains args for event, such as the object instance</param>
    private void OnAcceptedObject(ObjectEventArgs args)
    {
      if (AcceptedObject != null)
      {
        AcceptedObject(this, args);
      }
    }

    /// <summary>
    /// Represents the events, that handles the accepting of the object list cancellation event 
    /// </summary>
    public event EventHandler<ObjectsCancelEventArgs> AcceptingObjects;

    /// <summary>
    /// Represents the AcceptingObjects  event raise
    /// </summary>
    /// <param name="args">contains args for event such as object list instance and cancellation attribute</param>
    /// <returns>whether the event was cancelled</returns>
    private bool OnAcceptingObjects(ObjectsCancelEventArgs args)
    {
      if (AcceptingObjects != null)
      {
        AcceptingObjects(this, args);
      }
      return !args.Cancel;
    }

    /// <summary>
    /// Represents the events, that handles the accepting of the object list event
    /// </summary>
    public event EventHandler<ObjectsEventArgs> AcceptedObjects;

    /// <summary>
    /// Represents the AcceptedObjects  event raise
    /// </summary>
    /// <param name="args">contains args for event, such as the list of objects instances</param>
    private void OnAcceptedObjects(ObjectsEventArgs args)
    {
      if (AcceptedObjects != null)
      {
        AcceptedObjects(this, args);
      }
    }

    /// <summary>
    /// Represents the events, that handles the object context accepting cancellation event
    /// </summary>
    public event EventHandler<CancelEventArgs> Accepting;

    /// <summary>
    /// Represents the Accepting event raise
    /// </summary>
    /// <param name="args">contains args for event such as cancellation attribute</param>
    /// <returns>whether the event was cancelled</returns>
    private bool OnAccepting(CancelEventArgs args)
    {
      // Callers pass CancelEventArgs(false), so with no subscribers this returns true and the
      // accept goes ahead.
      if (Accepting != null)
      {
        Accepting(this, args);
      }
      return !args.Cancel;
    }

    /// <summary>
    /// Represents the events, that handles the object context accepting event
    /// </summary>
    public event EventHandler Accepted;

    /// <summary>
    /// Represents the Accepted event raise
    /// </summary>
    /// <param name="eventArgs">contains args for event</param>
    private void OnAccepted(ObjectStatesEventArgs eventArgs)
    {
      if (Accepted != null)
      {
        Accepted(this, eventArgs);
      }
    }

    /// <summary>
    /// Represents the events, that handles the rolling back of the changes cancellation event 
    /// </summary>
    public event EventHandler<ObjectCancelEventArgs> BeforeRollbackObject;

    /// <summary>
    /// Represents the BeforeRollbackObject event raise event
    /// </summary>
    /// <param name="args">contains args for event such as cancellation attribute</param>
    /// <returns>whether the event was cancelled</returns>
    private bool OnBeforeRollbackObject(ObjectCancelEventArgs args)
    {
      if (BeforeRollbackObject != null)
      {
        BeforeRollbackObject(this, args);
      }
      return !args.Cancel;
    }

    /// <summary>
    /// Represents the events, that handles the rolling back of the changes of the object event
    /// </summary>
    public event EventHandler<ObjectEventArgs> RollbackObject;

    /// <summary>
    /// Represents the RollbackObject event raise
    /// </summary>
    /// <param name="args">contains args for event such as the object instance</param>
    private void OnRollbackObject(ObjectEventArgs args)
    {
      if (RollbackObject != null)
      {
        RollbackObject(this, args);
      }
    }

    /// <summary>
    /// Represents the events, that handles the rolling back of the changes for list of objects cancellation event
    /// </summary>
    public event EventHandler<ObjectsCancelEventArgs> BeforeRollbackObjects;

    /// <summary>
    /// Represents the BeforeRollbackObjects event raise event
    /// </summary>
    /// <param name="args">contains args for event such as cancellation attribute</param>
    /// <returns>whether the event was cancelled</returns>
    private bool OnBeforeRollbackObjects(ObjectsCancelEventArgs args)
    {
      if (BeforeRollbackObjects != null)
      {
        BeforeRollbackObjects(this, args);
      }
      return !args.Cancel;
    }

    /// <summary>
    /// Represents the events, that handles the rolling back of the changes of the list of objects event
    /// </summary>
    public event EventHandler<ObjectsEventArgs> RollbackObjects;

    /// <summary>
    /// Represents the RollbackObjects event raise
    /// </summary>
    /// <param name="args">contains args for event such as the list of objects instances</param>
    private void OnRollbackObjects(ObjectsEventArgs args)
    {
      if (RollbackObjects != null)
      {
        RollbackObjects(this, args);
      }
    }

    /// <summary>
    /// Represents the events, that handles the rolling back of the object context changes cancellation event 
    /// </summary>
    public event EventHandler<CancelEventArgs> BeforeRollback;

    /// <summary>
    /// Represents the BeforeRollback event raise event
    /// </summary>
    /// <param name="args">contains args for event such as cancellation attribute</param>
    /// <returns>whether the event was cancelled</returns>
    private bool OnBeforeRollback(CancelEventArgs args)
    {
      // Same rule as the other cancel raisers: a true result means no handler set Cancel and the
      // rollback proceeds.
      if (BeforeRollback != null)
      {
        BeforeRollback(this, args);
      }

      return !args.Cancel;
    }

    /// <summary>
    /// Represents the events, that handles the rolling back of the changes of the object context event
    /// </summary>
    public event EventHandler Rollback;

    /// <summary>
    /// Represents the Rollback event raise 
    /// </summary>
    private void OnRollback()
    {
      if (Rollback != null)
      {
        Rollback(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// Represents the events, that handles the refreshing the object 
    /// </summary>
    public event EventHandler<ObjectEventArgs> RefreshedObject;

    /// <summary>
    /// Represents the RefreshedObject event raise event
    /// </summary>
    /// <param name="args">contains args for event such as refreshed object instance</param>
    private void OnRefreshedObject(ObjectEventArgs args)
    {
      if (RefreshedObject != null)
      {
        RefreshedObject(this, args);
      }
    }
		
#endregion Events

#region IServiceContainer, IServiceProvider members

    /// <summary>
    /// Adds the specified service instance to the service container
    /// </summary>
    /// <typeparam name="T">Service type</typeparam>
    /// <param name="service">Service instance </param>        
    /// <exception cref="ArgumentException">if both callback and serviceInstance are null</exception>
    /// <exception cref="ArgumentException">if the service has previously not been added to the service container</exception>
    /// <exception cref="ArgumentException">if the service is already added to the service container</exception>
    /// <exception cref="InvalidOperationException">if the service container does not own this service and thus cannot promote it</exception>		
    /// <example>
    /// An additional service that is added to the object context through this method is 
    /// <see cref="CalleFen.Platform.Data.Metadata.IMetadataProvider">IMetadataProvider</see> or <see cref="IMetadataManager">IMetadataManager</see>
    /// </example>
    public void AddService<T>(T service)
    {
      // The check uses the static type argument, not the runtime type. A store passed through a
      // variable typed as its concrete class gives that class as T and is rejected, so the
      // interface must be named as T.
      if((typeof(T) != typeof(IMetadataProvider)) &&
        (typeof(T) != typeof(IMetadataManager)) &&
        (typeof(T) != typeof(IPersistentStore)))
      {
        throw Error.NotSupported("Interface {0} not supported", typeof(T).FullName);
      }
      // A second call for a service type that is already registered is ignored without error, and
      // the first instance stays.
      this.AddService(typeof(T), service);
    }

    /// <summary>
    /// Gets the service object of the specified type
    /// </summary>
    /// <typeparam name="T">The service type to seek</typeparam>
    /// <returns>typed reference to the service</returns>
    public T GetService<T>()
    {
      return (T)GetService(typeof(T));
    }

    /// <summary>
    /// Gets the service object of the specified type
    /// </summary>
    /// <param name="serviceType"> An Object that specifies the type of service object to get. </param>
    /// <exception cref="ArgumentNullException">if <paramref name="serviceType"/>is null</exception>
    /// <exception cref="OMException">if the service cannot be found</exception>
    /// <returns>reference to the service</returns>
    public object GetService(Type serviceType)
    {
      // Unlike FindService, a missing service is an exception here, not null.
      object service = this.FindService(serviceType);
      if (service == null)
      {
        throw OMError.UnsupportedObjectType(serviceType);
      }
      return service;
    }

    /// <summary>
    /// Finds the service object of the specified type
    /// </summary>
    /// <typeparam name="T">Service type to seek</typeparam>
    /// <returns>typed reference to the service</returns>        
    public T FindService<T>()
    {
      return (T)this.FindService(typeof(T));
    }

    /// <summary>
    /// Gets the service object of the specified type
    /// </summary>
    /// <param name="serviceType">An Object that specifies the type of service object to get. </param>
    /// <returns>reference to the service</returns>
    public object FindService(Type serviceType)
    {
      // A disposed context is only traced at this point. Because Dispose sets services to null,
      // the check below then throws.
      if (this.disposed)
      {
        System.Diagnostics.Trace.WriteLine(
            String.Format(
                "{0} : !!!!! Attempting to work with disposed ObjectContext StackTrace: {1}",
                DateTime.Now.ToString(),
                System.Environment.StackTrace));
      }
      
      if (serviceType == null)
      {
        throw new ArgumentNullException("serviceType");
      }
      if (this.services == null)
      {
        throw new ArgumentNullException("services");
      }
      
      try
      {
        object service = this.services.GetService(serviceType);                
        if (service != null)
        {
          // SelfRegisterExtensions runs on every lookup of this service, not only the first, and
          // is passed the factory list as it stands at that moment.
          if (serviceType == typeof(IObjectInfoService))
          {
            ((ObjectInfoService)(service)).SelfRegisterExtensions(ServiceFactoryRegistry.Factories);
          }
          return service;
        }

        // Factories are searched from last to first, so the most recently registered factory wins.
        // For example, with factories [A, B] that both supply a type, B's instance is used.
        for (int i = this.ServiceFactoryRegistry.Factories.Count - 1; i >= 0; i--)
        {
          var factory = (this.ServiceFactoryRegistry.Factories[i]);
          if (factory == null)
          {
            // A null entry in the factory list stops the whole lookup instead of being skipped.
            throw new ArgumentNullException(string.Format("factory: {0}", i));
          }
          service = factory.GetService(serviceType);
          if (service != null)
          {
            // The factory result is cached in the local container, so later lookups of the same
            // type never reach the factories again.
            this.AddService(serviceType, service);
            return service;
          }
        }
      }
      catch (Exception ex)
      {
        // Logs and rethrows with the original stack, so every failure still reaches the caller.
        Trace.TraceError(string.Format("Unable to find service: {0}", serviceType.FullName), ex);
        throw;
      }

      // Reached only when the local container, the parent provider and every factory return null.
      return null;
    }


    /// <summary>
    ///Adds the specified service to the service container.
    /// </summary>
    /// <param name="serviceType">The type of service to add. </param>
    /// <param name="callback">A callback object that is used to create the service. </param>
    /// <param name="promote">true if this service should be added to any parent service containers; otherwise, false. </param>
    /// <exception cref="ArgumentException">if both callback and serviceInstance are null</exception>
    /// <exception cref="ArgumentException">if the serviceType has previously not been added to the service container</exception>
    /// <exception cref="ArgumentException">if the service is already added to the service container</exception>
    /// <exception cref="InvalidOperationException">if the service container does not own this service and thus cannot promote it</exception>    
    void IServiceContainer.AddService(Type serviceType, ServiceCreatorCallback callback, bool promote)
    {
      this.services.AddService(serviceType, callback, promote);
    }

    /// <summary>
    /// Adds the specified service to the service container.
    /// </summary>
    /// <param name="serviceType">The type of service to add. </param>
    /// <param name="callback">A callback object that is used to create the service. </param>
    /// <exception cref="ArgumentException">if both callback and serviceInstance are null</exception>
    /// <exception cref="ArgumentException">if the serviceType has previously not been added to the service container</exception>
    /// <exception cref="ArgumentException">if the service is already added to the service container</exception>
    /// <exception cref="InvalidOperationException">it the service container does not own this service and thus cannot promote it</exception>    
    void IServiceContainer.AddService(Type serviceType, ServiceCreatorCallback callback)
    {
      this.services.AddService(serviceType, callback);
    }

    /// <summary>
    /// Adds the specified service to the service container.
    /// </summary>
    /// <param name="serviceType">The type of service to add. </param>
    /// <param name="serviceInstance">An instance of the service type to add. This object must implement or inherit from the type indicated by serviceType. </param>
    /// <param name="promote">true if this service should be added to any parent service containers; otherwise, false. </param>
    /// <exception cref="ArgumentException">if both callback and serviceInstance are null</exception>
    /// <exception cref="ArgumentException">if the serviceType has previously not been added to the service container</exception>
    /// <exception cref="ArgumentException">if the service is already added to the service container</exception>
    /// <exception cref="InvalidOperationException">if the service container does not own this service and thus cannot promote it</exception>    
    void IServiceContainer.AddService(Type serviceType, object serviceInstance, bool promote)
    {
      this.services.AddService(serviceType, serviceInstance, promote);
    }

    /// <summary>
    /// Adds the specified service to the service container.
    /// </summary>
    /// <param name="serviceType">The type of service to add. </param>
    /// <param name="serviceInstance">An instance of the service type to add. This object must implement or inherit from the type indicated by serviceType. </param>
    /// <exception cref="ArgumentException">if both callback and serviceInstance are null </exception>
    /// <exception cref="ArgumentException">if the serviceType has previously not been added to the service container</exception>
    /// <exception cref="ArgumentException">if the service is already added to the service container</exception>
    /// <exception cref="InvalidOperationException">if the service container does not own this service and thus cannot promote it</exception>    
    void IServiceContainer.AddService(Type serviceType, object serviceInstance)
    {
      this.services.AddService(serviceType, serviceInstance);
    }

    /// <summary>
    /// Removes the specified service type from the service container.
    /// </summary>
    /// <param name="serviceType">The type of service to remove. </param>
    /// <param name="promote">true if this service should be removed from any parent service containers; otherwise, false. </param>
    void IServiceContainer.RemoveService(Type serviceType, bool promote)
    {
      this.services.RemoveService(serviceType, promote);
    }

    /// <summary>
    /// Removes the specified service type from the service container.
    /// </summary>
    /// <param name="serviceType">The type of service to remove. </param>
    void IServiceContainer.RemoveService(Type serviceType)
    {
      this.services.RemoveService(serviceType);
    }

#endregion IServiceContainer, IServiceProvider members

    /// <summary>
    /// Closes the object context, clears local services instances
    /// </summary>
    public void Dispose()
    {
      // Dispose(true) may run only once. Later calls leave disposed true and raise no second
      // Disposed event.
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Closes the object context, clears local services instances
    /// </summary>
    /// <param name="disposing">Is context get disposed?</param>
    private void Dispose(bool disposing)
    {
      if (this.disposed == false)
      {
        if (disposing == true)
        {
          // Disposed is raised before the container is disposed and set to null. Services disposed
          // here cannot be used by anything that still holds this context.
          this.OnDisposed();
          if (this.services != null)
          {
            this.services.Dispose();
            this.services = null;
          }
        }
      }
      // disposed is set even when disposing is false, so a second call never releases services.
      this.disposed = true;
    }

#region Object Reference

    /// <summary>
    /// Retrieves a reference to a object instance via its unique ID and type.
    /// </summary>
    /// <param name="objectType">The object type</param>
    /// <param name="objectId">The object's Id</param>
    /// <returns>An Object instance</returns>
    /// <exception cref="ArgumentException">the objectType is not inherited from ObjectBase</exception>
    /// <exception cref="ArgumentNullException">the objectType equals null</exception>     
    public IObjectRef GetObjectRef(Type objectType, object objectId)
    {
      // Throws when objectType is null, is not an object type, or has no mapper. See
      // GetObjectMapper(Type).
      return this.GetObjectMapper(objectType).GetObjectRef(objectId);
    }

    /// <summary>
    /// Returns an reference to a instance of objectType based on the specified propertyStore 
    /// </summary>
    /// <param name="objectType">An objectType, its Id property and its inherited types are get used in generating sql query </param>
    /// <param name="propertyStore">Contains the objectType properties</param>
    /// <returns>An ObjectRef instance </returns>    
    /// <exception cref="ArgumentException">if specified propertyStore has no matching object id</exception>
    /// <exception cref="ArgumentException">if specified propertyStore has no matching TypeKey</exception>
    /// <exception cref="ArgumentNullException">if the specified propertyStore has no matching objectId</exception>
    /// <exception cref="ArgumentNullException">if the specified propertyStore has no matching TypeKey</exception>
    public IObjectRef GetObjectRef(Type objectType, PropertyStore propertyStore)
    {
      return this.GetObjectMapper(objectType).GetObjectRef(propertyStore);
    }

    /// <summary>
    /// Retrieves a strongly typed  object reference via its unique ID
    /// </summary>
    /// <typeparam name="T">The objects type</typeparam>
    /// <param name="objectId">The object's Id</param>
    /// <returns>An Object instance</returns>
    /// <exception ArgumentException="OMException">if the mapping for specified type is not provided</exception>    
    public ObjectRef<T> GetObjectRef<T>(Object objectId)
      where T : ObjectBase
    {
      return (ObjectRef<T>)this.GetObjectRef(typeof(T), objectId);
    }

    /// <summary>
    /// Returns an reference to a instance of <typeparamref name="T"/> based on the specified propertyStore 
    /// </summary>
    /// <typeparam name="T">The objects type</typeparam>
    /// <param name="propertyStore">Contains the properties of type <typeparamref name="T"/></param>
    /// <returns>An ObjectRef instance of  with specified type <typeparamref name="T"/></returns>    
    public ObjectRef<T> GetObjectRef<T>(PropertyStore propertyStore)
      where T : ObjectBase
    {
      return (ObjectRef<T>)GetObjectRef(typeof(T), propertyStore);
    }

    /// <summary>
    /// Returns a ObjectRef of given object instance 
    /// </summary>
    /// <typeparam name="T">The objects type</typeparam>
    /// <param name="objectInstance">the object</param>
    /// <returns>If it does not exist, creates a new one (even if object invinsible in current context)</returns>
    /// <exception cref="InvalidOperationException">if the given object has been deleted</exception>
    /// <exception cref="ArgumentNullException">if the object does not exit</exception>
    public ObjectRef<T> GetObjectRef<T>(T objectInstance)
      where T : ObjectBase
    {
      // The returned reference may be typed for a class derived from T, for example when the
      // instance was loaded through GetObject with a base type argument.
      IObjectRef result = GetObjectRef((ObjectBase)objectInstance);
      // Assumes the reference class has at least one generic argument. First() throws otherwise.
      var type = result.GetType().GetGenericArguments().First();
      if (typeof(T) == type)
      {
        return (ObjectRef<T>)result;
      }
      else if (typeof(T).IsAssignableFrom(type))
      {
        //this could happen when objectInstance 
        //was got like GetObject<ObjectBase>(typeof(T), objectId)
        return new ObjectRef<T>(result.Id);
      }
      else
      {
        // Here T is neither the reference's type nor a base of it, and the cast throws
        // InvalidCastException unless result is already an ObjectRef<T>.
        return (ObjectRef<T>)result;
      }
    }

    /// <summary>
    /// Returns a ObjectRef of given object instance
    /// </summary>
    /// <param name="objectInstance">the object</param>
    /// <returns>If it does not exist, creates a new one (even if object invinsible in current context)</returns>
    /// <exception cref="InvalidOperationException">if the given object has been deleted</exception>    
    /// <exception cref="ArgumentException">if the objects type is not inherited from ObjectBase</exception>
    /// <exception cref="ArgumentException">if the given object has not been deleted</exception>
    /// <exception cref="ArgumentNullException">if the object does not exit</exception>
    public IObjectRef GetObjectRef(ObjectBase objectInstance)
    {
      if (objectInstance == null)
      {
        throw Error.ArgumentNull("objectInstance");
      }

      // A tracked instance keeps the reference held in its state, so repeated calls return the
      // same reference object.
      var state = ObjectStateService.GetObjectState(objectInstance);
      if (state != null)
      {
        return state.Reference;
      }

      return this.GetObjectMapper(objectInstance.GetType()).GetObjectRef(objectInstance);
    }

#endregion Object Reference

#region Object

    /// <summary>
    /// Returns the instance of object from storage, that equals to specified parameters
    /// </summary>
    /// <param name="objectType">objectType that is returned, is type or base class of objectType</param>
    /// <param name="objectId">objectType that is returned, is type or base class of objectType </param>
    /// <param name="parameters">parameters for the obejct getting call</param>
    /// <returns>The instance of the object that is in database, or null</returns>
    public ObjectBase GetObject(Type objectType, object objectId, IDictionary<String, object> parameters)
    {
      var refCode = this.GetObjectRef(objectType, objectId);
      return this.GetObject(refCode, parameters);
    }

    /// <summary>
    /// Returns the instance of object from storage, that equals to specified parameters (objectType, objectId) 
    /// </summary>
    /// <param name="objectType">objectType that is returned, is type or base class of objectType</param>
    /// <param name="objectId">objectType that is returned, is type or base class of objectType </param>
    /// <returns>The instance of the object that is in database, or null</returns>
    public ObjectBase GetObject(Type objectType, object objectId)
    {
      var refCode = this.GetObjectRef(objectType, objectId);
      return this.GetObject(refCode);
    }

    /// <summary>
    /// Returns the instance of given objectType, based on specified propertyStore
    /// </summary>
    /// <param name="objectType">objectType that is returned, is type or base class of objectType</param>    
    /// <param name="propertyStore">Contains the objectType properties</param>
    /// <returns>The instance of the object that is in database, or null</returns>
    public ObjectBase GetObject(Type objectType, PropertyStore propertyStore)
    {
      var refCode = this.GetObjectRef(objectType, propertyStore);
      return this.GetObject(refCode, propertyStore);
    }

    /// <summary>
    /// Returns the instance of given objectType list, based on specified propertyStores
    /// </summary>
    /// <param name="objectType">objectType that is returned, is type or base class of objectType</param>    
    /// <param name="propertyStores">Contains the objectType properties</param>
    /// <returns>The instances of the object list that is in database, or null</returns>		
    public IEnumerable<ObjectBase> GetObjects(Type objectType, IEnumerable<PropertyStore> propertyStores)
    {
      // The query is lazy. Each enumeration calls GetObject again, and null stores are skipped,
      // not turned into null entries.
      return
        from store
        in propertyStores
        where store != null
        select GetObject(objectType, store);
    }
    
    /// <summary>
    /// Returns the instance of object from storage, that equals to specified parameters (objectType, objectId) 
    /// </summary>
    /// <param name="objectId">type objectType, that is returned</param>
    /// <param name="parameters">parameters for the object getting</param>
    /// <typeparam name="T">derived from objectBase</typeparam>
    /// <returns>The instance of the object that is in database, or null</returns>
    public T GetObject<T>(object objectId, IDictionary<String, object> parameters) where T : ObjectBase
    {
      // The cast throws InvalidCastException when the mapper loads an instance that is not a T. A
      // missing object gives null, which casts fine.
      IObjectRef refCode = this.GetObjectRef(typeof(T), objectId);
      return (T)this.GetObject(refCode, parameters);
    }

    /// <summary>
    /// Returns the instance of object from storage, that equals to specified parameters (objectType, objectId)
    /// </summary>
    /// <param name="objectId">typeof objectType that is returned</param>
    /// <typeparam name="T">derived from objectBase</typeparam>
    /// <returns>The instance of the object that is in database, or null</returns>    
    public T GetObject<T>(object objectId) where T : ObjectBase
    {
      IObjectRef refCode = this.GetObjectRef(typeof(T), objectId);
      return (T)this.GetObject(refCode);
    }

    /// <summary>
    /// Returns the instance of given objectType list, based on specified propertyStores 
    /// </summary>    
    /// <param name="propertyStores">Containgin the objectType properties</param>
    /// <typeparam name="T">derived from objectBase</typeparam>
    /// <returns>The instances of the object list that is in database, or null</returns>		
    public IEnumerable<T> GetObjects<T>(IEnumerable<PropertyStore> propertyStores) where T : ObjectBase
    {
      return this.GetObjects(typeof(T), propertyStores).Cast<T>();
    }

    /// <summary>
    /// Returns the instance of given objectType, based on specified propertyStores
    /// </summary>    
    /// <param name="propertyStore">Containgin the objectType properties</param>
    /// <typeparam name="T">derived from objectBase</typeparam>
    /// <returns>The instance of the object that is in database, or null</returns>  
    public T GetObject<T>(PropertyStore propertyStore)
      where T : ObjectBase
    {
      IObjectRef objectRef = this.GetObjectRef(typeof(T), propertyStore);
      return (T)this.GetObject(objectRef);
    }

    /// <summary>
    /// Returns the instance of given objectType, based on specified propertyStores
    /// </summary>    
    /// <param name="objectRef">The reference of the object</param>
    /// <typeparam name="T">derived from objectBase, of the type of objectRef </typeparam>
    /// <returns>The instance of the object that is in database, or null</returns>  
    public T GetObject<T>(ObjectRef<T> objectRef)
      where T : ObjectBase
    {
      return (T)this.GetObject((IObjectRef)objectRef);
    }

    /// <summary>
    /// Returns the instance of the object with the specified propertyStores
    /// </summary>
    /// <param name="objectRef">Contains the object properties</param>
    /// <returns>Instance of the object that is loaded in database, or null</returns>	
    public ObjectBase GetObject(IObjectRef objectRef)
    {
      // Loads with an empty parameter dictionary, never a null one.
      return this.GetObject(objectRef, new Dictionary<String, object>());
    }

    /// <summary>
    /// Load the object with the specified propertyStores 
    /// </summary>
    /// <param name="objectRef">The reference to the object</param>
    /// <param name="parameters">parameters for the object getting call</param>
    /// <returns>The instance of the object that is in database, or null</returns>
    public ObjectBase GetObject(IObjectRef objectRef, IDictionary<String, object> parameters)
    {
      // A null reference gives null, not an exception.
      if (objectRef == null)
        return null;
      // First check without the lock, so cached instances are returned without taking it.
      var result = this.ObjectStateService.GetObjectState(objectRef);

      if (result == null)
      {
        // Double-checked load. The state is read again under the lock so two threads asking for
        // the same reference attach only one instance.
        lock (this)
        {
          result = this.ObjectStateService.GetObjectState(objectRef);
          if (result == null)
          {
            var mapper = this.GetObjectMapper(objectRef.Type);
            // The existence check includes the cache. An object the store no longer has returns
            // null without loading or attaching anything.
            if (!mapper.ObjectExists(objectRef, true))
            {
              return null;
            }

            var instance = mapper.LoadObject(objectRef, parameters);
            // Attaching registers the instance, so the next call for this reference returns it
            // from the state service without touching the store.
            result = this.ObjectStateService.AttachObject(instance, objectRef);
            // A row loaded by its id gets the collection of its parent object as its parent, as
            // if it had been loaded through that collection.
            this.ResolveObjectParent(mapper, instance);
          }
        }
      }

      return result.Instance;
    }

    /// <summary>
    /// Returns the instance of given reference, based on specified propertyStores
    /// </summary>    
    /// <param name="objectRef">Specifies feference to an object</param>
    /// <param name="propertyStore">Containgin the objectType properties</param>    
    /// <returns>The instance of the object that is in database, or null</returns>     
    public ObjectBase GetObject(IObjectRef objectRef, PropertyStore propertyStore)
    {
      if (objectRef == null)
        return null;
      // Unlike the parameters overload, there is no lock and no existence check. The instance is
      // built from propertyStore alone and attached.
      var result = this.ObjectStateService.GetObjectState(objectRef);
      if (result == null)
      {
        var instance = this.GetObjectMapper(objectRef.Type).LoadObject(propertyStore);
        result = this.ObjectStateService.AttachObject(instance, objectRef);
      }

      return result.Instance;
    }

    /// <summary>
    /// Test whether the object exists
    /// </summary>
    /// <param name="objectInstance">Check wheather the object with given objectInstance id exists in database</param>
    /// <param name="checkCache">Check wheather the object with given objectInstance id exists in context cache</param>
    /// <returns true, if it exists in database, false, otherwise</returns>
    public bool ObjectExists<T>(T objectInstance, bool checkCache) where T : ObjectBase
    {
      if (objectInstance == null)
        return false;

      var objectRef = this.GetObjectRef(objectInstance);

      return this.ObjectExists(objectRef, checkCache);
    }

    /// <summary>
    /// Test whether the object exists
    /// </summary>
    /// <param name="objectRef">Check wheather the object with given Identifier exists in database</param>
    /// <param name="checkCache">Check wheather the object with given objectInstance id exists in context cache</param>
    /// <returns true, if it exists, false, otherwise</returns>
    public bool ObjectExists(IObjectRef objectRef, bool checkCache)
    {
      if (objectRef == null)
        return false;
      // Passing checkCache false asks the mapper to ignore cached state. RefreshObject uses that
      // to tell whether the store still holds the object.
      return this.GetObjectMapper(objectRef.Type).ObjectExists(objectRef, checkCache);
    }

    /// <summary>
    /// Update the instance of the object with the data from the database.
    /// This method refreshes the object from persistent storage 
    /// </summary>
    /// <param name="objectRef">The refferece to the object</param>
    /// <remarks>
    /// <para>For the existing ObjectInstance the instance of the objectType is set to existing</para>
    /// <para>If the object does not exists any more on the database then state of the ObjectInstance is set to NotExists</para>
    /// </remarks>
    public void RefreshObject(IObjectRef objectRef)
    {
      if (objectRef == null)
        throw Error.ArgumentNull("objectRef");

      // GetObject may load the object first. A reference the store no longer has gives null, and
      // then nothing is refreshed and no event is raised.
      var instance = this.GetObject(objectRef);
      if (instance != null)
      {
        this.GetObjectMapper(objectRef.Type).RefreshObject(instance);
        // Every object in the tree is detached after the refresh, so later GetObject calls find no
        // state for them and load fresh instances.
        foreach (var child in this.GetObjectTree(instance))
        {
          this.ObjectStateService.DetachObject(child);
        }
        this.OnRefreshedObject(new ObjectEventArgs(instance));
      }
    }

    /// <summary>
    /// Update the instance of the object with the data from the database.
    /// This method refreshes the object from persistent storage 
    /// </summary>
    /// <typeparam name="T">derived from ObjectBase</typeparam>    
    /// <param name="objectInstance">The instance of objectType to be updated</param>
    /// <remarks>
    /// <para>For the existing ObjectInstance the instance of the objectType is set to existing</para>
    /// <para>If the object does not exists any more on the database then state of the ObjectInstance is set to NotExists</para>
    /// </remarks>
    public void RefreshObject<T>(T objectInstance)
      where T : ObjectBase
    {
      if (objectInstance == null)
        throw Error.ArgumentNull("objectInstance");

      // Unlike the reference overload, this refreshes the given instance even when the context
      // does not track it.
      var objectRef = this.GetObjectRef(objectInstance);
      this.GetObjectMapper(objectRef.Type).RefreshObject(objectInstance);
      foreach (var child in this.GetObjectTree(objectInstance))
      {
        this.ObjectStateService.DetachObject(child);
      }
      this.OnRefreshedObject(new ObjectEventArgs(objectInstance));
    }

    /// <summary>
    /// Update the instance of the object with the data from the database.
    /// This method refreshes the object from persistent storage
    /// </summary>
    /// <typeparam name="T">derived from ObjectBase</typeparam>    
    /// <param name="objectInstance">The instance of objectType to be updated</param>
    /// <returns>false, if current object has changed its parent; otherwise, true</returns>
    /// <remarks>
    /// <para>For the existing ObjectInstance the instance of the objectType is set to existing</para>
    /// <para>If the object does not exists any more on the database then state of the ObjectInstance is set to NotExists</para>
    /// </remarks>
    public bool RefreshObject<T>(ref T objectInstance)
      where T : ObjectBase
    {
      // Uses the full object tree, so every object reached from the instance is detached before it
      // is reloaded.
      return 
        RefreshObject(ref objectInstance, GetObjectTree);
    }

    /// <summary>
    /// Update the instance of the object with the data from the database.
    /// This method refreshes the object from persistent storage
    /// </summary>
    /// <typeparam name="T">derived from ObjectBase</typeparam>    
    /// <param name="objectInstance">The instance of objectType to be updated</param>
    /// <param name="getObjectAndLinkedObjects">function, that returns linked objects</param>
    /// <returns>false, if current object has changed its parent; otherwise, true</returns>
    /// <remarks>
    /// <para>For the existing ObjectInstance the instance of the objectType is set to existing</para>
    /// <para>If the object does not exists any more on the database then state of the ObjectInstance is set to NotExists</para>
    /// </remarks>
    public bool RefreshObject<T>(ref T objectInstance, Func<T, IEnumerable<ObjectBase>> getObjectAndLinkedObjects)
      where T : ObjectBase
    {
      if (objectInstance == null)
        throw Error.ArgumentNull("objectInstance");

      var objectRef = this.GetObjectRef(objectInstance);
      // The state is read before the mapper refresh and before any detach, because both can change
      // what the state service holds.
      var objectState = this.ObjectStateService.GetObjectState(objectRef);
      this.GetObjectMapper(objectRef.Type).RefreshObject(objectInstance);

      // An object that was added and not yet saved has nothing in the store to reload. The
      // caller's variable is left unchanged and true is returned.
      if (objectState != null && objectState.IsFlagSet(ObjectStateFlags.Added))
      {
        return true;
      }

      // Children and the parent collection are read now, because once the instance is replaced
      // they can no longer be reached from a fresh instance.
      var objChildren = ObjectHelper.GetDirectChildren(objectInstance);
      // The parent must be an ObjectCollection<T>. Any other parent type makes this cast throw
      // InvalidCastException.
      var objectParent = (ObjectCollection<T>)ObjectHelper.GetObjectParent(objectInstance);
      var index = -1;
      var parentChanged = false;
      ObjectBase topParentObject = null;
      if (objectParent != null)
      {
        // The position is matched by object Id through ObjectEquals, not by instance identity. It
        // is found before detaching, while the references still come from tracked state.
        for (int i = 0; i < objectParent.Count; i++)
        {
          if (ObjectEquals(objectParent[i], objectInstance))
          {
            index = i;
            break;
          }
        }

        if (index < 0)
        {
          // Nothing has been detached yet when this throws, so the context is left as it was.
          throw Error.InvalidOperation("Object not found in it's parent collection");
        }
        // The top parent is captured before detaching, for the later ParentChanged check.
        topParentObject = ObjectHelper.GetTopParentObjectBase(objectInstance);
      }


      // Detaching makes the GetObject call below load a new instance from the store instead of
      // returning the cached one.
      foreach (var item in getObjectAndLinkedObjects(objectInstance))
      {
        this.ObjectStateService.DetachObject(item);
      }

      // Asks the store only, ignoring the cache. An object deleted in the store gives null here.
      var refereshedInstance = (this.ObjectExists(objectRef, false) 
        ? (T)this.GetObject(objectRef) 
        : default(T));

      if (objectParent != null)
      {
        // Only a reloaded object can have a changed parent. A deleted one leaves parentChanged
        // false.
        parentChanged = refereshedInstance != null
                        && this.ParentChanged(topParentObject,
                                                                (ObjectBase)ObjectHelper.GetObjectParent(objectParent),
                                                                refereshedInstance);

        if (refereshedInstance != null && !parentChanged)
        {
          // The new instance takes the old slot, so the collection order is kept.
          objectParent[index] = refereshedInstance;
          ObjectHelper.SetObjectParent(refereshedInstance, objectParent);
        }
        else
        {
          // A deleted object, or one that moved to another parent, is taken out of this collection
          // without tracking, so no delete is recorded. The caller then gets null.
          objectParent.RemoveWithoutTracking(objectInstance);
          refereshedInstance = null;
        }
      }

      // Children of the old instance are repointed to the new one, or to null when it is gone.
      foreach (IObjectWithParent child in objChildren)
      {
        child.Parent = refereshedInstance;
      }

      // Through the ref parameter the caller now holds the reloaded instance, or null if the
      // object was deleted or moved.
      objectInstance = refereshedInstance;

      this.OnRefreshedObject(new ObjectEventArgs(objectInstance));

      // Returns false only when the parent changed. A deleted object returns true with
      // objectInstance set to null, so callers must check for null as well.
      return !parentChanged;
    }

#endregion Object

#region Object Search

    /// <summary>
    /// Returns the instance of the first matching with <paramref name="query"/>
    /// </summary>
    /// <typeparam name="T">Derived from ObjectBase</typeparam>
    /// <param name="query">QueryObject specifing search patern</param>
    /// <returns>Matching object instance found in the store, otherwise null</returns>    
    public T FindObject<T>(QueryObject query)
      where T : ObjectBase
    {
      // FindObjects is lazy, so only the first result is turned into an instance.
      return FindObjects<T>(query).FirstOrDefault();
    }

    /// <summary>
    /// Returns the instance of the matching with <paramref name="query"/> object list
    /// </summary>
    /// <typeparam name="T">Derived form ObjectBase</typeparam>
    /// <param name="query">QueryObject object specifing search patern</param>
    /// <returns>Matching object instances found in the store</returns>    
    public IEnumerable<T> FindObjects<T>(QueryObject query)
      where T : ObjectBase
    {
      // Deferred: the store query runs when the result is enumerated, and again on each
      // enumeration. The query is first transformed by the mapper for T, and each row goes through
      // GetObject, so instances already tracked are reused.
      return
        from item
        in PersistentStore.FindObjects(this.GetObjectMapper(typeof(T)).TransformQuery(query))
        select GetObject(typeof(T), item)
          into instance
          select (T)instance;
    }
		
#endregion Object Search

#region Object Save

    /// <summary>
    /// Saves a object instance  to the database
    /// </summary>    
    /// <typeparam name="T">Derived from the ObjectBase</typeparam>
    /// <param name="objectInstance">The object instance to be saved</param>
    /// <returns>Object reference </returns>
    public ObjectRef<T> SaveObject<T>(T objectInstance) where T : ObjectBase
    {
      IObjectRef objectRef = this.SaveObject((ObjectBase)objectInstance);
      ObjectRef<T> typedObjectRef = objectRef as ObjectRef<T>;
      // The save can return a reference typed for a derived class. In that case a reference of
      // type T is built from the same Id.
      if (typedObjectRef == null)
      {
        typedObjectRef = this.GetObjectRef<T>(objectRef.Id);
      }
      return typedObjectRef;
    }

    /// <summary>
    /// Saves a object instance to the database
    /// </summary>
    /// <param name="objectInstance">The object to be saved</param>
    /// <returns>Object  reference</returns>
    public IObjectRef SaveObject(ObjectBase objectInstance)
    {
      if (objectInstance == null)
      {
        throw Error.ArgumentNull("objectInstance");
      }

      // A cancelled AcceptingObject skips the save, but the current reference is still returned.
      if (this.OnAcceptingObject(new ObjectCancelEventArgs(objectInstance)))
      {
        ObjectBase[] modifiedObjects = this.ObjectStateService.GetModifiedObjects(objectInstance);
        // With no modified objects nothing is written and AcceptedObject is not raised.
        if (modifiedObjects != null && modifiedObjects.Length > 0)
        {
          ObjectState[] objectStates = new ObjectState[modifiedObjects.Length];
          for (int i = 0; i < modifiedObjects.Length; i++)
          {
            objectStates[i] = this.ObjectStateService.GetObjectState(modifiedObjects[i]);
          }

          // All modified objects for the instance are written in one store transaction, see
          // AcceptChanges(ObjectState[]).
          this.AcceptChanges(objectStates);

          this.OnAcceptedObject(new ObjectEventArgs(objectInstance));
        }
      }

      return this.ObjectStateService.GetObjectState(objectInstance).Reference;
    }

    /// <summary>
    /// Saves a list of object instances to the database
    /// </summary>
    /// <typeparam name="T">Derived from ObjectBase</typeparam>
    /// <param name="objects">The objects to be saved</param>
    /// <exception cref="ArgumentNullException">if the specified object list objects is null</exception>
    /// <exception cref="ObjectLockException">if the any of the given objects has been locked and so cannot be saved</exception>
    /// <exception cref="ObjectConflictException">if the given object is conflicted with a base (basis) object version</exception>
    /// <exception cref="ArgumentException">if the given object instance has not  been found ant the database</exception>
    public void SaveObjects<T>(IEnumerable<T> objects)
      where T : ObjectBase
    {
      if (objects == null)
      {
        throw Error.ArgumentNull("objects");
      }

      // The modified objects of every input are collected before AcceptingObjects is raised, so
      // handlers see the full set that would be written.
      List<ObjectBase> modifiedObjects = new List<ObjectBase>();
      foreach (T obj in objects)
      {
        modifiedObjects.AddRange(this.ObjectStateService.GetModifiedObjects(obj));
      }

      if (this.OnAcceptingObjects(new ObjectsCancelEventArgs(modifiedObjects)))
      {
        if (modifiedObjects != null && modifiedObjects.Count > 0)
        {
          ObjectState[] objectStates = new ObjectState[modifiedObjects.Count];
          for (int i = 0; i < modifiedObjects.Count; i++)
          {
            objectStates[i] = this.ObjectStateService.GetObjectState(modifiedObjects[i]);
          }

          // One transaction covers the modified objects of all inputs together. A failure on any
          // of them rolls back the whole batch.
          this.AcceptChanges(objectStates);

          this.OnAcceptedObjects(new ObjectsEventArgs(modifiedObjects));
        }
      }
    }
		
#endregion Object Save

#region Rollback
    /// <summary>
    /// Rollback the explicit (since last accept call) object changes
    /// </summary>    
    /// <returns>rollbacking object referecence to its original state</returns>
    public ObjectRef<T> RollBackObject<T>(T objectInstance) where T: ObjectBase
    {
      return (ObjectRef<T>)RollBackObject((ObjectBase)objectInstance);
    }
		
    /// <summary>
    /// Rollback the explicit (since last accept call) object changes
    /// </summary>    
    /// <returns>rollbacking object reference to its original state</returns>    
    public IObjectRef RollBackObject(ObjectBase objectInstance)
    {
      if (objectInstance == null)
        throw Error.ArgumentNull("objectInstance");

      // Unlike SaveObject, an empty set of modified objects still runs the rollback, so
      // cross-object rollback actions run and RollbackObject is raised.
      if (this.OnBeforeRollbackObject(new ObjectCancelEventArgs(objectInstance)))
      {
        ObjectBase[] modifiedObjects = this.ObjectStateService.GetModifiedObjects(objectInstance);
        ObjectState[] objectStates = new ObjectState[modifiedObjects.Length];
        for (int i = 0; i < modifiedObjects.Length; i++)
        {
          objectStates[i] = this.ObjectStateService.GetObjectState(modifiedObjects[i]);
        }

        this.RollbackChanges(objectStates);

        this.OnRollbackObject(new ObjectEventArgs(objectInstance));
      }

      // A rolled-back added object has been detached and has its state cleared, so this can return
      // null.
      ObjectState objState = this.ObjectStateService.GetObjectState(objectInstance);
      return objState != null ? objState.Reference : null;
    }

    /// <summary>
    /// Rollback the explicit (since last accept call) changes for the list of objects
    /// </summary>
    /// <typeparam name="T">Derived form ObjectBase</typeparam>
    /// <param name="objects">The list of objects to be rolled back</param>
    /// <exception cref="ArgumentNullException">if the given object instances are null</exception>
    /// <exception cref="InvalidOperationException">if the given object has been modified</exception>
    /// <exception cref="InvalidOperationException">if the given object has been added</exception>
    /// <exception cref="ArgumentException">There is not such object in the database. - if the given  object has been deleted</exception>
    /// <exception cref="ArgumentException">The object is empty - if the given object is empty (has no GUID)</exception>
    public void RollBackObjects<T>(IEnumerable<T> objects)
      where T : ObjectBase
    {
      if (objects == null)
        throw Error.ArgumentNull("objects");

      List<ObjectBase> modifiedObjects = new List<ObjectBase>();
      foreach (T obj in objects)
      {
        modifiedObjects.AddRange(this.ObjectStateService.GetModifiedObjects(obj));
      }

      if (this.OnBeforeRollbackObjects(new ObjectsCancelEventArgs(modifiedObjects)))
      {
        ObjectState[] objectStates = new ObjectState[modifiedObjects.Count];
        for (int i = 0; i < modifiedObjects.Count; i++)
        {
          objectStates[i] = this.ObjectStateService.GetObjectState(modifiedObjects[i]);
        }

        this.RollbackChanges(objectStates);

        this.OnRollbackObjects(new ObjectsEventArgs(modifiedObjects));
      }
    }
			
#endregion Rollback

#region Add, Delete & Copy Object

    /// <summary>
    /// Adds the object instance to the object tracking list
    /// </summary>
    /// <param name="objectInstance">Object instance to be added</param>
    /// <exception cref="ArgumentNullException">if the given object instance is null</exception>
    public void AddObject(ObjectBase objectInstance)
    {
      if (objectInstance == null)
      {
        throw Error.ArgumentNull("objectInstance");
      }

      // Only the change is tracked. The store row is created on the next accept.
      this.ObjectStateService.TrackAddedObject(objectInstance);
    }

    /// <summary>
    /// Deletes the specified object instance
    /// </summary>
    /// <param name="objectInstance">The object to be deleted</param>
    /// <exception cref="ArgumentNullException">if the object instance is null</exception>
    /// <exception cref="InvalidOperationException">if the object instance is not inherited from IObjectWithParent interface</exception>
    public void DeleteObject(ObjectBase objectInstance)
    {
      if (objectInstance == null)
      {
        throw Error.ArgumentNull("objectInstance");
      }

      // When the parent is an IObjectSet, the set performs the removal. Otherwise the delete is
      // tracked directly in the state service.
      IObjectSet objectSet = ObjectHelper.GetObjectParent(objectInstance) as IObjectSet;
      DeleteObject(objectInstance, objectSet);
    }

    /// <summary>
    /// Move the object instance to the new parent collection 
    /// </summary>
    /// <typeparam name="T">Derived from ObjectBase</typeparam>
    /// <param name="objectInstance">The object to be moved</param>
    /// <param name="newParentCollection">The object parent collection to be moved to</param>
    /// <exception cref="InvalidOperationException">if the object has not been founded in the database</exception>
    public void MoveObject<T>(T objectInstance, ObjectCollection<T> newParentCollection)
      where T : ObjectBase
    {
      // The old parent must be an ObjectCollection<T> or null. An object with no parent is simply
      // added to the new collection.
      ObjectCollection<T> parentCollection = (ObjectCollection<T>)ObjectHelper.GetObjectParent(objectInstance);
      // Removal and addition go around tracking, so the move is not recorded as a delete plus an
      // add.
      if (parentCollection != null && parentCollection.RemoveWithoutTracking(objectInstance) == false)
      {
        // Throws before the new collection is touched, so nothing has moved yet.
        throw OMError.CannotDeleteObjectFromCollection(objectInstance);
      }

      newParentCollection.AddWithoutTracking(objectInstance);

      ObjectBase newOwner = (ObjectBase)ObjectHelper.GetObjectParent(newParentCollection);
      ObjectBase oldOwner = parentCollection != null ? (ObjectBase)ObjectHelper.GetObjectParent(parentCollection) : null;
      IObjectMapper objectMapper = this.GetObjectMapper(GetObjectRef(objectInstance).Type);
      // When the owner type changes and the new owner is not itself a T, the mapper moves the
      // object with a null owner.
      if (oldOwner != null && oldOwner.GetType() != newOwner.GetType() && newOwner.GetType() != typeof(T))
      {
        objectMapper.MoveObject(objectInstance, null);
      }
      else if (oldOwner == null || this.GetObjectRef(oldOwner) != this.GetObjectRef(newOwner))
      {
        objectMapper.MoveObject(objectInstance, newOwner);
      }
      // Accepts every pending change in the context, not only this move, in one transaction.
      this.AcceptChanges();
    }

    /// <summary>
    /// Copy the object instance to the new parent collection and apply the given action on the created copy
    /// </summary>
    /// <typeparam name="T">Derived from ObjectBase</typeparam>
    /// <param name="objectInstance">The object to be copied</param>
    /// <param name="newParentCollection">The object parent collection to be copied to</param>
    /// <param name="initAction">The actions method that should be applied to the created copy</param>
    /// <returns>The copy reference</returns>
    /// <exception cref="InvalidOperationException">if the given object has been deleted</exception>
    public T CopyObject<T>(T objectInstance, ObjectCollection<T> newParentCollection, Action<T> initAction)
      where T : ObjectBase
    {
      ObjectCollection<T> parentCollection = (ObjectCollection<T>)ObjectHelper.GetObjectParent(objectInstance);
      ObjectBase newOwner = (ObjectBase)ObjectHelper.GetObjectParent(newParentCollection);
      IObjectMapper objectMapper = this.GetObjectMapper(GetObjectRef(objectInstance).Type);
      // The new collection's owner decides which mapping is used to choose between an owned and an
      // unowned copy.
      IObjectMapper objectParentMapper = this.GetObjectMapper(GetObjectRef(newOwner).Type);
      T copyObject = null;
      if (objectParentMapper.Mapping.ParentObjectId == Guid.Empty)
      {
        copyObject = (T) objectMapper.CopyObject(objectInstance, null);
      }
      else
      {
        copyObject = (T)objectMapper.CopyObject(objectInstance, newOwner);
      }

      // A null copy means nothing is added, initAction is not run and nothing is accepted. Null is
      // returned.
      if (copyObject != null)
      {
        try
        {
          // A failure to add the copy to the collection is only traced. initAction and
          // AcceptChanges still run, and the copy is returned. The copy was loaded with the
          // parent its row has; it joins the new collection here.
          ObjectHelper.ClearObjectParent(copyObject);
          newParentCollection.AddWithoutTracking(copyObject);
        }
        catch (Exception ex)
        {
          System.Diagnostics.Trace.WriteLine("Error when copy object " + objectInstance.ToString() + System.Environment.NewLine + ex.ToString());
        }

        if (initAction != null)
          initAction(copyObject);
        // Like MoveObject, this accepts every pending change in the context, not just the copy.
        this.AcceptChanges();
      }

      return copyObject;
    }
		
#endregion Add, Delete & Copy Object

#region Workflow Methods

    /// <summary>
    /// Deletes the specified object instance
    /// </summary>
    /// <param name="objectInstance">The object to be deleted</param>
    /// <param name="objectSet">The object's parent object set</param>
    /// <exception cref="ArgumentNullException">if the object instance is null</exception>
    /// <exception cref="InvalidOperationException">if the object instance is not inherited from IObjectWithParent interface</exception>
    internal void DeleteObject(ObjectBase objectInstance, IObjectSet objectSet)
    {
      if(objectSet != null)
      {
        // The set handles the removal and its tracking itself, so the direct delete below is not
        // recorded as well.
        objectSet.RemoveObject(objectInstance);
        return;
      }

      this.ObjectStateService.TrackDeletedObject(objectInstance);
    }

    /// <summary>
    /// Accept changes that have been made within the associated context since load last time
    /// </summary>    
    public void AcceptChanges()
    {
      // A cancelled Accepting event leaves every tracked change in place for a later accept.
      if (this.OnAccepting(new CancelEventArgs(false)))
      {
        // Locked-only state is not among these flags, so a context with only locks writes nothing.
        ObjectState[] objectStates =
            this.ObjectStateService.GetObjectStates(
                ObjectStateFlags.Modified | ObjectStateFlags.Added | ObjectStateFlags.Deleted |
                ObjectStateFlags.DeletedFromParent);

        // With no pending changes, no transaction is opened and Accepted is not raised.
        if (objectStates != null && objectStates.Length != 0)
        {
          ObjectState[] modifiedObjects = new ObjectState[objectStates.Length];

          for (int i = 0; i < objectStates.Length; i++)
          {
            // Clones are taken before the accept because AcceptChanges(ObjectState[]) resets the
            // states at the end. Accepted handlers therefore see the flags as they were before the
            // save.
            modifiedObjects[i] = objectStates[i].Clone();
          }

          this.AcceptChanges(objectStates);

          this.OnAccepted(new ObjectStatesEventArgs(modifiedObjects));
        }
      }
    }

    /// <summary>
    /// Rollback changes made after the opening of the object
    /// </summary>
    public void RollbackChanges()
    {
      // A cancelled BeforeRollback keeps all pending changes and raises no Rollback event.
      if (this.OnBeforeRollback(new CancelEventArgs(false)))
      {
        ObjectState[] objectStates =
            this.ObjectStateService.GetObjectStates(
                ObjectStateFlags.Modified | ObjectStateFlags.Added | ObjectStateFlags.Deleted |
                ObjectStateFlags.DeletedFromParent);

        this.RollbackChanges(objectStates);

        this.OnRollback();
      }
    }

    /// <summary>
    /// Represents the unique identifier of the current user account
    /// </summary>
    public string UserAccount
    {
      // Comes from the persistent store and throws when none is registered.
      get { return this.PersistentStore.UserAccount; }
    }
		
#endregion Workflow Methods

    /// <summary>
    /// Check wheter the object context is closed
    /// </summary>
    public bool IsClosed
    {
      // Becomes true after the first Dispose call and stays true.
      get { return this.disposed; }
    }

#region Locking

    /// <summary>
    /// Locks an existing object
    /// </summary>
    /// <param name="objectRef">The object reference</param>
    /// <param name="permanently">True if the lock should be permanent, false if not.</param>
    /// <returns>False if the object was already locked, true if not.</returns>
    public bool LockObject(IObjectRef objectRef, bool permanently)
    {
      if (objectRef == null)
      {
        throw Error.ArgumentNull("objectRef");
      }

      // The state service records the lock before the store is asked for it. The returned value
      // comes from the mapper only.
      ObjectBase instance = this.GetObject(objectRef);

      this.ObjectStateService.TrackLockedObject(instance, permanently);

      return this.GetObjectMapper(objectRef.Type).LockObject(objectRef, permanently);
    }

    /// <summary>
    /// Locks an existing object
    /// </summary>
    /// <param name="objectInstance">The object instance</param>
    /// <param name="permanently">True if the lock should be permanent, false if not.</param>
    /// <returns>False if the object was already locked, true if not.</returns>
    public bool LockObject(ObjectBase objectInstance, bool permanently)
    {
      return this.LockObject(this.GetObjectRef(objectInstance), permanently);
    }

    /// <summary>
    /// Unlocks an existing object
    /// </summary>
    /// <param name="objectRef">The object reference</param>
    public void UnlockObject(IObjectRef objectRef)
    {
      if (objectRef == null)
      {
        throw Error.ArgumentNull("objectRef");
      }

      // Like LockObject, the local unlock is recorded before the store unlock is requested.
      ObjectBase instance = this.GetObject(objectRef);

      this.ObjectStateService.TrackUnlockedObject(instance);

      this.GetObjectMapper(objectRef.Type).UnlockObject(objectRef);
    }

    /// <summary>
    /// Unlocks an existing object
    /// </summary>
    /// <param name="objectInstance">The object instance</param>
    public void UnlockObject(ObjectBase objectInstance)
    {
      this.UnlockObject(this.GetObjectRef(objectInstance));
    }

    /// <summary>
    /// Gets the information about the lock of the object
    /// </summary>
    /// <param name="objectRef">The object reference</param>
    /// <returns>Returns the information about the lock of the object.</returns>
    public ObjectLockInfo GetObjectLockInfo(IObjectRef objectRef)
    {
      if(objectRef == null)
      {
        throw Error.ArgumentNull("objectRef");
      }

      // Asks the mapper directly and does not load or attach the object.
      return this.GetObjectMapper(objectRef.Type).GetObjectLockInfo(objectRef);
    }

    /// <summary>
    /// Gets the information about the lock of the object
    /// </summary>
    /// <param name="objectInstance">The object instance</param>
    /// <returns>Returns the information about the lock of the object.</returns>
    public ObjectLockInfo GetObjectLockInfo(ObjectBase objectInstance)
    {
      return this.GetObjectLockInfo(this.GetObjectRef(objectInstance));
    }
		
#endregion Locking

#region Private Members

    /// <summary>
    /// Gets the object mapper for the given object type
    /// </summary>
    /// <param name="objectType">The object type</param>
    /// <returns>The object mapper for the given object type</returns>
    /// <exception cref="ArgumentNullException">if the given object type is null</exception>
    /// <exception cref="OMException">if the given object type is invalid</exception>
    /// <exception cref="OMException">if the object mapper for the given object type has not been defined</exception>
    internal IObjectMapper GetObjectMapper(Type objectType)
    {
      // Throws when objectType is null or is not an object type. Mapper factories are asked in
      // registration order, and the first mapper returned wins.
      if (objectType == null)
      {
        throw Error.ArgumentNull("objectType");
      }
      else if (TypeHelper.IsObjectType(objectType) == false)
      {
        throw OMError.InvalidObjectType("objectType", objectType);
      }

      foreach (IObjectMapperFactory mapperFactory in this.ObjectMapperFactoryRegistry.Factories)
      {
        IObjectMapper mapper = mapperFactory.GetObjectMapper(objectType);
        if (mapper != null)
        {
          return mapper;
        }
      }

      // Unlike the Guid overload, a type with no mapper is an exception, not null.
      throw OMError.UnsupportedObjectType(objectType);
    }

    /// <summary>
    /// Gets the object's unique identifier giving its type.
    /// </summary>
    /// <param name="objectType">The object's type</param>
    /// <returns>The unique identifier of the object</returns>
    /// <exception cref="ArgumentNullException">if the given object type is null</exception>
    /// <exception cref="OMException">if the given object type is invalid</exception>
    /// <exception cref="OMException">if object mapper for the given object type has not been defined</exception>
    public Guid GetObjectTypeId(Type objectType)
    {
      // Throws under the same conditions as GetObjectMapper(Type).
      return this.GetObjectMapper(objectType).Mapping.ObjectTypeId;
    }

    /// <summary>
    /// Adds the service instance to the local service container, unless a service of this type is already there
    /// </summary>
    /// <param name="serviceType">The object's Type to which the specified instance to belongs</param>
    /// <param name="serviceInstance">An object that represents the specified instance</param>    
    private void AddService(Type serviceType, object serviceInstance)
    {
      // Double-checked add under a lock that is static and so shared by every context. When the
      // type is already present, the new instance is dropped without SetContext being called.
      if (this.services.GetService(serviceType) == null)
      {
        lock (lockObject)
        {
          if (this.services.GetService(serviceType) == null)
          {
            IContextService contextService = serviceInstance as IContextService;
            if (contextService != null)
            {
              // The context is attached before the service is added, so it is already set when the
              // service can first be found.
              contextService.SetContext(this);
            }
            ((IServiceContainer)this).AddService(serviceType, serviceInstance);
          }
        }
      }
    }

    /// <summary>
    /// Accepts change 
    /// </summary>
    /// <param name="objectStates">The object instances to be saved</param>
    private void AcceptChanges(ObjectState[] objectStates)
    {
      // Sorts the caller's array in place by timestamp. Objects are written in that order, and the
      // caller's array is reordered.
      Array.Sort<ObjectState>(objectStates, ObjectStateTimestampComparer.Instance);
      // Deletes, creates, saves and the accepting and accepted actions all run inside one store
      // transaction. Any exception rolls it back and is rethrown.
      this.PersistentStore.StartTransaction();

      try
      {
        // process cross-object actions
        this.ActionsList.AcceptingActions.ProcessList(a => a.Object == null);

        foreach (ObjectState objectState in objectStates)
        {
          // process per-object actions
          this.ActionsList.AcceptingActions.ProcessList(
              action =>
                  action.Object != null &&
                  action.Object.GetObjectId() == objectState.Instance.GetObjectId()
          );

          if (objectState.IsFlagSet(ObjectStateFlags.Deleted))
          {
            var mapper = this.GetObjectMapper(objectState.Instance.GetType());

            var dynamicMapper = this.GetInterfaceFromMapper<IDynamicObjectMapper>(mapper);

            // A dynamic mapper must load the mapping for this instance before existence can be
            // checked or the object deleted.
            if (dynamicMapper != null)
            {
              dynamicMapper.LoadMapperForObject(objectState.Instance);
            }

            // An object already gone from the store is skipped, with no error.
            if (mapper.ObjectExists(objectState.Reference, false))
            {
              mapper.DeleteObject(objectState.Instance);
            }
          }
          if (objectState.IsFlagSet(ObjectStateFlags.Added))
          {
            IObjectRef reference = this.GetObjectMapper(objectState.Instance.GetType()).CreateObject(objectState.Instance);
            // The reference from the store replaces the one in the state, so the save below and
            // later lookups use the stored identity.
            this.ObjectStateService.UpdateObjectReference(objectState.Reference, reference);
          }
          // && binds tighter than ||, so this reads Added || (Modified && !security-only). A new
          // object is always saved, while a modified one is skipped when only its security
          // changed.
          if (objectState.IsFlagSet(ObjectStateFlags.Added) ||
              objectState.IsFlagSet(ObjectStateFlags.Modified) && !AcceptSecurityChangesOnly(objectState))
          {
            this.GetObjectMapper(objectState.Instance.GetType()).SaveObject(objectState.Instance);
          }

          // process per-object actions
          this.ActionsList.AcceptedActions.ProcessList(
            action =>
              action.Object != null &&
              action.Object.GetObjectId() == objectState.Instance.GetObjectId()
            );
        }

        // Change flags are reset only after the commit, so a failed transaction leaves them in
        // place.
        this.PersistentStore.CommitTransaction();

        foreach (ObjectState objectState in objectStates)
        {
          if (objectState.IsFlagSet(ObjectStateFlags.Modified | ObjectStateFlags.Deleted | ObjectStateFlags.DeletedFromParent))
          {
            objectState.Instance.ResetValueChangedFlags();
          }
        }

        // process cross-object actions
        this.ActionsList.AcceptedActions.ProcessList(a => a.Object == null);
      }
      catch (System.Exception)
      {
        this.PersistentStore.RollbackTransaction();
        throw;
      }

      // Security is saved after the commit, outside the transaction. Failures here do not undo
      // the committed data; the first one is rethrown after the states are reset.
      Exception securityError = null;
      foreach (ObjectState objectState in objectStates)
      {
        if (objectState.IsFlagSet(ObjectStateFlags.Modified | ObjectStateFlags.Added))
        {
          try
          {
            this.GetObjectMapper(objectState.Instance.GetType()).SaveSecurity(objectState.Instance);
          }
          catch (Exception ex)
          {
            if (securityError == null)
            {
              securityError = ex;
            }
          }
        }
      }

      // Reached only after a successful commit, because the catch above rethrows. After a failure
      // the states keep their flags and can be accepted again or rolled back.
      this.ObjectStateService.ResetObjectStates(objectStates);

      if (securityError != null)
      {
        throw securityError;
      }
    }
    /// <summary>
    /// Checks if only security chnages were made to the object instance
    /// </summary>
    /// <param name="objectState">State of the object instance</param>
    private bool AcceptSecurityChangesOnly(ObjectState objectState)
    {
      ObjectBase objectInstance = objectState.Instance;
      SecurityMap securityMap = GetObjectMapper(objectInstance.GetType()).Mapping.SecurityMap;
      // With no security map, no security value, or a null security object, this returns false,
      // and a modified object gets a full save.
      if (securityMap != null && objectInstance.HasValue(securityMap.ObjectProperty))
      {
      ObjectBaseSecurity security = (ObjectBaseSecurity)objectInstance.GetValue(securityMap.ObjectProperty);
      if (security != null)
        return security.AcceptSecurityChangesOnly;
      }
      return false;
    }

    /// <summary>
    /// Rollbacks changes made after the opening of the object
    /// </summary>
    /// <param name="objectStates">The object states instances</param>
    /// <exception cref="ArgumentNullException">if the given object states are null</exception>
    /// <exception cref="InvalidOperationException">if unlock operation action failed</exception>
    private void RollbackChanges(ObjectState[] objectStates)
    {
      // Rollback is in memory only. No store transaction is opened, and the caller's array is
      // sorted in place by timestamp.
      Array.Sort<ObjectState>(objectStates, ObjectStateTimestampComparer.Instance);

      // process cross-object actions
      this.ActionsList.RollbackingActions.ProcessList(a => a.Object == null);

      List<ObjectState> rollbackedObjects = new List<ObjectState>();
      List<ObjectState> deletedFromParentObjects = new List<ObjectState>();
      foreach (ObjectState objectState in objectStates)
      {
        // process per-object actions
        this.ActionsList.RollbackingActions.ProcessList(
          action =>
            action.Object != null &&
            action.Object.GetObjectId() == objectState.Instance.GetObjectId()
          );

        if (objectState.IsFlagSet(ObjectStateFlags.Added))
        {
          // An added object is deleted, unlinked from its parent, detached and has its state
          // cleared, so it is left out of the reset below.
          this.DeleteObject(objectState.Instance);
          ObjectHelper.ClearObjectParent(objectState.Instance);
          this.ObjectStateService.DetachObject(objectState.Instance);
          ObjectHelper.ClearObjectState(objectState.Instance);
        }
        else
        {
          rollbackedObjects.Add(objectState);
          // Objects flagged Deleted are collected so they can be put back into their parent
          // collections after their values are restored.
          if (objectState.IsFlagSet(ObjectStateFlags.Deleted))
          {
            deletedFromParentObjects.Add(objectState);
          }
        }
      }

      foreach (ObjectState objectState in objectStates)
      {
        // Original values are restored before the states are reset and before deleted objects go
        // back to their collections.
        if (objectState.IsFlagSet(ObjectStateFlags.Modified | ObjectStateFlags.Deleted | ObjectStateFlags.DeletedFromParent))
        {
          objectState.Instance.ResetToOriginalValues();
        }
      }

      // Only objects that existed before are reset. Added ones were detached above.
      this.ObjectStateService.ResetObjectStates(rollbackedObjects);

      // return deleted objects to their parent collections
      foreach (ObjectState objectState in deletedFromParentObjects)
      {
        IHackedCollection parent = ObjectHelper.GetObjectParent(objectState.Instance) as IHackedCollection;
        if (parent != null)
        {
          // The parent link is cleared before the object is re-added through AddWithoutTracking to
          // the same collection.
          ObjectHelper.SetObjectParent(objectState.Instance, null);
          parent.AddWithoutTracking(objectState.Instance);
        }
      }

      // process per-object actions
      foreach (ObjectState objectState in objectStates)
      {
        // Per-object rollbacked actions run for every state, added ones included, after all values
        // and collections are restored.
        this.ActionsList.RollbackedActions.ProcessList(
          action =>
            action.Object != null &&
            action.Object.GetObjectId() == objectState.Instance.GetObjectId()
          );
      }

      this.ActionsList.RollbackedActions.ProcessList(a => a.Object == null);
    }

#region Locking

    /// <summary>
    /// Gets the temporary locked object
    /// </summary>
    /// <param name="objectStates">The list of object's satate</param>
    /// <returns>The list of temporary locked object</returns>
    private static List<ObjectState> GetTemporaryLockedObjects(IEnumerable<ObjectState> objectStates)
    {
      var result = new List<ObjectState>();
      foreach (var objectState in objectStates) 
      {
        // Keeps the states whose TemporaryLocked is set, in input order. An empty input gives an
        // empty list.
        if (objectState.TemporaryLocked)
          result.Add(objectState);
      }
      return result;
    }

    /// <summary>
    /// Gets the deleted permanently locked object
    /// </summary>
    /// <param name="objectStates">The list of object's satate</param>
    /// <returns>The list of deleted permanently loacked objec</returns>
    private List<ObjectState> GetDeletedPermanentlyLockedObjects(IEnumerable<ObjectState> objectStates)
    {
      var result = new List<ObjectState>();
      foreach (var objectState in objectStates)
      {
        // Only objects flagged Deleted or DeletedFromParent qualify, and only when the store
        // reports the lock status as OwnerCheckedOut. Each candidate costs one lock-info query.
        if (objectState.IsFlagSet(ObjectStateFlags.Deleted) || objectState.IsFlagSet(ObjectStateFlags.DeletedFromParent))
        {
          var mapper = GetObjectMapper(objectState.Instance.GetType());
          var objectRef = GetObjectRef(objectState.Instance);
          if (mapper.GetObjectLockInfo(objectRef).Status == ObjectLockStatus.OwnerCheckedOut)
            result.Add(objectState);
        }
      }
      return result;
    }

    /// <summary>
    /// Locks the given collection of object instances
    /// </summary>
    /// <param name="objectStates">Object instances to be locked</param>
    /// <param name="permanently">Specifies whether lock is persist or not</param>
    private void LockObjects(IEnumerable<ObjectState> objectStates, bool permanently)
    {
      // Each lock is requested through the mapper for the instance's own type. The state service
      // is not updated here, unlike LockObject.
      foreach (var objectState in objectStates)
      {
        var mapper = GetObjectMapper(objectState.Instance.GetType());
        var objectRef = GetObjectRef(objectState.Instance);
        mapper.LockObject(objectRef, permanently);
      }
    }

    /// <summary>
    /// Unlocks the given collection of object instances
    /// </summary>
    /// <param name="objectStates">Object instances to be unlocked</param>
    private void UnlockObjects(IEnumerable<ObjectState> objectStates)
    {
      // Unlocks through the mapper only. The state service is not updated here, unlike
      // UnlockObject.
      foreach (var objectState in objectStates)
      {
        var mapper = GetObjectMapper(objectState.Instance.GetType());
        var objectRef = GetObjectRef(objectState.Instance);
        mapper.UnlockObject(objectRef);
      }
    }
		
#endregion Locking
		
    /// <summary>
    /// Gets the object children tree
    /// </summary>
    /// <param name="objectInstance">The root object instance</param>
    /// <returns>The object's children tree</returns>
    private ObjectBase[] GetObjectTree(ObjectBase objectInstance)
    {
      var visitor = new ObjectCollectVisitor();
      // Collects every object reached through both children and properties. No object is filtered
      // out.
      visitor.Predicate = (_) => true;

      ObjectHelper.WalkObjectTreeDown(
          objectInstance,
          visitor,
          ObjectTreeWalkFlags.WalkChildren | ObjectTreeWalkFlags.WalkProperties);

      return visitor.Objects;
    }

    /// <summary>
    /// Checks whether object instance has changed his parent collection
    /// </summary>
    /// <param name="rootObject">Root object of tree in wich stored object instance has changed</param>
    /// <param name="oldParent">The object instance's old parent collection</param>
    /// <param name="newObject">The new object instance's</param>
    /// <returns>True if the object instance has changed his parent, false, otherwise</returns>
    private bool ParentChanged(ObjectBase rootObject, ObjectBase oldParent, ObjectBase newObject)
    {
      // The parent is first looked up with newObject's own type. When one is found, only its Id
      // decides the result.
      IObjectMapper mapper = this.GetObjectMapper(this.GetObjectRef(newObject).Type);
      var parent = mapper.GetParentObject(newObject, this.GetObjectRef(newObject).Type);

      if (parent != null)
      {
        return !this.ObjectEquals(oldParent, parent);
      }

      // With no parent of that kind, an object whose old parent is the tree root counts as
      // unchanged.
      if (this.ObjectEquals(oldParent, rootObject))
      {
        return false;
      }

      // Otherwise newObject is looked up as a property of an object of oldParent's type. The
      // parent changed unless that object has the same Id as oldParent.
      var containAsProperty = mapper.GetParentObject(newObject, this.GetObjectRef(oldParent).Type);

      return !this.ObjectEquals(containAsProperty, oldParent);
    }

    /// <summary>
    /// Checks whether objects are equal   
    /// </summary>
    /// <param name="arg1">The first object</param>
    /// <param name="arg2">The second object</param>
    /// <remarks>Method retrieves objects id, and compares them</remarks>
    /// <returns>True if the objects are equal, false, otherwise</returns>
    private bool ObjectEquals(ObjectBase arg1, ObjectBase arg2)
    {
      // Ids are compared through GetObjectRef, so two different instances of the same stored
      // object count as equal.
      var id1 = arg1 == null ? null : this.GetObjectRef(arg1);
      var id2 = arg2 == null ? null : this.GetObjectRef(arg2);
      // Two nulls are equal. One null and one object are not. Two objects are equal when their
      // reference Ids match.
      return (id1 == null || id2 == null) ? (id1 == id2) : (id1.Id == id2.Id);
    }

    /// <summary>
    /// Gets the object mapper fir the object type specified
    /// </summary>
    /// <param name="objectTypeId">The object type key</param>
    private IObjectMapper GetObjectMapper(Guid objectTypeId)
    {
      // Mappers with no Mapping are skipped. Factories are searched in registration order, and
      // null means no mapper has this type id.
      foreach (IObjectMapperFactory mapperFactory in this.ObjectMapperFactoryRegistry.Factories)
      {
        IObjectMapper mapper = mapperFactory.Mappers.FirstOrDefault(item => item.Mapping != null && item.Mapping.ObjectTypeId == objectTypeId);
        if (mapper != null)
        {
          return mapper;
        }
      }
      return null;
    }

    /// <summary>
    /// Resolves object instance's parent collection  
    /// </summary>
    /// <param name="objectMapper">The object mapper</param>
    /// <param name="objectInstance">The object instance's whose parent collection is resolved</param>
    private void ResolveObjectParent(IObjectMapper objectMapper, ObjectBase objectInstance)
    {
      // Objects whose mapper has no parental part keep their current parent.
      IParentalObjectMapper parentalMapper = this.GetInterfaceFromMapper<IParentalObjectMapper>(objectMapper);
      if (parentalMapper != null)
      {
        PropertyStore propertyStore = parentalMapper.GetParentPropertyStore(objectInstance);
        if (propertyStore != null)
        {
          // When no mapper has the parent's type id, the object's parent is left unset.
          IObjectMapper parentObjectMapper = this.GetObjectMapper(propertyStore.TypeId);
          if (parentObjectMapper != null)
          {
            IObjectRef parentObjectRef = parentObjectMapper.GetObjectRef((object)propertyStore.ObjectId);
            ObjectBase parentInstance = this.GetObject(parentObjectRef);

            // The parent collection chosen is the one whose SectionId equals the child's type id.
            // With no such collection the parent stays unset.
            CollectionMap collectionMap = parentObjectMapper.Mapping.Collections.FirstOrDefault(item => item.SectionId == objectMapper.Mapping.ObjectTypeId);
            if (collectionMap != null)
            {
              var collection = parentInstance.GetValue(collectionMap.ObjectProperty) as IHackedCollection;
              ObjectHelper.SetObjectParent(objectInstance, collection);
            }
          }
        }
      }
    }

    /// <summary>
    /// Gets the requested interface from the mapper or from the mapper wrapped by a stub
    /// </summary>
    /// <param name="objectMapper">The object mapper</param>
    private T GetInterfaceFromMapper<T>(IObjectMapper objectMapper) where T : class
    {
      // A stub mapper is unwrapped once, so interfaces on the wrapped mapper are found too. Null
      // means neither the mapper nor the wrapped one implements T.
      T result = objectMapper as T;
      if (result == null && objectMapper is ObjectMapperStub)
      {
        result = (((ObjectMapperStub)objectMapper).MapperInstance) as T;
      }
      return result;
    }
		
#endregion Private Members
  }
}
