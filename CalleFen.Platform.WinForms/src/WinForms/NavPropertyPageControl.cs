/*
 * A container control that acts as a property page hosted in a frame. It is driven either through
 * the native page interfaces, which pass a raw frame pointer, or through the managed
 * IPropertyPageUI interface. Both routes store the frame and activation parameters on Init, turn
 * the frame's Activated, Deactivated, Apply and Close calls into the matching page events, and
 * raise PageInitialized only on the first Init. The stored frame supplies Session and CardHost and
 * is the last place GetService looks. Close raises PageClosed, disposes the control and so
 * releases the frame, and then forces a full garbage collection.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Windows.Forms;
using CalleFen.Platform.CardHost;
using CalleFen.Platform.Interop;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.WinForms.Design;
using NativeMethods = CalleFen.Platform.Interop.NativeMethods;

namespace CalleFen.Platform.WinForms
{
	/// <summary>
	/// Представляет элемент управления для страницы свойств, отображаемой непосредственно
	/// на дочерней форме, размещаемой в рабочей области главного окна приложения
	/// <para/>
	/// Класс предназначен для использования ТОЛЬКО в Платформе (Host-приложения)
	/// </summary>
	[ComVisible(true), Guid("D2329F03-D431-4169-B927-8670F72732B2"), ClassInterface(ClassInterfaceType.None), ComDefaultInterface(typeof(NativeMethods.IPropertyPageUI)), ToolboxItem(false)]
	[DefaultEvent("PageActivated"), Designer(typeof(NavPropertyPageControlDesigner), typeof(System.ComponentModel.Design.IRootDesigner))]
	public class NavPropertyPageControl : ContainerControl, IServiceProvider, NativeMethods.IPropertyPageUI, NativeMethods.IPropertyPageUI2, IPropertyPageUI
	{
		
		private static class ControlEvents
		{
            /// <summary>
            /// Keys for the Events handler list. Each is a distinct object, so only its identity
            /// matters, and an event's add, remove and raise must all use the same key.
            /// </summary>
            public static readonly object PageInitializedEvent = new object();
            public static readonly object PageClosedEvent = new object();
            public static readonly object PageAppliedEvent = new object();
            public static readonly object PageActivatedEvent = new object();
            public static readonly object PageDeactivatedEvent = new object();
		}

        #region Members
		/// <summary>
		/// Set by Init through either route. It is null before Init and after Dispose, and then
		/// Session and CardHost return null.
		/// </summary>
		private IPropertyPageFrame pageFrame;
        /// <summary>
        /// Parameters from the most recent Init: on the native route, the value converted by
        /// MarshalFromNative; on the managed route, the ParameterCollection as given.
        /// </summary>
        private object activateParams;
        /// <summary>
        /// Becomes true once PageInitialized has been raised; after that, later Init calls skip the
        /// event.
        /// </summary>
        private bool pageInitialized;
        #endregion

        #region Public properties

		
		/// <summary>
		/// Объект сессии пользователя
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public UserSession Session
		{
			get
			{
				if (pageFrame == null)
					return null;
				return pageFrame.Session;
			}
		}
		
		/// <summary>
		/// Объект хоста компонентов конфигурационного интерфейса.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ICardHost CardHost
		{
			get
			{
				if (pageFrame == null)
					return null;
				return pageFrame.CardHost;
			}
		}

		/// <summary>
		/// Объект пользовательского интерфейса "окно страницы свойств"
		/// </summary>
		public IPropertyPageFrame PageFrame
		{
			get { return this.pageFrame; }
		}

        /// <summary>
        /// Параметры инициализации страницы
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object ActivateParams
        {
            get { return this.activateParams; }
        }

        #endregion

        #region Events
		/// <summary>
		/// Происходит во время инициализации страницы.
		/// </summary>
		[ResCategory("Behavior")]
        public event EventHandler PageInitialized
        {
            add { Events.AddHandler(NavPropertyPageControl.ControlEvents.PageInitializedEvent, value); }
            remove { Events.RemoveHandler(NavPropertyPageControl.ControlEvents.PageInitializedEvent, value); }
        }

        /// <summary>
        /// Вызывает событие <see cref="PageInitialized"/>.
        /// </summary>
        /// <param name="e">Параметр не используется.</param>
        protected virtual void OnPageInitialized(EventArgs e)
        {
            // Handlers are stored in the component's Events list under this key. If none were
            // added the lookup returns null and nothing runs. The other On methods follow the same
            // pattern.
            EventHandler eh = (EventHandler)Events[ControlEvents.PageInitializedEvent];
            if (eh != null)
                eh(this, e);
        }

        /// <summary>
        /// Происходит при закрытии страницы свойств.
        /// </summary>
        [ResCategory("Behavior")]
        public event EventHandler PageClosed
        {
            add { Events.AddHandler(NavPropertyPageControl.ControlEvents.PageClosedEvent, value); }
            remove { Events.RemoveHandler(NavPropertyPageControl.ControlEvents.PageClosedEvent, value); }
        }

        /// <summary>
        /// Вызывает событие <see cref="PageClosed"/>.
        /// </summary>
        /// <param name="e">Параметр не используется.</param>
        protected virtual void OnPageClosed(EventArgs e)
        {
            EventHandler eh = (EventHandler)Events[ControlEvents.PageClosedEvent];
            if (eh != null)
                eh(this, e);
        }

        /// <summary>
        /// Происходит при применении изменений на странице свойств.
        /// </summary>
        [ResCategory("Behavior")]
        public event EventHandler PageApplied
        {
            add { Events.AddHandler(NavPropertyPageControl.ControlEvents.PageAppliedEvent, value); }
            remove { Events.RemoveHandler(NavPropertyPageControl.ControlEvents.PageAppliedEvent, value); }
        }

        /// <summary>
        /// Вызывает событие <see cref="PageApplied"/>.
        /// </summary>
        /// <param name="e">Параметр не используется.</param>
        protected virtual void OnPageApplied(EventArgs e)
        {
            EventHandler eh = (EventHandler)Events[ControlEvents.PageAppliedEvent];
            if (eh != null)
                eh(this, e);
        }

        /// <summary>
        /// Происходит при активации страницы свойств.
        /// </summary>
        [ResCategory("Behavior")]
        public event EventHandler PageActivated
        {
            add { Events.AddHandler(NavPropertyPageControl.ControlEvents.PageActivatedEvent, value); }
            remove { Events.RemoveHandler(NavPropertyPageControl.ControlEvents.PageActivatedEvent, value); }
        }

        /// <summary>
        /// Вызывает событие <see cref="PageActivated"/>.
        /// </summary>
        /// <param name="e">Параметр не используется.</param>
        protected virtual void OnPageActivated(EventArgs e)
        {
            EventHandler eh = (EventHandler)Events[ControlEvents.PageActivatedEvent];
            if (eh != null)
                eh(this, e);
        }

		/// <summary>
		/// Происходит при деактивации страницы свойств.
		/// </summary>
		[ResCategory("Behavior")]
        public event EventHandler PageDeactivated
		{
			add { Events.AddHandler(NavPropertyPageControl.ControlEvents.PageDeactivatedEvent, value); }
            remove { Events.RemoveHandler(NavPropertyPageControl.ControlEvents.PageDeactivatedEvent, value); }
		}

		/// <summary>
        /// Вызывает событие <see cref="PageDeactivated"/>.
		/// </summary>
		/// <param name="e">Параметр не используется.</param>
        protected virtual void OnPageDeactivated(EventArgs e)
		{
            EventHandler eh = (EventHandler)Events[ControlEvents.PageDeactivatedEvent];
			if (eh != null)
				eh(this, e);
		}
        #endregion
        #region IPropertyPageUI, IPropertyPageUI2, IPropertyPageUI members (implicitly)
        object IServiceProvider.GetService(Type serviceType)
        {
            // Exposes the protected GetService through IServiceProvider so that the host or frame
            // can query this page. A null type throws, as in the override.
            return GetService(serviceType);
        }

        void NativeMethods.IPropertyPageUI.Init(IntPtr pageFrame, object activateParams)
        {
            // On the native route EnsureMessageLoop runs first. Then Marshal.GetObjectForIUnknown
            // turns the frame pointer into a managed object, which is wrapped in
            // NavPropertyPageFrame.
            CardControl.EnsureMessageLoop();

            this.pageFrame = new NavPropertyPageFrame(Marshal.GetObjectForIUnknown(pageFrame));
            this.activateParams = CalleFen.Platform.CardHost.ConvertHelper.MarshalFromNative(activateParams);
            // The flag is set only after the handlers return, so if a handler throws, the next
            // Init raises PageInitialized again. A repeated Init still replaces the stored frame
            // and parameters.
            if (!this.pageInitialized)
            {
                OnPageInitialized(EventArgs.Empty);
                this.pageInitialized = true;
            }
        }

        void NativeMethods.IPropertyPageUI.Activated()
        {
            // Activated, Deactivated and Apply only raise the matching events. Both routes share
            // the same handlers.
            OnPageActivated(EventArgs.Empty);
        }

        void NativeMethods.IPropertyPageUI.Deactivated()
        {
            OnPageDeactivated(EventArgs.Empty);
        }

        void NativeMethods.IPropertyPageUI.Apply()
        {
            OnPageApplied(EventArgs.Empty);
        }

        void NativeMethods.IPropertyPageUI.Close()
        {
            // Order matters. PageClosed handlers still see a live page and frame, and only then
            // does Dispose release the frame. Collecting, waiting for finalizers and collecting
            // again lets objects freed by those finalizers be reclaimed in the second pass.
            OnPageClosed(EventArgs.Empty);
            Dispose();
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }

        bool NativeMethods.IPropertyPageUI2.FilterMessage(ref Message lpMsg)
        {
            // Passes the host's message through the application's registered message filters. True
            // means a filter consumed the message.
            return Application.FilterMessage(ref lpMsg);
        }

        void NativeMethods.IPropertyPageUI2.Idle()
        {
            // Raises the application-wide Application.Idle event each time the host reports idle
            // time.
            Application.RaiseIdle(EventArgs.Empty);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            { // Dispose-specific - managed objects only
                // The frame is released only when disposing is true, and it must implement
                // IDisposable or the cast throws. Setting the field to null stops Session,
                // CardHost and the GetService fallback from using the released frame.
                if (this.pageFrame != null)
                {
                    ((IDisposable)this.pageFrame).Dispose();
                    this.pageFrame = null;
                }
            }
            base.Dispose(disposing);
        }
        
        /// <summary>
		/// Возвращает сервис с указанным типом объекта сервиса, который требуется вернуть,
		/// если сервис поддерживается в настоящий момент
		/// </summary>
        /// <param name="serviceType">Тип объекта сервиса, который требуется вернуть</param>
        /// <returns>Экземпляр типа serviceType или <see langword="null"/>, если сервис не поддерживается</returns>
        protected override object GetService(Type serviceType)
        {
            // Lookup order is this page's session, card host, frame and the page itself, then the
            // base lookup through the component's site, and finally the frame, which must
            // implement IServiceProvider. For the first three types the value is returned
            // directly, so before Init they give null without trying the site or the frame.
            if (serviceType == null)
                throw Error.ArgumentNull("serviceType");
            if (serviceType == typeof(UserSession))
                return this.Session;
            if (serviceType == typeof(ICardHost))
                return this.CardHost;
            if (serviceType == typeof(NavPropertyPageFrame))
                return this.PageFrame;
            if (serviceType == typeof(NavPropertyPageControl))
                return this;
            object result = base.GetService(serviceType);
            if (result == null && this.pageFrame != null)
                result = ((IServiceProvider)this.pageFrame).GetService(serviceType);
            return result;
        }

        #endregion

        #region IPropertyPageUI2 members (explicitly)

        void IPropertyPageUI.Init(IPropertyPageFrame pageFrame, ParameterCollection parameters)
        {
            // On the managed route the frame and parameters are stored as given, with no
            // marshalling. Otherwise it matches the native Init.
            CardControl.EnsureMessageLoop();

            this.pageFrame = pageFrame;
            this.activateParams = parameters;

            // Вызов OnPageInitialized возможен только при открытии карточки первый раз,
            // при следующих открытиях этот вызов недопустим.
            if (!this.pageInitialized)
            {
                OnPageInitialized(EventArgs.Empty);
                this.pageInitialized = true;
            }
        }

        void IPropertyPageUI.Close()
        {
            // The same close sequence as the native Close: the event first, then disposal, then
            // the forced collection.
            OnPageClosed(EventArgs.Empty);
            Dispose();
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }

        void IPropertyPageUI.Apply()
        {
            OnPageApplied(EventArgs.Empty);
        }

        void IPropertyPageUI.Activated()
        {
            OnPageActivated(EventArgs.Empty);
        }

        void IPropertyPageUI.Deactivated()
        {
            OnPageDeactivated(EventArgs.Empty);
        }
        #endregion

	}
}
