/*
 * Provides a user session and a card host to data sources, either creating them itself or taking
 * them from an owning component. When in the designer, or when UseCardSession is false, Session
 * connects lazily with ConnectionString and CardHost is built from that session. Otherwise both
 * are read from Owner as an IServiceProvider. Each result is cached on first success, so Owner and
 * UseCardSession must be set before the first read. Two ownership flags record what was created
 * here, and Dispose releases only those objects.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using CalleFen.Platform.CardHost;
using CalleFen.Platform.WinForms.Design.Serialization;
using CalleFen.Platform.WinForms.DataSource.Design;
using CalleFen.Platform.ObjectManager;

namespace CalleFen.Platform.WinForms.DataSource
{
    /// <summary>
    /// Supplies the server session and card host to data sources, either owned by this component or
    /// taken from the owning card.
    /// </summary>
    [ResDescription("SessionSource")]
    [ToolboxBitmap(typeof(SessionSource), "SessionSource.png")]
    [DesignerSerializer(typeof(OwnedComponentCodeDomSerializer<SessionSource>), typeof(CodeDomSerializer))]
    [Editor(typeof(SessionSourceComponentEditor), typeof(ComponentEditor))]
    [Designer(typeof(SessionSourceDesigner))]
    [TypeConverter(typeof(SessionSourceTypeConverter))]
    [ToolboxItem(typeof(SessionSourceToolboxItem))]
    public sealed class SessionSource : Component
    {
        /// <summary>
        /// Never null, because the constructor assigns it and the setter rejects null.
        /// </summary>
        private ConnectionString connectionString;
        private UserSession session;
        /// <summary>
        /// True only when this component created the session, so Dispose releases it; the Session
        /// setter clears it.
        /// </summary>
        private bool ownsSession;
        private ICardHost cardHost;
        /// <summary>
        /// Plays the same role for cardHost as ownsSession does for the session.
        /// </summary>
        private bool ownsCardHost;

        public SessionSource()
        {
            connectionString = new ConnectionString();
        }

        public SessionSource(IContainer container) : this()
        {
            // Registering with the container lets the container dispose this component together
            // with its other components.
            container.Add(this);
        }

        [ResCategoryAttribute("Behavior")]
        [ResDescription("SessionSource_ConnectionString")]
        public ConnectionString ConnectionString
        {
            get
            {
                return connectionString;
            }

            set
            {
                if (value == null)
                    throw Error.ArgumentNull("value");

                connectionString = value;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public UserSession Session
        {
            get
            {
                // Connects with the connection string the first time it is needed. A failed connection
                // returns null in the designer, whose verbs and wizards test for it; at run time its
                // error reaches the caller.
                if (DesignMode || !UseCardSession)
                {
                    // A cached session is returned as is, so UseCardSession and Owner are
                    // consulted only while the field is still null; changing them after a
                    // successful read has no effect.
                    if (session == null && connectionString != null)
                    {
                        SessionManager sessionManager = SessionManager.CreateInstance();
                        try
                        {
                            sessionManager.Connect(connectionString.ToString());
                            session = sessionManager.CreateSession();
                            // Set only after CreateSession returns, so a failed connection leaves
                            // the component owning nothing. With session still null, the next read
                            // tries to connect again.
                            ownsSession = true;
                        }
                        catch
                        {
                            if (!DesignMode)
                                throw;
                        }
                    }
                }
                else if (session == null)
                {
                    // In card mode the session comes from the owner's service provider and is not
                    // owned here.
                    IServiceProvider serviceProvider = Owner as IServiceProvider;
                    // If Owner is not a service provider or offers no UserSession, null is
                    // returned and the field stays null, so a later read asks the owner again.
                    if (serviceProvider != null)
                        session = serviceProvider.GetService(typeof(UserSession)) as UserSession;
                }
                return session;
            }

            set
            {
                if (value == null)
                    throw Error.ArgumentNull("value");

                // Assigned sessions belong to the caller, so Dispose leaves them open.
                session = value;
                // Clearing the flag keeps Dispose from releasing the caller's session.
                ownsSession = false;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CardData CardData
        {
            get
            {
                // Null when the owner does not provide services.
                IServiceProvider serviceProvider = Owner as IServiceProvider;
                if (serviceProvider == null)
                    return null;
                
                return serviceProvider.GetService(typeof(CardData)) as CardData;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ICardHost CardHost
        {
            get
            {
                if (DesignMode || !UseCardSession)
                {
                    if (cardHost == null)
                    {
                        // Created from Session, which may be null if the connection failed.
                        cardHost = global::CalleFen.Platform.CardHost.CardHost.CreateInstance(Session);
                        // Marked as owned even when Session was null, because the host object was
                        // still created here.
                        ownsCardHost = true;
                    }
                }
                else if (cardHost == null)
                {
                    // Same lookup as in Session: the host belongs to the owner, is not marked as
                    // owned, and stays null until the owner supplies one.
                    IServiceProvider serviceProvider = Owner as IServiceProvider;
                    if (serviceProvider != null)
                        cardHost = serviceProvider.GetService(typeof(ICardHost)) as ICardHost;
                }
                return cardHost;
            }
        }

        [Browsable(false)]
        public bool UseCardSession
        {
            // Ignored in design mode, where the component always creates its own session and host.
            get;
            set;
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IComponent Owner
        {
            get;
            set;
        }
        #region Component Members

        /// <summary>
        /// Disposes only the objects this component created itself.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Sessions taken from the owner or assigned by a caller are skipped here.
                if (ownsSession && session != null)
                {
                    ((IDisposable)session).Dispose();
                    // Clearing the field lets a later read in self-owned mode create a new session
                    // rather than return the disposed one.
                    session = null;
                }
                if (ownsCardHost && cardHost != null)
                {
                    ((IDisposable)cardHost).Dispose();
                    cardHost = null;
                }
            }
            // Runs in both branches, so the Component base always completes its own disposal.
            base.Dispose(disposing);
        }

        #endregion
    }
}
