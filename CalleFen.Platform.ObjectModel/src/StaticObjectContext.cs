using System;

namespace CalleFen.Platform.ObjectModel
{
    /// <summary>
    /// The static class for setting static <see cref="ObjectContext"/>.
    /// </summary>
    public sealed class StaticObjectContext : IObjectContextHolder
    {
        /// <summary>
        /// Current object context.
        /// </summary>
        [ThreadStatic]
        private static StaticObjectContext current;

        /// <summary>
        /// Object context instance.
        /// </summary>
        private ObjectContext context;

        /// <summary>
        /// Initializes a new instance of the <see cref="StaticObjectContext"/> class with a specified <see cref="ObjectContext"/> object.
        /// </summary>
        /// <param name="context">An <see cref="ObjectContext"/> object to be contained</param>
        internal StaticObjectContext(ObjectContext context)
        {
            this.context = context;
        }

        /// <summary>
        /// Gets or sets an object context.
        /// </summary>
        public static ObjectContext Current
        {
            get
            {
                // Each thread has its own holder because the field is thread-static, so a context
                // created on one thread is not visible on another.
                if (current == null)
                {
                    throw OMError.ContextNotInitialized();
                }

                return current.ObjectContext;
            }

            // Assigning unhooks the old context's dispose handler first, so disposing a replaced
            // context cannot clear the new one.
            set
            {
                //  Reseting null-context should not throw. DVPL-2335
                if (current != null && current.ObjectContext != null)
                {
                    current.ObjectContext.Disposed -= OnContextDisposed;
                }

                // A holder is created even for a null value, so after assigning null the getter
                // returns null instead of throwing.
                current = new StaticObjectContext(value);

                if (current.ObjectContext != null)
                {
                    current.ObjectContext.Disposed += OnContextDisposed;
                }
            }
        }

        /// <summary>
        /// Gets an <see cref="ObjectContext"/> instance.
        /// </summary>
        public ObjectContext ObjectContext
        {
            get { return context; }
        }

        /// <summary>
        /// Creates a new <see cref="ObjectContext"/> instance for the current thread.
        /// </summary>
        /// <returns>Returns a new <see cref="ObjectContext"/> instance.</returns>
        public static ObjectContext Create()
        {
            return Create(null);
        }

        /// <summary>
        /// Creates a new <see cref="ObjectContext"/> instance for the current thread.
        /// </summary>
        /// <param name="parentProvider">Services provider.</param>
        /// <returns>Returns a new <see cref="ObjectContext"/> instance.</returns>
        public static ObjectContext Create(IServiceProvider parentProvider)
        {
            // Only one context per thread can be created this way; it must be disposed or replaced
            // first.
            if (current != null && current.ObjectContext != null)
            {
                throw OMError.ContextAlreadyInitialized();
            }

            ObjectContext context = new ObjectContext(parentProvider);
            // Disposal clears the thread slot, so a later Create on this thread succeeds.
            context.Disposed += OnContextDisposed;

            current = new StaticObjectContext(context);
            return current.context;
        }

        /// <summary>
        /// Called when the context is disposed.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event data.</param>
        private static void OnContextDisposed(object sender, EventArgs e)
        {
            // Runs on the thread that disposes the context, so it clears that thread's slot, which
            // may not be the thread that created the context.
            if (current != null && current.ObjectContext != null)
            {
                current.ObjectContext.Disposed -= OnContextDisposed;
            }

            current = null;
        }
    }
}
