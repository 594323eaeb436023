/*
 * Hosts a WPF card inside a card host that drives it through COM and managed interfaces, and turns
 * each host call into a .NET event. Each native interface member converts raw pointers, string ids
 * and the packed integer flags into managed types and forwards to the matching explicit CardHost
 * interface member, which stores state and raises the event. The host's calls run in a lifecycle
 * order: Init supplies session and card data, QueryActivate supplies host, ids and flags, Load
 * supplies the frame, then Activate, QueryClose, Close and Unload. A per-thread stack tracks which
 * card was activated most recently. Message boxes and service lookups go to the frame first, then
 * to the host, then to a local fallback.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using CalleFen.Platform.CardHost;
using CalleFen.Platform.ObjectManager;

namespace CalleFen.Platform.Wpf
{
	/// <summary>
	/// Предоставляет услуги, используемые карточками подключаемых библиотек. 
	/// </summary>
	[Guid("B50D63A6-8D43-4031-8F81-859914EEBA89")]
	[ComVisible(true)]
	[ComDefaultInterface(typeof(CalleFen.Platform.Interop.NativeMethods.ICardUI))]
	[ClassInterface(ClassInterfaceType.None)]
	[ToolboxItem(false)]
	[DefaultEvent("CardActivated")]
	public class CardControl : ActiveXControl, IDisposable, IServiceProvider, CalleFen.Platform.Interop.NativeMethods.ICardInitialize, CalleFen.Platform.Interop.NativeMethods.ICard, CalleFen.Platform.Interop.NativeMethods.ICardUI, CalleFen.Platform.Interop.NativeMethods.ICardUI2, CalleFen.Platform.Interop.NativeMethods.ICardUIAction, CalleFen.Platform.Interop.NativeMethods.ICardUIAction2, CalleFen.Platform.CardHost.ICardInitialize, CalleFen.Platform.CardHost.ICard, CalleFen.Platform.CardHost.ICardUI
	{
		const int STATUS_WANT_ALLKEYS = 0x1000;

		/// <summary>
		/// One stack per thread, because of ThreadStatic. A field initializer would run on only one
		/// thread, so the stack is created lazily in OnCardActivating and stays null on threads
		/// where no card was activated. The top is the card activated most recently.
		/// </summary>
		[ThreadStatic]
		static Stack<CardControl> activeCards;

		/// <summary>
		/// Set by Init and cleared by Cleanup, so it is null before Init and after Close or Unload.
		/// </summary>
		protected UserSession session;
		protected CardData cardData;
		/// <summary>
		/// Set by QueryActivate, or temporarily by ICardUIAction2.Perform while no host is stored.
		/// </summary>
		protected ICardHost cardHost;
		/// <summary>
		/// Set by Load; Close and the single-argument ShowMessage depend on it.
		/// </summary>
		protected ICardFrame cardFrame;

		/// <summary>
		/// QueryActivate overwrites all of these; Activate updates only the mode, the flags and the
		/// parameters, so the three ids keep their QueryActivate values.
		/// </summary>
		private ActivateMode activateMode;
		private ActivateFlags activateFlags;
		private object activateParams;
		private Guid modeId;
		private Guid shortcutId;
		private Guid folderId;
		private bool cardInitialized;
		/// <summary>
		/// Created on first use by the Events property and disposed and nulled in Dispose(true).
		/// </summary>
		EventHandlerList events;

		private bool? dialogResult;
		/// <summary>
		/// True while the host is running a close, so that setting DialogResult does not call Close
		/// again in the middle of it.
		/// </summary>
		private bool isClosing;
		private bool isNativeCardHost;

		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="CardControl"/>.
		/// </summary>
		public CardControl()
		{
		}

		/// <summary>
		/// Dispose(false) skips Cleanup and the event list, because those managed objects may
		/// already have been finalized.
		/// </summary>
		~CardControl()
		{
			Dispose(false);
		}

		/// <summary>
		/// These read-only properties expose what the host supplied; they are null, Guid.Empty or
		/// default until the matching host call arrives.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public UserSession Session
		{
			get { return this.session; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CardData CardData
		{
			get { return this.cardData; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ICardHost CardHost
		{
			get { return this.cardHost; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ICardFrame CardFrame
		{
			get { return this.cardFrame; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ActivateMode ActivateMode
		{
			get { return this.activateMode; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ActivateFlags ActivateFlags
		{
			get { return this.activateFlags; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object ActivateParams
		{
			get { return this.activateParams; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Guid ModeId { get { return this.modeId; } }

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Guid ShortcutId { get { return this.shortcutId; } }

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Guid FolderId { get { return this.folderId; } }

		[Browsable(false), TypeConverter(typeof(DialogResultConverter)), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool? DialogResult
		{
			get
			{
				return this.dialogResult;
			}
			set
			{
				// Only a changed value acts. Setting the same value twice does nothing, and the
				// value is stored before Close, so it survives even if Close throws because no
				// frame is loaded.
				if (this.dialogResult != value)
				{
					this.dialogResult = value;

					// For example, setting true in a CardClosing handler during QueryClose only
					// stores the value; setting it at any other time asks the frame to close.
					if (!this.isClosing)
					{
						Close();
					}
				}
			}
		}

		protected EventHandlerList Events
		{
			get
			{
				// The list is created lazily, so a control with no subscribers never allocates it.
				if (this.events == null)
				{
					this.events = new EventHandlerList();
				}
				return this.events;
			}
		}

		public event EventHandler CardInitialized
		{
			// All events keep their handlers in the shared EventHandlerList under the keys from
			// ControlEvents, so the class needs no field per event.
			add	{ this.Events.AddHandler(ControlEvents.CardInitializedEvent, value); }
			remove { this.Events.RemoveHandler(ControlEvents.CardInitializedEvent, value); }
		}

		public event EventHandler<CardActivatingEventArgs> CardActivating
		{
			add { this.Events.AddHandler(ControlEvents.CardActivatingEvent, value); }
			remove { this.Events.RemoveHandler(ControlEvents.CardActivatingEvent, value); }
		}

		public event EventHandler<CardActivatedEventArgs> CardActivated
		{
			add { this.Events.AddHandler(ControlEvents.CardActivatedEvent, value); }
			remove { this.Events.RemoveHandler(ControlEvents.CardActivatedEvent, value); }
		}

		public event EventHandler<CardClosingEventArgs> CardClosing
		{
			add { this.Events.AddHandler(ControlEvents.CardClosingEvent, value); }
			remove { this.Events.RemoveHandler(ControlEvents.CardClosingEvent, value); }
		}

		public event EventHandler CardClosed
		{
			add { this.Events.AddHandler(ControlEvents.CardClosedEvent, value); }
			remove { this.Events.RemoveHandler(ControlEvents.CardClosedEvent, value); }
		}

		public event EventHandler CardLoaded
		{
			add { this.Events.AddHandler(ControlEvents.CardLoadedEvent, value); }
			remove { this.Events.RemoveHandler(ControlEvents.CardLoadedEvent, value); }
		}

		public event EventHandler CardUnloaded
		{
			add { this.Events.AddHandler(ControlEvents.CardUnloadedEvent, value); }
			remove { this.Events.RemoveHandler(ControlEvents.CardUnloadedEvent, value); }
		}

		public event EventHandler<CardActionEventArgs> CardAction
		{
			add { this.Events.AddHandler(ControlEvents.CardActionEvent, value); }
			remove { this.Events.RemoveHandler(ControlEvents.CardActionEvent, value); }
		}

		#region IServiceProvider members

		object IServiceProvider.GetService(Type serviceType)
		{
			// Routes to the protected virtual GetService so subclasses can extend the lookup.
			return GetService(serviceType);
		}

		#endregion

		#region NativeMethods.ICardInitialize members

		void CalleFen.Platform.Interop.NativeMethods.ICardInitialize.Init(IntPtr session, IntPtr cardData)
		{
			// The session is wrapped first because wrapping the card data takes the session.
			UserSession sessionObj = ComFactory.GetUserSession(session);
			((ICardInitialize)this).Init(sessionObj, ComFactory.GetCardData(cardData, sessionObj));
		}

		#endregion

		#region CardHost.ICardInitialize members

		void CalleFen.Platform.CardHost.ICardInitialize.Init(UserSession session, CardData cardData)
		{
			// Both fields are stored before CardInitialized is raised, so handlers can already
			// read Session and CardData.
			this.session = session;
			this.cardData = cardData;

			OnCardInitialized(EventArgs.Empty);
		}

		#endregion

		#region NativeMethods.ICard members

		string CalleFen.Platform.Interop.NativeMethods.ICard.ID
		{
			// String form of the managed Id, which is Guid.Empty before Init or after Cleanup.
			get { return ConvertHelper.GuidToString(((CalleFen.Platform.CardHost.ICard)this).Id); }
		}

		void CalleFen.Platform.Interop.NativeMethods.ICard.Refresh()
		{
			((CalleFen.Platform.CardHost.ICard)this).Refresh();
		}

		#endregion

		#region CardHost.ICard members

		Guid CalleFen.Platform.CardHost.ICard.Id
		{
			get { return cardData != null ? cardData.Id : Guid.Empty; }
		}

		void ICard.Refresh()
		{
		}

		#endregion

		#region NativeMethods.ICardUI members

		int CalleFen.Platform.Interop.NativeMethods.ICardUI.QueryActivate(IntPtr cardHost, int activateFlags, string modeId, string shortcutId, string folderId, object activateParams)
		{
			// Only this native path sets the flag; the managed QueryActivate leaves it unchanged.
			isNativeCardHost = true;

			// A zero pointer gives a null host. The wrapper takes the current Session, so Init
			// must run before this call for the host to receive one.
			ICardHost cardHostObj = cardHost != IntPtr.Zero ? new CalleFen.Platform.CardHost.CardHost(Marshal.GetObjectForIUnknown(cardHost), this.Session) : null;
			// The single integer carries both the mode and the flags; see
			// NativeActivateFlags2ActivateMode and NativeActivateFlags2ActivateFlags. The managed
			// ActionFlags result is cast back to int for COM.
			return (int)(((ICardUI)this).QueryActivate(cardHostObj, NativeActivateFlags2ActivateMode(activateFlags),
				NativeActivateFlags2ActivateFlags(activateFlags), ConvertHelper.StringToGuid(modeId),
				ConvertHelper.StringToGuid(shortcutId), ConvertHelper.StringToGuid(folderId),
				CalleFen.Platform.CardHost.ConvertHelper.MarshalFromNative(activateParams)));
		}

		#endregion

		#region CardHost.ICardUI members

		ActionFlags CardHost.ICardUI.QueryActivate(ICardHost cardHost, ActivateMode activateMode, ActivateFlags activateFlags,
			Guid modeId, Guid shortcutId, Guid folderId, object activateParams)
		{
			// All state is stored before CardActivating is raised, so handlers see the new host
			// and ids.
			this.cardHost			= cardHost;
			this.modeId				= modeId;
			this.shortcutId			= shortcutId;
			this.folderId			= folderId;
			this.activateMode		= activateMode;
			this.activateFlags		= activateFlags;
			this.activateParams		= activateParams;

			CardActivatingEventArgs e = new CardActivatingEventArgs(this.activateMode, this.activateFlags, this.activateParams);
			OnCardActivating(e);
			// Returns whatever ActionFlags the handlers left in the arguments, so a handler can
			// tell the host how to proceed.
			return e.ActionFlags;
		}

		#endregion

		#region NativeMethods.ICardUI members

		void CalleFen.Platform.Interop.NativeMethods.ICardUI.GetWindowSize(int activateFlags, ref int width, ref int height,
			ref int minWidth, ref int minHeight, ref bool canResize)
		{
			((ICardUI)this).GetWindowSize(NativeActivateFlags2ActivateMode(activateFlags), NativeActivateFlags2ActivateFlags(activateFlags),
					ref width, ref height, ref minWidth, ref minHeight, ref canResize);
		}

		#endregion

		#region CardHost.ICardUI members

		void ICardUI.GetWindowSize(ActivateMode activateMode, ActivateFlags activateFlags, ref int width, ref int height,
			ref int minWidth, ref int minHeight, ref bool canResize)
		{
			// The WPF sizes are truncated to whole numbers.
			width = (int)Width;
			height = (int)Height;
			minWidth = (int)MinWidth;
			minHeight = (int)MinHeight;
			// Resizing is reported unless the minimum equals the maximum in both dimensions with a
			// non-zero minimum. For example, MinWidth=MaxWidth=400 and MinHeight=MaxHeight=300
			// gives false; MinWidth=MinHeight=0 gives true whatever the maximums are.
			canResize = ((MinWidth == 0 && MinHeight == 0) || MinWidth != MaxWidth || MinHeight != MaxHeight);
		}
		#endregion

		#region NativeMethods.ICardUI members

		void CalleFen.Platform.Interop.NativeMethods.ICardUI.Load(IntPtr cardFrame)
		{
			((ICardUI)this).Load(cardFrame != IntPtr.Zero ? new CalleFen.Platform.CardHost.CardFrame(Marshal.GetObjectForIUnknown(cardFrame), this.Session) : null);
		}

		#endregion

		#region CardHost.ICardUI members

		void ICardUI.Load(ICardFrame cardFrame)
		{
			// Once the frame is stored, ShowMessage, GetService and Close go through it.
			this.cardFrame = cardFrame;

			OnCardLoaded(EventArgs.Empty);
		}

		#endregion

		#region NativeMethods.ICardUI members

		void CalleFen.Platform.Interop.NativeMethods.ICardUI.Activate(int activateFlags, string modeId, string shortcutId, string folderId, object activateParams)
		{
			((ICardUI)this).Activate(NativeActivateFlags2ActivateMode(activateFlags), NativeActivateFlags2ActivateFlags(activateFlags),
					ConvertHelper.StringToGuid(modeId), ConvertHelper.StringToGuid(shortcutId), ConvertHelper.StringToGuid(folderId),
					CalleFen.Platform.CardHost.ConvertHelper.MarshalFromNative(activateParams));
		}

		#endregion

		#region CardHost.ICardUI members

		void ICardUI.Activate(ActivateMode activateMode, ActivateFlags activateFlags, Guid modeId, Guid shortcutId, Guid folderId, object activateParams)
		{
			// The ids from QueryActivate are kept; this call does not touch the active-card stack.
			this.activateMode = activateMode;
			this.activateFlags = activateFlags;
			this.activateParams = activateParams;

			OnCardActivated(new CardActivatedEventArgs(this.activateMode, this.activateFlags, this.activateParams));
		}
		#endregion

		#region NativeMethods.ICardUI members

		int CalleFen.Platform.Interop.NativeMethods.ICardUI.QueryClose()
		{
			return (int)((CardHost.ICardUI)this).QueryClose();
		}

		#endregion

		#region CardHost.ICardUI members

		ActionFlags CardHost.ICardUI.QueryClose()
		{
			// Set before the handlers run, so a CardClosing handler that sets DialogResult only
			// stores the value.
			this.isClosing = true;

			CardClosingEventArgs e = new CardClosingEventArgs();
			OnCardClosing(e);

			// If the handlers cleared the DoDefault bit, the close counts as cancelled and the
			// flag is reset, so later DialogResult changes call Close again.
			if ((e.ActionFlags & ActionFlags.DoDefault) == 0)
			{
				this.isClosing = false;
			}

			return e.ActionFlags;
		}

		#endregion

		#region NativeMethods.ICardUI members

		void CalleFen.Platform.Interop.NativeMethods.ICardUI.Close()
		{
			((CardHost.ICardUI)this).Close();
		}

		#endregion

		#region CardHost.ICardUI members

		void CardHost.ICardUI.Close()
		{
			// CardClosed runs first, while Session and CardData are still available, and then
			// Cleanup clears them; the host and the frame are kept.
			OnCardClosed(EventArgs.Empty);
			Cleanup();
		}

		#endregion

		#region NativeMethods.ICardUI members

		void CalleFen.Platform.Interop.NativeMethods.ICardUI.Unload()
		{
			((CardHost.ICardUI)this).Unload();
		}

		#endregion

		#region CardHost.ICardUI members

		void CardHost.ICardUI.Unload()
		{
			OnCardUnloaded(EventArgs.Empty);
			// Dispose runs Cleanup again and disposes the event list, so no handler is raised
			// after this point.
			Dispose();

			// The first collection queues finalizers, WaitForPendingFinalizers runs them, and the
			// second collection reclaims what they released.
			GC.Collect();
			GC.WaitForPendingFinalizers();
			GC.Collect();
		}

		#endregion

		#region NativeMethods.ICardUI2 members

		bool CalleFen.Platform.Interop.NativeMethods.ICardUI2.FilterMessage(ref MSG message)
		{
			// The MSG is boxed to fit the managed signature and unboxed back afterwards, so
			// changes WPF makes to the message reach the native caller.
			object msg = message;
			bool res = ((ICardUI)this).FilterMessage(ref msg);
			message = (MSG)msg;
			return res;
		}

		#endregion

		#region CardHost.ICardUI members

		bool ICardUI.FilterMessage(ref object message)
		{
			MSG msg = (MSG)message;
			// Hands the host's message to WPF's ComponentDispatcher so WPF keyboard handling sees
			// it; true means WPF handled it. A message that is not an MSG fails at the cast.
			bool res = ComponentDispatcher.RaiseThreadMessage(ref msg);
			message = msg;
			return res;
		}

		#endregion

		#region NativeMethods.ICardUI2 members

		void CalleFen.Platform.Interop.NativeMethods.ICardUI2.Idle()
		{
			((CalleFen.Platform.CardHost.ICardUI)this).Idle();
		}

		#endregion

		#region CardHost.ICardUI members

		void CalleFen.Platform.CardHost.ICardUI.Idle()
		{
			// Lets WPF run its idle-time work when the host's message loop goes idle.
			ComponentDispatcher.RaiseIdle();
		}

		#endregion

		#region NativeMethods.ICardUIAction members

		void CalleFen.Platform.Interop.NativeMethods.ICardUIAction.Perform(IntPtr cardHost, string actionId, string modeId)
		{
			((CalleFen.Platform.Interop.NativeMethods.ICardUIAction2)this).Perform(cardHost, actionId, modeId, null);
		}

		#endregion

		#region NativeMethods.ICardUIAction2 members

		void CalleFen.Platform.Interop.NativeMethods.ICardUIAction2.Perform(IntPtr cardHost, string actionId, string modeId, object hostParams)
		{
			// An action can arrive when no host is stored. In that case a temporary host is
			// wrapped from the pointer, and it is disposed and cleared in the finally block even
			// if a handler throws. A host that is already stored is reused and kept. hostParams is
			// not passed to the event.
			bool hostIsOwned = false;
			if (this.cardHost == null)
			{
				this.cardHost = new CalleFen.Platform.CardHost.CardHost(Marshal.GetObjectForIUnknown(cardHost), this.Session);
				hostIsOwned = true;
			}
			try
			{
				OnCardAction(new CardActionEventArgs(ConvertHelper.StringToGuid(actionId), ConvertHelper.StringToGuid(modeId)));
			}
			finally
			{
				if (hostIsOwned)
				{
					((IDisposable)this.cardHost).Dispose();
					this.cardHost = null;
				}
			}
		}

		#endregion

		#region IDisposable Members

		/// <summary>
		/// Освобождает все ресурсы используемые объектом <see cref="CardControl"/>.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			// The finalizer is suppressed because Dispose(true) has already done the work.
			GC.SuppressFinalize(this);
		}

		#endregion

		/// <summary>
		/// Закрывает карточку.
		/// </summary>
		public void Close()
		{
			// Only valid after Load; without a frame, InvalidOperationException is thrown.
			if (this.cardFrame == null)
    		{
    			throw new InvalidOperationException();
    		}
    		this.cardFrame.Close();
		}

		/// <summary>
		/// Отображает указанное диалоговое окно.
		/// </summary>
		/// <param name="dialog">
		/// Диалоговое окно.
		/// </param>
		/// <returns>
		/// Значение свойства <see cref="DialogResult"/>.
		/// </returns>
		public bool? ShowDialog(Window dialog)
		{
			if (dialog == null)
			{
				throw Error.ArgumentNull("dialog");
			}

			// Sets the native owner of the WPF window to this control's Handle, so the dialog is
			// owned by the card's window.
			WindowInteropHelper window = new WindowInteropHelper(dialog);
			window.Owner = this.Handle;

			return dialog.ShowDialog();
		}

		/// <summary>
		/// Отображает информационное сообщение с основным текстом.
		/// </summary>
		/// <param name="text">
		/// Текст, выводимый в панели сообщений.
		/// </param>
		/// <param name="caption">
		/// Строка, отображаемая в заголовке панели сообщений.
		/// </param>
		/// <param name="messageType">
		/// Одно из значений перечисления <see cref="MessageType"/>, задающее тип панели сообщений.
		/// В зависимости от типа панели сообщений меняется вид иконки, отображаемой в левом верхнем углу панели сообщений.
		/// </param>
		/// <param name="buttons">
		/// Одно из значений перечисления <see cref="MessageButtons"/>, определяющее количество и тип кнопок, отображаемых на панели сообщений.
		/// </param>
		/// <returns>
		/// Одно из значений перечисления <see cref="MessageResult"/>, определяющее пользовательский выбор.
		/// </returns>
		public MessageResult ShowMessage(string text, string caption, MessageType messageType, MessageButtons buttons)
		{
			// The frame and the host take the caption before the text. The host also gets this
			// control's Handle.
			if (cardFrame != null)
    		{
				return cardFrame.ShowMessage(caption, text, string.Empty, messageType, buttons);
    		}

			if (cardHost != null)
			{
				return cardHost.ShowMessage(caption, text, string.Empty, messageType, buttons, this.Handle);
			}

			// The local message box has no place for details, so the details are not shown here.
			return ConvertHelper.GetMessageResult(MessageBox.Show(
				text, caption,
				ConvertHelper.GetMessageBoxButtons(buttons),
				ConvertHelper.GetMessageBoxIcon(messageType)));
		}

		/// <summary>
		/// Отображает панель сообщений с основным текстом и дополнительным сообщением об ошибке.
		/// </summary>
		/// <param name="text">
		/// Текст, выводимый в панели сообщений.
		/// </param>
		/// <param name="caption">
		/// Строка, отображаемая в заголовке панели сообщений.
		/// </param>
		/// <param name="details">
		/// Дополнительное сообщение об ошибке, выводится по запросу пользователя.
		/// </param>
		/// <param name="messageType">
		/// Одно из значений перечисления <see cref="MessageType"/>, задающее тип панели сообщений.
		/// В зависимости от типа панели сообщений меняется вид иконки, отображаемой в левом верхнем углу панели сообщений.
		/// </param>
		/// <param name="buttons">
		/// Одно из значений перечисления <see cref="MessageButtons"/>, определяющее количество и тип кнопок, отображаемых на панели сообщений.
		/// </param>
		/// <returns>
		/// Одно из значений перечисления <see cref="MessageResult"/>, определяющее пользовательский выбор.
		/// </returns>
		public MessageResult ShowMessage(string text, string caption, string details, MessageType messageType, MessageButtons buttons)
		{
			// Same order as the four-argument overload: frame, then host, then a local MessageBox
			// that drops the details.
			if (cardFrame != null)
    		{
				return cardFrame.ShowMessage(caption, text, details, messageType, buttons);
    		}

			if (cardHost != null)
			{
				return cardHost.ShowMessage(caption, text, details, messageType, buttons, this.Handle);
			}

			return ConvertHelper.GetMessageResult(MessageBox.Show(
				text, caption,
				ConvertHelper.GetMessageBoxButtons(buttons),
				ConvertHelper.GetMessageBoxIcon(messageType)));
		}

		/// <summary>
		/// Отображает сообщение об ошибке с дополнительным сообщением.
		/// </summary>
		/// <param name="text">
		/// Текст, выводимый в панели сообщений.
		/// </param>
		/// <param name="caption">
		/// Строка, отображаемая в заголовке панели сообщений.
		/// </param>
		/// <param name="details">
		/// Дополнительное сообщение об ошибке, выводится по запросу пользователя.
		/// </param>
		/// <returns>
		/// Одно из значений перечисления <see cref="MessageResult"/>, определяющее пользовательский выбор.
		/// </returns>
		public MessageResult ShowMessage(string text, string caption, string details)
		{
			return ShowMessage(text, caption, details, MessageType.Error, MessageButtons.OK);
		}

		/// <summary>
		/// Отображает сообщение об ошибке.
		/// </summary>
		/// <param name="text">
		/// Текст, выводимый в панели сообщений.
		/// </param>
		/// <param name="caption">
		/// Строка, отображаемая в заголовке панели сообщений.
		/// </param>
		/// <returns>
		/// Одно из значений перечисления <see cref="MessageResult"/>, определяющее пользовательский выбор.
		/// </returns>
		public MessageResult ShowMessage(string text, string caption)
		{
			return ShowMessage(text, caption, string.Empty, MessageType.Error, MessageButtons.OK);
		}

		/// <summary>
		/// Отображает сообщение об ошибке. В панели сообщений есть только кнопки "ОК".
		/// </summary>
		/// <param name="text">
		/// Текст, выводимый в панели сообщений.
		/// </param>
		/// <returns>
		/// Одно из значений перечисления <see cref="MessageResult"/>, определяющее пользовательский выбор.
		/// </returns>
		public MessageResult ShowMessage(string text)
		{
			// Uses the frame's caption when a frame is loaded, otherwise the runtime type name,
			// which names the derived card class.
			string caption = cardFrame != null ? cardFrame.Caption : this.GetType().Name;
			return ShowMessage(text, caption, string.Empty, MessageType.Error, MessageButtons.OK);
		}

		/// <summary>
		/// Возвращает активную карточку.
		/// </summary>
		/// <returns>
		/// Активная карточка.
		/// </returns>
		public static CardControl GetActiveCard()
		{
			// Reads only the current thread's stack, so a card activated on another thread is not
			// returned; null when no card is active.
			if (activeCards != null && activeCards.Count > 0)
			{
				return activeCards.Peek();
			}

			return null;
		}

		#region Methods

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Cleanup is idempotent, so it is safe after Close has already run it.
				Cleanup();
				if (this.events != null)
				{
					this.events.Dispose();
					this.events = null;
				}
			}
		}

		protected virtual object GetService(Type serviceType)
		{
			// These five types are answered directly. Any other type goes to the frame, or to the
			// host while no frame is loaded, and the result is null when neither exists or neither
			// provides it.
			if (serviceType == null)
			{
				throw Error.ArgumentNull("serviceType");
			}

			if (serviceType == typeof(UserSession))
			{
				return this.Session;
			}

			if (serviceType == typeof(CardData))
			{
				return this.CardData;
			}

			if (serviceType == typeof(ICardHost))
			{
				return this.CardHost;
			}

			if (serviceType == typeof(ICardFrame))
			{
				return this.CardFrame;
			}

			if (serviceType == typeof(CardControl))
			{
				return this;
			}

			object service = null;
			if (service == null)
			{
				// The frame takes priority; the host is asked only while no frame is loaded.
				if (this.cardFrame != null)
				{
					service = ((IServiceProvider)this.cardFrame).GetService(serviceType);
				}
				else if (this.cardHost != null)
				{
					service = ((IServiceProvider)this.cardHost).GetService(serviceType);
				}
			}

			return service;
		}

		protected virtual void OnCardInitialized(EventArgs e)
		{
			// The cast holds because the add accessor for this key accepts only EventHandler; the
			// indexer gives null when nobody subscribed.
			EventHandler eh = (EventHandler)this.Events[ControlEvents.CardInitializedEvent];
			if (eh != null)
			{
				eh(this, e);
			}
		}

		protected virtual void OnCardActivating(CardActivatingEventArgs e)
		{
			// Created lazily because ThreadStatic fields start null on every thread.
			if (activeCards == null)
			{
				activeCards = new Stack<CardControl>();
			}
			// Removing before pushing keeps the card in the stack only once. For example, stack B
			// over A with A activating becomes A over B.
			RemoveActiveCard(this);
			activeCards.Push(this);

			EventHandler<CardActivatingEventArgs> eh = (EventHandler<CardActivatingEventArgs>)this.Events[ControlEvents.CardActivatingEvent];
			if (eh != null)
			{
				eh(this, e);
			}
		}

		protected virtual void OnCardActivated(CardActivatedEventArgs e)
		{
			EventHandler<CardActivatedEventArgs> eh = (EventHandler<CardActivatedEventArgs>)this.Events[ControlEvents.CardActivatedEvent];
			if (eh != null)
			{
				eh(this, e);
			}
		}

		protected virtual void OnCardClosing(CardClosingEventArgs e)
		{
			EventHandler<CardClosingEventArgs> eh = (EventHandler<CardClosingEventArgs>)this.Events[ControlEvents.CardClosingEvent];
			if (eh != null)
			{
				eh(this, e);
			}
		}

		protected virtual void OnCardClosed(EventArgs e)
		{
			// Removed before the handlers run, so GetActiveCard inside a CardClosed handler
			// returns the next card rather than this one.
			RemoveActiveCard(this);

			EventHandler eh = (EventHandler)this.Events[ControlEvents.CardClosedEvent];
			if (eh != null)
			{
				eh(this, e);
			}
		}

		protected virtual void OnCardLoaded(EventArgs e)
		{
			EventHandler eh = (EventHandler)this.Events[ControlEvents.CardLoadedEvent];
			if (eh != null)
			{
				eh(this, e);
			}
		}

		protected virtual void OnCardUnloaded(EventArgs e)
		{
			EventHandler eh = (EventHandler)this.Events[ControlEvents.CardUnloadedEvent];
			if (eh != null)
			{
				eh(this, e);
			}
		}

		protected virtual void OnCardAction(CardActionEventArgs e)
		{
			EventHandler<CardActionEventArgs> eh = (EventHandler<CardActionEventArgs>)this.Events[ControlEvents.CardActionEvent];
			if (eh != null)
			{
				eh(this, e);
			}
		}
		#endregion

		#region Private methods

		private void Cleanup()
		{
			// Only the session and the card data are released; the host and frame references stay
			// until the control is collected.
			this.cardData = null;
			
			this.session = null;
		}

		private static void RemoveActiveCard(CardControl card)
		{
			if (activeCards == null || !activeCards.Contains(card))
			{
				return;
			}
			// Enumerating a Stack yields items from top to bottom, so the list starts with the top
			// card.
			List<CardControl> cards = new List<CardControl>(activeCards);
			// Reference equality is used so that an Equals override cannot remove a different
			// card.
			cards.RemoveAll(delegate(CardControl c) { return object.ReferenceEquals(c, card); });
			// The Stack constructor pushes items in list order, so the list is reversed first to
			// put the original top back on top. For example, C, B, A from the top, with B removed,
			// gives the list C, A; reversed it is A, C, and C ends up on top again.
			cards.Reverse();
			activeCards = new Stack<CardControl>(cards);
		}

		private ActivateMode NativeActivateFlags2ActivateMode(int activateFlags)
		{
			// The low 8 bits carry the mode. For example, 0x0203 gives mode 3.
			return (ActivateMode)(activateFlags & 0xFF);
		}

		private ActivateFlags NativeActivateFlags2ActivateFlags(int activateFlags)
		{
			// The bits above the low byte are shifted down to become the managed flags, so 0x0203
			// gives 2. The native CardMode bit is then mapped separately to the managed CardMode
			// value.
			ActivateFlags host = (ActivateFlags)(activateFlags >> 8);
			if ((activateFlags & (int)CalleFen.Platform.Interop.NativeMethods.ActivateFlags.CardMode) != 0)
			{
				host |= CalleFen.Platform.CardHost.ActivateFlags.CardMode;
			}
			return host;
		}

		#endregion

		/// <summary>
		/// Each distinct object serves as a unique key in the EventHandlerList. Because the keys
		/// are static, every instance shares the same keys.
		/// </summary>
		private static class ControlEvents
		{
			public static readonly object CardInitializedEvent = new object();
			public static readonly object CardActivatingEvent = new object();
			public static readonly object CardActivatedEvent = new object();
			public static readonly object CardClosingEvent = new object();
			public static readonly object CardClosedEvent = new object();
			public static readonly object CardLoadedEvent = new object();
			public static readonly object CardUnloadedEvent = new object();
			public static readonly object CardActionEvent = new object();
		}
	}
}
