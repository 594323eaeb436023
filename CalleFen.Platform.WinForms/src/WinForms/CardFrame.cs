using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using DvInterop = CalleFen.Platform.WinForms.DvInterop;
using CalleFen.Platform;
using CalleFen.Platform.CardHost;
using CalleFen.Platform.Interop;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.WinForms;
using System.Windows.Forms;

namespace CalleFen.Platform.CardHost
{
    /// <summary>
    /// Object that is used to manage the card frame UI.
    /// </summary>
    [ToolboxItem(false)]
    public sealed class CardFrame 
        : Component, IServiceProvider, IWin32Window, ICardFrame
    {
        /// <summary>
        /// Set to null by Dispose; the ICardFrame property relies on that to detect use after
        /// disposal.
        /// </summary>
        private DvInterop.ICardFrame cardFrame;

        private CardHost cardHost;
        private NativeServiceProvider serviceProvider;

        #region Private.
        private Guid cardId;
        private IntPtr hWnd;
        private bool visible;

        /// <exclude/>
        public CardFrame(object cardFrame)
            : this(cardFrame, null)
        {
        }

        /// <summary>
        /// The frame of a card of the given session; its host serves the session.
        /// </summary>
        public CardFrame(object cardFrame, UserSession session)
        {
            // A null and a wrong type are rejected separately so the caller gets
            // ArgumentNullException versus ArgumentException.
            if (cardFrame == null)
                throw new ArgumentNullException("cardFrame");

            this.cardFrame = cardFrame as DvInterop.ICardFrame;
            if (this.cardFrame == null)
                throw new ArgumentException
                            ("Invalid CardFrame object", "cardFrame");

            // The host wrapper is created first so it can be disposed together with the frame in
            // Dispose.
            this.cardHost = new CardHost(this.cardFrame.Host, session);
            this.serviceProvider = new NativeServiceProvider(cardFrame);

            // The native ID and window handle are read once here and cached, so Id and Handle keep
            // answering after disposal.
            this.cardId = ConvertHelper.StringToGuid(this.cardFrame.ID);
            this.hWnd = (IntPtr)this.cardFrame.hWnd;

            // The frame is assumed to start visible; the native side is never asked, so the cached
            // flag can disagree if the window is hidden elsewhere.
            this.visible = true;            
        }
        #endregion

        #region Properties.
        /// <summary>
        /// Provides access to the card host.
        /// </summary>
        public CardHost CardHost { get { return this.cardHost; } }

        /// <summary>
        /// Contains the external card ID.
        /// </summary>
        public Guid Id { get { return this.cardId; } }

        /// <summary>
        /// Contains the card window handle.
        /// </summary>
        public IntPtr Handle { get { return this.hWnd; } }

        /// <summary>
        /// Contains card window caption text.
        /// </summary>
        public string Caption 
        { 
            get 
            { 
                return this.ICardFrame.Caption; 
            }
            set 
            { 
                this.ICardFrame.Caption = value; 
            }
        }

        /// <summary>
        /// Specifies whether the card window should be visible.
        /// </summary>
        public bool Visible
        {
            get { return this.visible; }
            set
            {
                // Show is only called on a real change, so assigning the current value never
                // touches the native frame and never throws NotSupportedException.
                if (this.visible != value)
                {
                    this.ICardFrame2.Show(value);
                    // Updated only after Show returns, so a failing call leaves the cached state
                    // unchanged.
                    this.visible = value;
                }
            }
        }
        #endregion

        #region Private properties.
        /// <summary>
        /// Every native call goes through this property so that use after Dispose throws
        /// ObjectDisposedException instead of a null reference.
        /// </summary>
        private DvInterop.ICardFrame ICardFrame
        {
            get 
            {
                if (this.cardFrame == null)
                    throw new ObjectDisposedException(this.GetType().FullName);

                return this.cardFrame;
            }
        }

        /// <summary>
        /// Visibility and Commit need the newer interface; an older frame throws
        /// NotSupportedException only when these members are used.
        /// </summary>
        private DvInterop.ICardFrame2 ICardFrame2
        {
            get
            {
                DvInterop.ICardFrame2 cardFrame = this.ICardFrame as DvInterop.ICardFrame2;
                if (cardFrame == null)
                    throw new NotSupportedException();
                
                return cardFrame;
            }
        }
        #endregion

        #region IServiceProvider Members.
        /// <summary>
        /// Explicit implementation forwards to the protected override, so the search order below
        /// applies to both entry points.
        /// </summary>
        object IServiceProvider.GetService(Type serviceType)
        {
            return this.GetService(serviceType);
        }

        #endregion

        /// <summary>
        /// Displays a message on the card frame UI.
        /// </summary>
        /// <param name="caption">Message caption.</param>
        /// <param name="text">Main message text.</param>
        /// <param name="details">Message details. Details 
        /// are hidden by the user interface and are shown by a 
        /// special control element.</param>
        /// <param name="messageType">One of the <see cref="MessageType"/> 
        /// enumeration values.</param>
        /// <param name="buttons">One or several values of the 
        /// <see cref="MessageButtons"/> enumeration.</param>
        /// <returns>One of the <see cref="MessageResult"/> enumeration values.</returns>
        public MessageResult ShowMessage(string caption, string text, 
            string details, MessageType messageType, MessageButtons buttons)
        {
            // The enums are cast straight to Int32, so their values must match the codes the
            // native frame expects and returns.
            return (MessageResult)
                this.ICardFrame.ShowMessage(caption, text, details, 
                        (Int32)messageType, (Int32)buttons);
        }

        /// <summary>
        /// Invalidates all proxy objects of the 
        /// scripted session for the card being displayed.
        /// </summary>
        public void Refresh()
        {
            this.ICardFrame.Refresh();
        }

        /// <summary>
        /// Sets the state flags that specify how the current card 
        /// window should manage the session.
        /// </summary>
        /// <param name="flags">One or several values of the 
        /// <see cref="ActionFlags"/> enumeration.</param>
        public void Commit(ActionFlags flags)
        {
            this.ICardFrame2.Commit((Int32)flags);
        }

        /// <summary>
        /// Finishes modal session with a default result.
        /// </summary>
        /// <param name="selectedValue">Return value of the modal session.</param>
        public void FinishSelection(object selectedValue)
        {
            this.FinishSelection(selectedValue, null);
        }

        /// <summary>
        /// Finishes modal session with a specified result.
        /// </summary>
        /// <param name="selectedValue">Return value of the modal session.</param>
        /// <param name="resultParams">Optional parameters that allow 
        /// specifying the properties of the card created in result 
        /// of the <b>IModalActionHost.Execute</b> call. Reserved for later use.</param>
        public void FinishSelection(object selectedValue, object resultParams)
        {
            // Wrapped parameter collections are unwrapped to their native object; any other value
            // is passed through unchanged.
            this.ICardFrame.FinishSelection(
                ParameterCollection.MarshalToNative(selectedValue), 
                ParameterCollection.MarshalToNative(resultParams));
        }

        /// <summary>
        /// Closes the card window.
        /// </summary>
        public void Close()
        {
            this.ICardFrame.Close();
        }

        /// <summary>
        /// Close is called with an error result, and the card requested 
        /// for the creation of a new card in the given work mode.
        /// </summary>
        /// <param name="modeId">Optional ID for the mode in which 
        /// the new card is created. If you don't want to specify the work 
        /// mode, indicate an empty Guid (i.e. Guid.Empty).</param>
        public void CloseAndCreateNew(Guid modeId)
        {
            this.CloseAndCreateNew(modeId, null);
        }

        /// <summary>
        /// Close is called with an error result, and the card requested 
        /// for the creation of a new card in the given work mode.
        /// </summary>
        /// <param name="modeId">Optional mode ID in which to create a new card. 
        /// If you do not wish to indicate the mode, indicate an empty Guid 
        /// (i.e. Guid.Empty).</param>
        /// <param name="resultParams">Optional parameters that allow 
        /// specifying the properties of the card created in result of the 
        /// <b>IModalActionHost.Execute</b> call. Reserved for later use.</param>
        public void CloseAndCreateNew(Guid modeId, object resultParams)
        {
            // Guid.Empty is passed through the same conversion, meaning no work mode is specified.
            this.ICardFrame.CloseAndCreateNew
                (ConvertHelper.GuidToString(modeId),
                ParameterCollection.MarshalToNative(resultParams));
        }

        #region Protected methods.
        /// <summary>
        /// Lookup order: the component's site first, then the native service provider, then the
        /// card host; the first non-null result wins.
        /// </summary>
        protected override object GetService(Type serviceType)
        {
            object service = base.GetService(serviceType);
            if(service==null && serviceProvider!=null)
                service = serviceProvider.GetService(serviceType);

            if (service == null && this.cardHost != null)
                service = ((IServiceProvider)this.cardHost).GetService(serviceType);
            
            
            return service;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The host is disposed before the COM frame is released, while the frame it was
                // built from is still alive.
                if (this.cardHost != null)
                {
                    this.cardHost.Dispose();
                    this.cardHost = null;
                }
                if (this.cardFrame != null)
                {
                    // Releases this wrapper's COM reference at once instead of waiting for
                    // finalization; the frame must not be used through this object afterwards.
                    Marshal.ReleaseComObject(this.cardFrame);
                    this.cardFrame = null;
                }
                if (this.serviceProvider != null)
                {
                    this.serviceProvider.Dispose();
                    this.serviceProvider = null;
                }
            }

            base.Dispose(disposing);
        }
        #endregion

    }
}
