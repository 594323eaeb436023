/*
 * Hosts a card inside a Windows Forms container and answers the card host's calls through two
 * parallel sets of interfaces: native ones that take pointers, strings and packed integers, and
 * managed ones that take typed objects. Each native member converts its arguments and forwards
 * them to the matching managed member, which stores state and raises one of the control's events.
 * The conversions wrap COM pointers, parse Guid strings and split the packed activation integer. A
 * host is expected to call Init, then QueryActivate, Load and Activate, and later QueryClose,
 * Close and Unload; the control keeps the session, card data, host and frame between these calls,
 * and Close and Dispose release them. A per-thread stack records cards that were activated and not
 * yet closed, and GetParentCard falls back to it. The control also behaves like a dialog form,
 * with key preview, accept and cancel buttons, and a service lookup that passes unknown requests
 * on to the frame or host.
 */
namespace CalleFen.Platform.WinForms {
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Collections;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;
    using System.Drawing.Design;
    using System.Runtime.InteropServices;
    using System.Globalization;
    using System.Threading;
    using CardModel = CalleFen.Platform.ObjectManager;
    using CardHost = CalleFen.Platform.CardHost;
    
    #region CardControl
    
    // 
    // CardControl
    // 
    
    /// <summary>
    /// Элемент управления для представления карточки с возможностью отображения и редактирования данных
    /// </summary>
    [ToolboxItem(false)]
    [DefaultEvent("CardActivated")]
    [Designer(typeof(CalleFen.Platform.WinForms.Design.CardControlDesigner), typeof(IRootDesigner))]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true), ComDefaultInterface(typeof(Interop.NativeMethods.ICardUI)),
     Guid("0716E023-6A9A-4D73-9662-A2CDEFCD851A")]
    public class CardControl : ContainerControl, IServiceProvider, Interop.NativeMethods.ICardInitialize, 
        Interop.NativeMethods.ICard, Interop.NativeMethods.ICardUI, Interop.NativeMethods.ICardUI2, 
        Interop.NativeMethods.ICardUIAction, Interop.NativeMethods.ICardUIAction2,
        CardHost.ICardInitialize, CardHost.ICard, CardHost.ICardUI, CardHost.ICardUIAction

    {
        private const int STATUS_WANT_ALLKEYS = 0x1000;
        /// <summary>
        /// Holds the cards activated on the current thread, most recent on top. Because the field
        /// is thread-static, each thread starts with null, so OnCardActivating creates the stack
        /// lazily and every reader must handle null.
        /// </summary>
        [ThreadStatic]
        private static Stack<CardControl> activeCards;
        
        // Fields
        private CardModel.UserSession session;
        /// <summary>
        /// Set by Init and cleared by Close or Dispose through Cleanup; while it is null, the card
        /// Id reads as Guid.Empty.
        /// </summary>
        private CardModel.CardData cardData;
        /// <summary>
        /// Set by QueryActivate, or only for the duration of Perform when no host was stored.
        /// Dispose disposes it only when isNativeCardHost is true.
        /// </summary>
        private CardHost.ICardHost cardHost;
        /// <summary>
        /// Set by Load. When present it is preferred over the host for messages, service lookup and
        /// closing.
        /// </summary>
        private CardHost.ICardFrame cardFrame;
        private CardHost.ActivateMode activateMode;
        private CardHost.ActivateFlags activateFlags;
        private object activateParams;
        private Guid modeId;
        private Guid shortcutId;
        private Guid folderId;
        /// <summary>
        /// Guards CardInitialized so the event is raised on the first successful Init only,
        /// although later Init calls still replace session and cardData.
        /// </summary>
        private bool cardInitialized;
        private DialogResult dialogResult;
        private bool keyPreview;
        /// <summary>
        /// The button that Enter clicks. UpdateDefaultButton chooses it, and SetDefaultButton keeps
        /// NotifyDefault in sync, so it can differ from acceptButton while another button has
        /// focus.
        /// </summary>
        private IButtonControl defaultButton;
        private IButtonControl acceptButton;
        private IButtonControl cancelButton;
        /// <summary>
        /// Set once the native QueryActivate wraps a COM host pointer in a CardHost object. Dispose
        /// checks it, so only such wrappers are disposed by this control, while a host handed in
        /// through the managed interface is not disposed here.
        /// </summary>
        private bool isNativeCardHost;

        /// <summary>
        /// Сессия
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CardModel.UserSession Session {
            // Null until Init, and null again after Close or Dispose, since Cleanup clears it.
            get { return session; }
        }
        /// <summary>
        /// Данные карточки
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CardModel.CardData CardData { 
            get { return cardData; }
        }
        /// <summary>
        /// CardHost
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CardHost.ICardHost CardHost { 
            // Stays null until QueryActivate, except while Perform runs with a temporary host.
            get { return cardHost; }
        }
        /// <summary>
        /// CardFrame
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CardHost.ICardFrame CardFrame {
            // Null until Load; Close throws while it is null.
            get { return cardFrame; } 
        }
        /// <summary>
        /// Режим активации карточки 
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CardHost.ActivateMode ActivateMode { 
            get { return activateMode; } 
        }
        /// <summary>
        /// Флаги активации карточки 
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CardHost.ActivateFlags ActivateFlags { 
            get { return activateFlags; } 
        }
        /// <summary>
        /// Параметры активации карточки
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object ActivateParams { 
            get { return activateParams; } 
        }
        /// <summary>
        /// Uid режима
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Guid ModeId {
            // This value, ShortcutId and FolderId are set only by QueryActivate; Activate receives
            // the same values but does not store them.
            get { return modeId; } 
        }
        /// <summary>
        /// Uid ярлыка
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Guid ShortcutId {
            get { return shortcutId; } 
        }


        /// <summary>
        /// Uid папки, в которой раскрылось дерево. Полезно при расширении папок.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Guid FolderId {
            get { return folderId; }
        }

        /// <summary>
        /// Возвращает или задает DialogResult 
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [ResCategory("Behavior")]
        public DialogResult DialogResult {
            get { return dialogResult; }
            set { dialogResult = value; }
        }

        /// <summary>
        /// Возвращает или задает значение, указывающее, будет ли форма получать события нажатия клавиши перед тем, как событие будет передано элементу управления с фокусом
        /// </summary>
        [Browsable(true)]
        [DefaultValue(false)]
        [ResCategory("Behavior")]
        public bool KeyPreview
        {
            get { return keyPreview; }
            set { keyPreview = value; }
        }

        /// <summary>
        /// Возвращает или задает кнопку принятия для формы
        /// </summary>
        [Browsable(true)]
        [DefaultValue(null)]
        [ResCategory("Behavior")]
        public IButtonControl AcceptButton
        {
            get { return acceptButton; }
            set
            {
                // Recomputes the default button only on a real change, so assigning the same
                // button again does not override a focused button's default status.
                if (acceptButton != value)
                {
                    acceptButton = value;
                    UpdateDefaultButton();
                }
            }
        }

        /// <summary>
        /// Возвращает или задает отменяющую кнопку для формы
        /// </summary>
        [Browsable(true)]
        [DefaultValue(null)]
        [ResCategory("Behavior")]
        public IButtonControl CancelButton {
            get { return cancelButton; }
            set { cancelButton = value; }
        }
        
        /// <summary>
        /// Событие, вызываемое когда инициализируются Сессия и Карточка
        /// </summary>
        [ResCategory("Behavior")]
        public event EventHandler CardInitialized {
            // Handlers are kept in the control's Events list under a key from ControlEvents, and
            // each On method reads them back by the same key.
            add { Events.AddHandler(ControlEvents.CardInitializedEvent, value); }
            remove { Events.RemoveHandler(ControlEvents.CardInitializedEvent, value); }
        }
        
        /// <summary>
        /// Событие, вызываемое при попытки активации карточки.
        /// </summary>
        [ResCategory("Behavior")]
        public event EventHandler<CardActivatingEventArgs> CardActivating {
            add { Events.AddHandler(ControlEvents.CardActivatingEvent, value); }
            remove { Events.RemoveHandler(ControlEvents.CardActivatingEvent, value); }
        }

        /// <summary>
        /// Событие, вызываемое при активации карточки
        /// </summary>
        [ResCategory("Behavior")]
        public event EventHandler<CardActivatedEventArgs> CardActivated {
            add { Events.AddHandler(ControlEvents.CardActivatedEvent, value); }
            remove { Events.RemoveHandler(ControlEvents.CardActivatedEvent, value); }
        }

        /// <summary>
        /// Событие, вызываемое при закрытии карточки
        /// </summary>
        [ResCategory("Behavior")]
        public event EventHandler<CardClosingEventArgs> CardClosing {
            add { Events.AddHandler(ControlEvents.CardClosingEvent, value); }
            remove { Events.RemoveHandler(ControlEvents.CardClosingEvent, value); }
        }

        /// <summary>
        /// Событие, вызываемое после закрытия карточки
        /// </summary>
        [ResCategory("Behavior")]
        public event EventHandler CardClosed {
            add { Events.AddHandler(ControlEvents.CardClosedEvent, value); }
            remove { Events.RemoveHandler(ControlEvents.CardClosedEvent, value); }
        }

        /// <summary>
        /// Событие, вызываемое после загрузки компонента визуализации карточки
        /// </summary>
        [ResCategory("Behavior")]
        public event EventHandler CardLoaded {
            add { Events.AddHandler(ControlEvents.CardLoadedEvent, value); }
            remove { Events.RemoveHandler(ControlEvents.CardLoadedEvent, value); }
        }

        /// <summary>
        /// Событие, вызываемое перед выгрузкой компонента визуализации карточки
        /// </summary>
        [ResCategory("Behavior")]
        public event EventHandler CardUnloaded {
            add { Events.AddHandler(ControlEvents.CardUnloadedEvent, value); }
            remove { Events.RemoveHandler(ControlEvents.CardUnloadedEvent, value); }
        }

        /// <summary>
        /// Событие, ызываемое при обработке действия
        /// </summary>
        [ResCategory("Behavior")]
        public event EventHandler<CardActionEventArgs> CardAction {
            add { Events.AddHandler(ControlEvents.CardActionEvent, value); }
            remove { Events.RemoveHandler(ControlEvents.CardActionEvent, value); }
        }

        #region ICardInitialize Members

        /// <summary>
        /// The session is built first because the card data wrapper is created against it; both
        /// then go to the managed Init.
        /// </summary>
        void Interop.NativeMethods.ICardInitialize.Init(IntPtr session, IntPtr cardData) {
            CardModel.UserSession sessionObj = CardModel.ComFactory.GetUserSession(session);
            ((CardHost.ICardInitialize)this).Init(sessionObj, CardModel.ComFactory.GetCardData(cardData, sessionObj));
        }

        void CardHost.ICardInitialize.Init(CardModel.UserSession session, CardModel.CardData cardData) {
            // Registered before anything else so message filtering works even when the card window
            // was not created by a WinForms message loop.
            EnsureMessageLoop();

            this.session = session;
            this.cardData = cardData;

            // Стабильный идентификатор локализованной культурной информации
            int cultureInfoLCID = Convert.ToInt32(this.session.Properties["LocaleID"].Value, CultureInfo.InvariantCulture);
            if (cultureInfoLCID > 0 && Thread.CurrentThread.CurrentCulture.LCID != cultureInfoLCID) {
                Thread.CurrentThread.CurrentCulture = new CultureInfo(cultureInfoLCID);
                Thread.CurrentThread.CurrentUICulture = Thread.CurrentThread.CurrentCulture;
            }
            
            // The flag is set after the handlers run, so a handler that throws leaves it false and
            // the event is raised again on the next Init.
            if (!cardInitialized) {
                OnCardInitialized(EventArgs.Empty);
                cardInitialized = true;
            }
        }

        #endregion

        #region ICard Members

        string Interop.NativeMethods.ICard.ID {
            // Converts the managed Id with ConvertHelper, so the native caller gets the text form
            // of whatever Guid the managed member returns.
            get { return ConvertHelper.GuidToString(((CardHost.ICard)this).Id); }
        }

        void Interop.NativeMethods.ICard.Refresh() {
            ((CardHost.ICard)this).Refresh();
        }

        Guid CardHost.ICard.Id {
            // Reads Guid.Empty before Init and after Close, because cardData is null then.
            get { return cardData == null ? Guid.Empty : cardData.Id; }
        }
        
        void CardHost.ICard.Refresh() {
            // Delegates to the overridable RefreshControl, which does nothing by default, so a
            // derived card must override it to react to refresh requests.
            RefreshControl();
        }

        /// <summary>
        /// Обновляет содержимое контрола при получении внешнего события обновления карточки
        /// </summary>
        protected virtual void RefreshControl() {
        }

        #endregion

        #region ICardUI Members
        
        int Interop.NativeMethods.ICardUI.QueryActivate(IntPtr cardHost, int activateFlags, string modeId, string shortcutId, string folderId, object activateParams) {
            // Marks the host as a wrapper that this control creates from the COM pointer, so
            // Dispose will dispose it.
            isNativeCardHost = true;
            // The packed activateFlags integer is split into mode and flags, the three Guid
            // strings are parsed, and the parameter object is marshalled before the managed
            // QueryActivate runs. The ActionFlags result is returned to the native caller as an
            // int.
            return (int)((CardHost.ICardUI)this).QueryActivate(new CardHost.CardHost(Marshal.GetObjectForIUnknown(cardHost), Session),
                NativeActivateFlags2ActivateMode(activateFlags), NativeActivateFlags2ActivateFlags(activateFlags),
                ConvertHelper.StringToGuid(modeId), ConvertHelper.StringToGuid(shortcutId), ConvertHelper.StringToGuid(folderId), CalleFen.Platform.CardHost.ConvertHelper.MarshalFromNative(activateParams));
        }

        CardHost.ActionFlags CardHost.ICardUI.QueryActivate(CardHost.ICardHost cardHost, CardHost.ActivateMode activateMode, CardHost.ActivateFlags activateFlags, Guid modeId, Guid shortcutId, Guid folderId, object activateParams) {
            // All activation context is stored before CardActivating is raised, so handlers can
            // read it through the properties, and so the mode check in OnCardActivating sees the
            // new mode.
            this.cardHost = cardHost;
            this.modeId = modeId;
            this.shortcutId = shortcutId;
            this.folderId = folderId;
            this.activateMode = activateMode;
            this.activateFlags = activateFlags;
            this.activateParams = activateParams;
            CardActivatingEventArgs args = new CardActivatingEventArgs(this.activateMode, this.activateFlags, this.activateParams);
            OnCardActivating(args);
            // Handlers report their decision by setting ActionFlags on the event arguments; the
            // value starts as whatever CardActivatingEventArgs sets initially.
            return args.ActionFlags;
        }

        void Interop.NativeMethods.ICardUI.GetWindowSize(int activateFlags, ref int width, ref int height, ref int minWidth, ref int minHeight, ref bool canResize) {
            ((CardHost.ICardUI)this).GetWindowSize(
                NativeActivateFlags2ActivateMode(activateFlags), NativeActivateFlags2ActivateFlags(activateFlags),
                ref width, ref height, ref minWidth, ref minHeight, ref canResize);
        }
        
        void CardHost.ICardUI.GetWindowSize(CardHost.ActivateMode activateMode, CardHost.ActivateFlags activateFlags, ref int width, ref int height, ref int minWidth, ref int minHeight, ref bool canResize) {
            // Reports the control's current size and minimum size; the activation mode and flags
            // are not consulted.
            width = Width;
            height = Height;
            minWidth = MinimumSize.Width;
            minHeight = MinimumSize.Height;
            // Resizing is refused only when a non-empty minimum size equals the maximum size. With
            // both at 400x300 the result is false; with an empty minimum it is true whatever the
            // maximum is.
            canResize = MinimumSize.IsEmpty || this.MinimumSize != MaximumSize;
        }

        void Interop.NativeMethods.ICardUI.Load(IntPtr cardFrame) {
            ((CardHost.ICardUI)this).Load(new CardHost.CardFrame(Marshal.GetObjectForIUnknown(cardFrame), Session));
        }

        void CardHost.ICardUI.Load(CardHost.ICardFrame cardFrame) {
            // Stored before CardLoaded is raised, so handlers can already use the frame.
            this.cardFrame = cardFrame;
            OnCardLoaded(EventArgs.Empty);
        }

        void Interop.NativeMethods.ICardUI.Activate(int activateFlags, string modeId, string shortcutId, string folderId, object activateParams) {
            ((CardHost.ICardUI)this).Activate(NativeActivateFlags2ActivateMode(activateFlags), NativeActivateFlags2ActivateFlags(activateFlags),
                ConvertHelper.StringToGuid(modeId), ConvertHelper.StringToGuid(shortcutId), ConvertHelper.StringToGuid(folderId), CalleFen.Platform.CardHost.ConvertHelper.MarshalFromNative(activateParams));
        }

        void CardHost.ICardUI.Activate(CardHost.ActivateMode activateMode, CardHost.ActivateFlags activateFlags, Guid modeId, Guid shortcutId, Guid folderId, object activateParams) {
            // Only the mode, flags and parameters are updated here; the Guids keep the values that
            // QueryActivate stored.
            this.activateMode = activateMode;
            this.activateFlags = activateFlags;
            this.activateParams = activateParams;
            CardActivatedEventArgs args = new CardActivatedEventArgs(this.activateMode, this.activateFlags, this.activateParams);
            OnCardActivated(args);
        }

        int Interop.NativeMethods.ICardUI.QueryClose() {
            return (int)((CardHost.ICardUI)this).QueryClose();
        }

        CardHost.ActionFlags CardHost.ICardUI.QueryClose() {
            // Handlers decide the result through ActionFlags on the event arguments, which is
            // returned to the host.
            CardClosingEventArgs args = new CardClosingEventArgs();
            OnCardClosing(args);
            return args.ActionFlags;
        }

        void Interop.NativeMethods.ICardUI.Close() {
            ((CardHost.ICardUI)this).Close();
        }

        void CardHost.ICardUI.Close() {
            // CardClosed runs first, while session and card data are still available to handlers,
            // and it removes the card from the active stack. Cleanup then clears both references.
            OnCardClosed(EventArgs.Empty);
            Cleanup();
        }

        void Interop.NativeMethods.ICardUI.Unload() {
            ((CardHost.ICardUI)this).Unload();
        }

        void CardHost.ICardUI.Unload() {
            // Handlers run before Dispose, so the control and its children are still usable inside
            // CardUnloaded.
            OnCardUnloaded(EventArgs.Empty);
            Dispose();
            
            // Runs a full collection, waits for pending finalizers, and collects again, so that
            // objects released by finalizers in the first pass are reclaimed as well.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }

        bool Interop.NativeMethods.ICardUI2.FilterMessage(ref Message message) {
            // The struct is boxed to pass through the managed signature, then unboxed again so
            // changes made by filters reach the native caller.
            object boxedMessage = message;
            bool filtered = ((CardHost.ICardUI)this).FilterMessage(ref boxedMessage);
            message = (Message)boxedMessage;
            return filtered;
        }

        bool CardHost.ICardUI.FilterMessage(ref object message) {
            Message nativeMessage = (Message)message;
            // Runs the IMessageFilter instances registered with Application; a true result means a
            // filter consumed the message.
            bool filtered = Application.FilterMessage(ref nativeMessage);
            message = nativeMessage;
            return filtered;
        }

        void Interop.NativeMethods.ICardUI2.Idle() {
            ((CardHost.ICardUI)this).Idle();
        }

        void CardHost.ICardUI.Idle() {
            // Raises Application.Idle, so idle handlers run when the host drives the loop instead
            // of a WinForms message loop.
            Application.RaiseIdle(EventArgs.Empty);
        }

        void Interop.NativeMethods.ICardUIAction.Perform(IntPtr cardHost, string actionId, string modeId) {
            ((Interop.NativeMethods.ICardUIAction2)this).Perform(cardHost, actionId, modeId, null);
        }

        void Interop.NativeMethods.ICardUIAction2.Perform(IntPtr cardHost, string actionId, string modeId, object hostParams)
        {
            // A host already stored by QueryActivate is reused. Otherwise a temporary wrapper
            // around the pointer is created for this call only.
            bool ourCardHost = false;
            if (this.cardHost == null)
            {
                this.cardHost = new CardHost.CardHost(Marshal.GetObjectForIUnknown(cardHost), Session);
                ourCardHost = true;
            }
            try
            {
                CardActionEventArgs args = new CardActionEventArgs(ConvertHelper.StringToGuid(actionId), ConvertHelper.StringToGuid(modeId));
                OnCardAction(args);
            }
            finally
            {
                // Placed in finally, so the temporary wrapper is disposed and the field reset even
                // when a CardAction handler throws. A host stored earlier is left untouched.
                if (ourCardHost)
                {
                    this.cardHost.Dispose();
                    this.cardHost = null;
                }
            }
        }

        void CardHost.ICardUIAction.Perform(CardHost.ICardHost cardHost, Guid actionId, Guid modeId) {
            ((CardHost.ICardUIAction)this).Perform(cardHost, actionId, modeId, null);
        }

        void CardHost.ICardUIAction.Perform(CardHost.ICardHost cardHost, Guid actionId, Guid modeId, object hostParams) {
            // Follows the same pattern as the native Perform, but the host object comes from the
            // caller, so it is only cleared afterwards, not disposed.
            bool ourCardHost = false;
            try {
                if (this.cardHost == null) {
                    this.cardHost = cardHost;
                    ourCardHost = true;
                }
                CardActionEventArgs args = new CardActionEventArgs(actionId, modeId);
                OnCardAction(args);
            } finally {
                if (ourCardHost)
                    this.cardHost = null;
            }
        }

        #endregion

        #region IServiceProvider Members

        object IServiceProvider.GetService(Type serviceType) {
            // Routes the interface call to the protected GetService override below.
            return GetService(serviceType);
        }

        #endregion

        #region Public methods

        public void Close() {
            // Closing goes through the frame, so it only works after Load and before Dispose
            // clears the frame.
            if (cardFrame == null) {
                throw new InvalidOperationException();
            }
            cardFrame.Close();
        }
        
        public CardHost.MessageResult ShowMessage(string text, string caption, CardHost.MessageType messageType, CardHost.MessageButtons buttons) {
            // Prefers the frame, then the host with this control's window as owner, and falls back
            // to a plain MessageBox. The frame and host take the caption before the text.
            if (cardFrame != null)
                return cardFrame.ShowMessage(caption, text, string.Empty, messageType, buttons);
            if (cardHost != null)
                return cardHost.ShowMessage(caption, text, string.Empty, messageType, buttons, Handle);
            // The MessageBox fallback is owned by this control; ConvertHelper maps the buttons,
            // icon and result between the card types and the WinForms types.
            return ConvertHelper.GetMessageResult(MessageBox.Show(this, text, caption, ConvertHelper.GetMessageBoxButtons(buttons), ConvertHelper.GetMessageBoxIcon(messageType)));
        }

        public CardHost.MessageResult ShowMessage(string text, string caption, string details, CardHost.MessageType messageType, CardHost.MessageButtons buttons) {
            if (cardFrame != null)
                return cardFrame.ShowMessage(caption, text, details, messageType, buttons);
            if (cardHost != null)
                return cardHost.ShowMessage(caption, text, details, messageType, buttons, Handle);
            // In this MessageBox fallback the details string is not shown.
            return ConvertHelper.GetMessageResult(MessageBox.Show(this, text, caption, ConvertHelper.GetMessageBoxButtons(buttons), ConvertHelper.GetMessageBoxIcon(messageType)));
        }

        public CardHost.MessageResult ShowMessage(string text, string caption, string details) {
            return ShowMessage(text, caption, details, CalleFen.Platform.CardHost.MessageType.Information, CalleFen.Platform.CardHost.MessageButtons.OK);
        }

        public CardHost.MessageResult ShowMessage(string text, string caption) {
            return ShowMessage(text, caption, string.Empty, CalleFen.Platform.CardHost.MessageType.Information, CalleFen.Platform.CardHost.MessageButtons.OK);
        }

        public CardHost.MessageResult ShowMessage(string text) {
            // Uses the control's own Text as the caption.
            return ShowMessage(text, Text, string.Empty, CalleFen.Platform.CardHost.MessageType.Information, CalleFen.Platform.CardHost.MessageButtons.OK);
        }

        /// <summary>
        /// Метод для получения активной карточки (устарел)
        /// </summary>
        [Obsolete("Use GetParentCard")]
        public static CardControl GetActiveCard() {
            // Returns the most recently activated card still open on this thread, or null if there
            // is none.
            if (activeCards != null && activeCards.Count > 0)
                return activeCards.Peek();
            return null;
        }

        /// <summary>
        /// Метод для получения активных карточек
        /// </summary>
        public static CardControl[] GetActiveCards() {
            // Returns null, not an empty array, when no card has been activated on this thread
            // yet. Otherwise the array lists the top of the stack first.
            if (activeCards == null)
                return null;
            return activeCards.ToArray();
        }

        /// <summary>
        /// Метод возвращает родительскую карточку для указанного элемента управления
        /// </summary>
        public static CardControl GetParentCard(Control control) {
            if (control == null)
                throw new ArgumentNullException("control");
            // First asks the containing form, if it implements IChildForm, for its card; a null
            // answer falls through to the parent walk.
            IChildForm childForm = control.FindForm() as IChildForm;
            if (childForm != null) {
                var parentCardControl = childForm.GetParentCardControl();
                if (parentCardControl != null)
                    return parentCardControl;
            }
            // Then walks up the parent chain and returns the nearest enclosing CardControl; the
            // control passed in is not tested itself.
            while (control.Parent != null) {
                if (control.Parent is CardControl)
                    return (CardControl)control.Parent;

                control = control.Parent;
            }
            // With no enclosing card, falls back to the top of this thread's active stack, which
            // may be null.
            return GetActiveCard();
        }

        #endregion

        #region Overrides

        /// <exclude/>
        protected override void Dispose(bool disposing) {
            // Managed references are released only on explicit disposal, not when called from a
            // finalizer.
            if (disposing) {
                Cleanup();
                if (cardFrame != null) {
                    cardFrame.Dispose();
                    cardFrame = null;
                }
                // The host is disposed only when it is the wrapper built by the native
                // QueryActivate.
                if (cardHost != null && isNativeCardHost) {
                    cardHost.Dispose();
                    cardHost = null;
                }
            }
            base.Dispose(disposing);
        }

        /// <exclude/>
        protected override object GetService(Type serviceType) {
            if (serviceType == null) {
                throw Error.ArgumentNull("serviceType");
            }
            // Card-specific services are answered directly from this control's fields, so they
            // return null before the matching lifecycle step.
            if (serviceType == typeof(CardModel.UserSession)) {
                return Session;
            }
            if (serviceType == typeof(CardModel.CardData)) {
                return CardData;
            }
            if (serviceType == typeof(CardHost.ICardHost)) {
                return CardHost;
            }
            if (serviceType == typeof(CardHost.ICardFrame)) {
                return CardFrame;
            }
            if (serviceType == typeof(CardControl)) {
                return this;
            }
            // Other types go to the site first. Only if that returns null is the frame asked, or
            // the host when there is no frame; both are never asked.
            object service = base.GetService(serviceType);
            if (service == null) {
                if (cardFrame != null) {
                    service = cardFrame.GetService(serviceType);
                } else if (cardHost != null) {
                    service = cardHost.GetService(serviceType);
                }
            }
            return service;
        }
        
        /// <exclude/>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.UnmanagedCode)]
        protected override bool ProcessKeyPreview(ref Message m) {
            // With KeyPreview on, ProcessKeyEventArgs raises this control's own key events first;
            // if they handle the key, the focused child never receives it.
            if (keyPreview && ProcessKeyEventArgs(ref m)) {
                return true;
            }
            return base.ProcessKeyPreview(ref m);
        }

        /// <exclude/>
        [System.Security.Permissions.UIPermission(System.Security.Permissions.SecurityAction.LinkDemand, Window = System.Security.Permissions.UIPermissionWindow.AllWindows)]
        protected override bool ProcessDialogKey(Keys keyData) {
            // Only keys pressed without Ctrl or Alt are handled here. Shift+Enter still counts as
            // Enter because Shift is not masked, while Ctrl+Enter goes straight to the base class.
            if ((keyData & (Keys.Control | Keys.Alt)) == 0) {
                switch (keyData & Keys.KeyCode) {
                    case Keys.Return:
                        if (defaultButton != null) {
                            // Enter clicks the current default button, which may be a focused
                            // button rather than AcceptButton.
                            defaultButton.PerformClick();
                            return true;
                        }
                        break;
                    case Keys.Escape:
                        if (cancelButton != null) {
                            // Escape clicks CancelButton; unlike AcceptButton, it takes no part in
                            // default-button bookkeeping.
                            cancelButton.PerformClick();
                            return true;
                        }
                        break;
                }
            }
            return base.ProcessDialogKey(keyData);
        }

        /// <exclude/>
        [System.Security.Permissions.UIPermission(System.Security.Permissions.SecurityAction.LinkDemand, Window = System.Security.Permissions.UIPermissionWindow.AllWindows)]
        protected override bool ProcessTabKey(bool forward) {
            // Moves focus among tab-stop controls, including those in nested containers, and wraps
            // from the last control back to the first.
            return SelectNextControl(ActiveControl, forward, true, true, true);
        }

        /// <exclude/>
        protected override void UpdateDefaultButton() {
            // Descends through nested containers to the innermost control that has focus.
            ContainerControl container = this;
            while (container.ActiveControl is ContainerControl) {
                container = container.ActiveControl as ContainerControl;
            }
            // A focused button becomes the default itself; otherwise AcceptButton takes that role,
            // and it may be null.
            if (container.ActiveControl is IButtonControl) {
                SetDefaultButton((IButtonControl)container.ActiveControl);
            } else {
                SetDefaultButton(AcceptButton);
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Событие, вызываемое когда инициализируются Сессия и Карточка
        /// </summary>
        protected virtual void OnCardInitialized(EventArgs e) {
            // Handlers are looked up each time the event is raised, so handlers added or removed
            // later take effect on the next raise.
            EventHandler cardInitialized = (EventHandler)Events[ControlEvents.CardInitializedEvent];
            if (cardInitialized != null) {
                cardInitialized(this, e);
            }
        }

        /// <summary>
        /// Событие, вызываемое при попытке активации карточки
        /// </summary>
        protected virtual void OnCardActivating(CardActivatingEventArgs e) {
            // Created on the first activation on each thread, because a thread-static field starts
            // as null there.
            if (activeCards == null) {
                activeCards = new Stack<CardControl>();
            }
            // Cards activated for printing are not pushed, so they never become the active card,
            // and closing such a card leaves the stack as it was.
            if (ActivateMode != CalleFen.Platform.CardHost.ActivateMode.Print) {
                // A card activated more than once is pushed once for each activation.
                activeCards.Push(this);
            }
            EventHandler<CardActivatingEventArgs> cardActivating = (EventHandler<CardActivatingEventArgs>)Events[ControlEvents.CardActivatingEvent];
            if (cardActivating != null) {
                cardActivating(this, e);
            }
        }

        /// <summary>
        /// Событие, вызываемое при активации карточки
        /// </summary>
        protected virtual void OnCardActivated(CardActivatedEventArgs e) {
            EventHandler<CardActivatedEventArgs> cardActivated = (EventHandler<CardActivatedEventArgs>)Events[ControlEvents.CardActivatedEvent];
            if (cardActivated != null) {
                cardActivated(this, e);
            }
        }

        /// <summary>
        /// Событие, вызываемое при закрытии карточки
        /// </summary>
        protected virtual void OnCardClosing(CardClosingEventArgs e) {
            EventHandler<CardClosingEventArgs> cardClosing = (EventHandler<CardClosingEventArgs>)Events[ControlEvents.CardClosingEvent];
            if (cardClosing != null) {
                cardClosing(this, e);
            }
        }

        /// <summary>
        /// Событие, вызываемое после закрытия карточки
        /// </summary>
        protected virtual void OnCardClosed(EventArgs e) {
            // The whole stack is searched for this card. The other cards are set aside and pushed
            // back in their original order, so every entry of this card is removed (a card activated
            // again stands on the stack more than once) even when it is not on top. If this card is
            // not found, every card is restored and the stack is unchanged.
            if (activeCards != null && activeCards.Count > 0) {
                // Example: with B on top, then this card, then A, then this card again at the
                // bottom, only A and B go into tempStack. Both entries of this card are dropped,
                // and the stack ends as B over A.
                Stack<CardControl> tempStack = new Stack<CardControl>();
                while (activeCards.Count > 0) {
                    CardControl card = activeCards.Pop();
                    if (card == this)
                        continue;
                    tempStack.Push(card);
                }
                while (tempStack.Count > 0)
                    activeCards.Push(tempStack.Pop());
            }

            EventHandler cardClosed = (EventHandler)Events[ControlEvents.CardClosedEvent];
            if (cardClosed != null) {
                cardClosed(this, e);
            }
        }

        /// <summary>
        /// Событие, вызываемое после загрузки компонента визуализации карточки
        /// </summary>
        protected virtual void OnCardLoaded(EventArgs e) {
            EventHandler cardLoaded = (EventHandler)Events[ControlEvents.CardLoadedEvent];
            if (cardLoaded != null) {
                cardLoaded(this, e);
            }
        }

        /// <summary>
        /// Событие, вызываемое перед выгрузкой компонента визуализации карточки
        /// </summary>
        protected virtual void OnCardUnloaded(EventArgs e) {
            EventHandler cardUnloaded = (EventHandler)Events[ControlEvents.CardUnloadedEvent];
            if (cardUnloaded != null) {
                cardUnloaded(this, e);
            }
        }

        /// <summary>
        /// Событие, ызываемое при обработке действия
        /// </summary>
        protected virtual void OnCardAction(CardActionEventArgs e) {
            EventHandler<CardActionEventArgs> cardAction = (EventHandler<CardActionEventArgs>)Events[ControlEvents.CardActionEvent];
            if (cardAction != null) {
                cardAction(this, e);
            }
        }

        #endregion

        #region Utils

        /// <summary>
        /// Для того, чтобы работала фильтрация сообщений, необходимо зарегистрировать обработчик событий для цикла сообщений.
        /// Например, если карточка открывается через CreateWindowEx, то Application не создает цикл событий для потока, и фильтрации сообщений не происходит.
        /// </summary>
        internal static void EnsureMessageLoop() {
            // The callback always returns true, reporting the loop as active.
            Application.RegisterMessageLoop(() => { return true; });
        }

        private void SetDefaultButton(IButtonControl button) {
            // Notifications fire only when the button changes: the old button is told it lost
            // default status before the new one is told it gained it.
            if (defaultButton != button)
            {
                if (defaultButton != null)
                {
                    defaultButton.NotifyDefault(false);
                }
                if (button != null)
                {
                    button.NotifyDefault(true);
                }
                defaultButton = button;
            }
        }
        
        private void Cleanup() {
            // Only the session and card data are cleared here; the host and frame are released by
            // Dispose.
            cardData = null;
            session = null;
        }

        private CardHost.ActivateMode NativeActivateFlags2ActivateMode(int activateFlags) {
            // The low eight bits hold the mode, so 0x0302 gives the mode value 2.
            return (CardHost.ActivateMode)(activateFlags & 0xff);
        }

        private CardHost.ActivateFlags NativeActivateFlags2ActivateFlags(int activateFlags) {
            // The bits above the low eight are shifted down to form the flags, and bit 0x2 of the
            // low byte also adds ShowSplash. For 0x0302 the flags are 0x03 plus ShowSplash.
            CardHost.ActivateFlags flags = (CardHost.ActivateFlags)(activateFlags >> 8);
            if ((activateFlags & 0x2) != 0)
                flags |= CalleFen.Platform.CardHost.ActivateFlags.ShowSplash;
            return flags;
        }
        #endregion

        #region ControlEvents
        private static class ControlEvents {
            /// <summary>
            /// Each key is a distinct object compared by reference, which gives every event its own
            /// slot in the Events list.
            /// </summary>
            public static readonly object CardInitializedEvent = new object();
            public static readonly object CardActivatingEvent = new object();
            public static readonly object CardActivatedEvent = new object();
            public static readonly object CardClosingEvent = new object();
            public static readonly object CardClosedEvent = new object();
            public static readonly object CardLoadedEvent = new object();
            public static readonly object CardUnloadedEvent = new object();
            public static readonly object CardActionEvent = new object();
        }
        #endregion
    }
    #endregion
}
