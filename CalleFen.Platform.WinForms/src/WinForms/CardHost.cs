using System;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ComponentModel;

using static CalleFen.Platform.WinForms.DvInterop;

using CalleFen.Platform.Extensibility;
using CalleFen.Platform.Interop;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectManager.Helpers;
using CalleFen.Platform.WinForms;

namespace CalleFen.Platform.CardHost
{
    /// <summary>
    /// Класс отображения документов
    /// </summary>
    [ToolboxItem(false)]
    public sealed class CardHost : Component, IServiceProvider, ICardHost
    {
        #region Переменные

        private DvInterop.ICardHost cardHost;
        private NativeServiceProvider serviceProvider;
        private UserSession session;
        private object navControl;
        private Guid folderCardId;
        private Guid searchCardId;
        private Guid viewCardId;

        #endregion

        #region Инициализация

        public CardHost(object cardHost)
        {
            if (cardHost == null)
            {
                throw new ArgumentNullException("cardHost");
            }

            // The argument must implement ICardHost. Any other COM or managed object is rejected,
            // so every later call can rely on that interface.
            this.cardHost = cardHost as DvInterop.ICardHost;
            if (this.cardHost == null)
            {
                throw new ArgumentException("Invalid CardHost object", "cardHost");
            }

            // The service provider wraps the original argument, not the cast interface, and is
            // released separately in Dispose.
            this.serviceProvider = new NativeServiceProvider(cardHost);

            // The three identifiers are read once here and cached. Later changes made by the host
            // are not picked up.
            this.folderCardId = ConvertHelper.StringToGuid(this.cardHost.FolderCardID);
            this.searchCardId = ConvertHelper.StringToGuid(this.cardHost.SearchCardID);
            this.viewCardId = ConvertHelper.StringToGuid(this.cardHost.ViewCardID);
        }

        /// <summary>
        /// The host of the given session; the session is one of the host's services.
        /// </summary>
        public CardHost(object cardHost, UserSession session)
            : this(cardHost)
        {
            this.session = session;
        }

        /// <summary>
        /// This constructor is used only by CreateInstance, which must also own the navigator
        /// object that produced the host.
        /// </summary>
        private CardHost(object cardHost, object navControl, UserSession session)
            : this(cardHost, session)
        {
            this.navControl = navControl;
        }

        #endregion

        #region Свойства

        /// <summary>
        /// Идентификатор группировочной карточки
        /// </summary>
        public Guid FolderCardId
        {
            get { return this.folderCardId; }
        }

        /// <summary>
        /// Идентификатор страницы быстрого поиска
        /// </summary>
        public Guid SearchCardId
        {
            get { return this.searchCardId; }
        }

        /// <summary>
        /// Идентификатор страницы представлений
        /// </summary>
        public Guid ViewCardId
        {
            get { return this.viewCardId; }
        }

        /// <summary>
        /// Количество карточек в журнале просмотра
        /// </summary>
        public int CardCount
        {
            get { return ICardHost.CardCount; }
        }

        /// <summary>
        /// Every member goes through this accessor, so any use after Dispose throws
        /// ObjectDisposedException instead of calling a released COM object.
        /// </summary>
        private DvInterop.ICardHost ICardHost
        {
            get
            {
                if (this.cardHost == null)
                {
                    throw new ObjectDisposedException(this.GetType().FullName);
                }
                return this.cardHost;
            }
        }

        /// <summary>
        /// Newer host interfaces are optional. A host that lacks one throws NotSupportedException
        /// when the feature is used, not at construction.
        /// </summary>
        private ICardHost2 ICardHost2
        {
            get
            {
                ICardHost2 cardHost = this.ICardHost as ICardHost2;
                if (cardHost == null)
                {
                    throw new NotSupportedException();
                }
                return cardHost;
            }
        }

        private ICardHost3 ICardHost3
        {
            get
            {
                ICardHost3 cardHost = this.ICardHost as ICardHost3;
                if (cardHost == null)
                {
                    throw new NotSupportedException();
                }
                return cardHost;
            }
        }

        private ICardHost4 ICardHost4
        {
            get
            {
                ICardHost4 cardHost = this.ICardHost as ICardHost4;
                if (cardHost == null)
                {
                    throw new NotSupportedException();
                }
                return cardHost;
            }
        }

        #endregion

        #region Методы

        object IServiceProvider.GetService(Type serviceType)
        {
            return GetService(serviceType);
        }

        /// <summary>
        /// Создает отдельный экземпляр <see cref="CardHost"/> для указанной сессии
        /// </summary>
        /// <param name="session">Объект сессии</param>
        public static CardHost CreateInstance(UserSession session)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            UserSessionImpl sessionImpl = session as UserSessionImpl;
            if (sessionImpl == null)
            {
                throw new ArgumentException("Invalid session object", "session");
            }

            // Only sessions of the concrete UserSessionImpl type can be passed this way, because
            // the native host is built from the session's raw pointer.
            Guid clsid = DvInterop.CLSID_NavigatorControl;
            Guid iid = typeof(INavigatorHost).GUID;
            object navHost;
            // Context value 3 requests an in-process server or a local handler. Any failing
            // HRESULT is rethrown as a managed exception before the cast below.
            Marshal.ThrowExceptionForHR(NativeMethods.CoCreateInstance(ref clsid, IntPtr.Zero, 3, ref iid, out navHost));

            INavigatorHost navController = (INavigatorHost)navHost;
            // The navigator object must outlive the host it created, so it is kept as navControl
            // and released only in Dispose, after the host.
            return new CardHost(navController.CreateHost(sessionImpl.ToIntPtr()), navHost, session);
        }

        /// <summary>
        /// Получить URL карточки для данного объекта
        /// </summary>
        /// <param name="cardId">Идентификатор карточки</param>
        /// <param name="modeId">Идентификатор режима работы с карточкой</param>
        /// <returns>Строка с URL для вызова карточки</returns>
        public Uri GetCardUrl(Guid cardId, Guid modeId)
        {
            string url = ICardHost.GetCardUrl(ConvertHelper.GuidToString(cardId), ConvertHelper.GuidToString(modeId));
            // An empty or null URL from the host becomes null rather than an exception from the
            // Uri constructor. A non-empty malformed string still throws.
            return string.IsNullOrEmpty(url) ? null : new Uri(url);
        }

        /// <summary>
        /// Получить URL ярлыка
        /// </summary>
        /// <param name="folderId">Идентификатор страницы</param>
        /// <param name="viewId">Идентификатор панели</param>
        /// <param name="shortcutId">Идентификатор ярлыка</param>
        /// <returns>Строка с URL для вызова ярлыка</returns>
        public Uri GetShortcutUrl(Guid folderId, Guid viewId, Guid shortcutId)
        {
            string url = ICardHost.GetShortcutUrl(ConvertHelper.GuidToString(folderId), ConvertHelper.GuidToString(viewId), ConvertHelper.GuidToString(shortcutId));
            return string.IsNullOrEmpty(url) ? null : new Uri(url);
        }

        /// <summary>
        /// Отображает диалоговое окно и возвращает идентификатор выбранной страницы
        /// </summary>
        /// <param name="caption">Заголовок диалогового окна</param>
        /// <returns>Идентификатор страницы</returns>
        public Guid SelectFolder(string caption)
        {
            // int.MaxValue sets every bit of the allowed-types mask, so no folder type is
            // excluded.
            return SelectFolder(caption, int.MaxValue);
        }

        /// <summary>
        /// Отображает диалоговое окно и возвращает идентификатор выбранной страницы
        /// </summary>
        /// <param name="caption">Заголовок диалогового окна</param>
        /// <param name="allowedTypes">Тип страницы для выбора</param>
        /// <returns>Идентификатор страницы</returns>
        public Guid SelectFolder(string caption, int allowedTypes)
        {
            // Guid.Empty as the current folder means no folder is preselected.
            return SelectFolder(caption, allowedTypes, Guid.Empty);
        }

        /// <summary>
        /// Отображает диалоговое окно и возвращает идентификатор выбранной страницы
        /// </summary>
        /// <param name="caption">Заголовок диалогового окна</param>
        /// <param name="allowedTypes">Тип страницы для выбора</param>
        /// <param name="currentFolderId">Идентификатор отображаемый по умолчанию страницы</param>
        /// <returns>Идентификатор страницы</returns>
        public Guid SelectFolder(string caption, int allowedTypes, Guid currentFolderId)
        {
            return ConvertHelper.StringToGuid(ICardHost.SelectFolder(caption, allowedTypes, ConvertHelper.GuidToString(currentFolderId)));
        }

        /// <summary>
        /// Отображает диалоговое окно и возвращает идентификатор выбранной страницы
        /// </summary>
        /// <param name="caption">Заголовок диалогового окна</param>
        /// <param name="selectParams">Параметры выбора</param>
        /// <returns>Идентификатор страницы</returns>
        public Guid SelectFolder(string caption, object selectParams)
        {
            return ConvertHelper.StringToGuid(ICardHost4.SelectFolderEx(caption, ParameterCollection.MarshalToNative(selectParams)));
        }

        /// <summary>
        /// The navigator's extensions, as the host offers them among its services.
        /// </summary>
        public INavExtensionManager ExtensionManager
        {
            get { return (INavExtensionManager)GetService(typeof(INavExtensionManager)); }
        }

        /// <summary>
        /// Отображает диалоговое окно и возвращает идентификатор выбранной карточки
        /// </summary>
        /// <param name="caption">Заголовок диалогового окна</param>
        /// <returns>Идентификатор карточки</returns>
        public Guid SelectCard(string caption)
        {
            return SelectCard(caption, string.Empty);
        }

        /// <summary>
        /// Отображает диалоговое окно и возвращает идентификатор выбранной карточки
        /// </summary>
        /// <param name="caption">Заголовок диалогового окна</param>
        /// <param name="filter">Фильтр карточек</param>
        /// <returns>Идентификатор карточки</returns>
        public Guid SelectCard(string caption, string filter)
        {
            // In single-selection mode the host returns one string. The cast throws if it returns
            // anything else.
            return ConvertHelper.StringToGuid((string)ICardHost.SelectCard(caption, filter, false));
        }

        /// <summary>
        /// Отображает диалоговое окно и возвращает список идентификаторов выбранных карточек
        /// </summary>
        /// <param name="caption">Заголовок диалогового окна</param>
        /// <returns>Список идентификаторов выбранных карточек</returns>
        public Guid[] SelectCards(string caption)
        {
            return SelectCards(caption, string.Empty);
        }

        /// <summary>
        /// Отображает диалоговое окно и возвращает список идентификаторов выбранных карточек
        /// </summary>
        /// <param name="caption">Заголовок диалогового окна</param>
        /// <param name="filter">Фильтр карточек</param>
        /// <returns>Список идентификаторов выбранных карточек</returns>
        public Guid[] SelectCards(string caption, string filter)
        {
            // In multi-selection mode the host returns a collection that is converted into an
            // array of identifiers.
            return ConvertHelper.GetGuids(ICardHost.SelectCard(caption, filter, true));
        }

        /// <summary>
        /// Показывает карточку документа в указанном режиме
        /// </summary>
        /// <param name="cardId">Идентификатор карточки</param>
        /// <param name="activateMode">Режим открытия</param>
        public void ShowCard(Guid cardId, ActivateMode activateMode)
        {
            ShowCard(cardId, Guid.Empty, activateMode, ActivateFlags.None, null);
        }

        /// <summary>
        /// Показывает карточку документа в указанном режиме
        /// </summary>
        /// <param name="cardId">Идентификатор карточки</param>
        /// <param name="activateMode">Режим открытия</param>
        /// <param name="activateFlags">Флаги открытия</param>
        public void ShowCard(Guid cardId, ActivateMode activateMode, ActivateFlags activateFlags)
        {
            ShowCard(cardId, Guid.Empty, activateMode, activateFlags, null);
        }

        /// <summary>
        /// Показывает карточку документа в указанном режиме
        /// </summary>
        /// <param name="cardId">Идентификатор карточки</param>
        /// <param name="modeId">Идентификатор режима</param>
        /// <param name="activateMode">Режим открытия</param>
        public void ShowCard(Guid cardId, Guid modeId, ActivateMode activateMode)
        {
            ShowCard(cardId, modeId, activateMode, ActivateFlags.None, null);
        }

        /// <summary>
        /// Показывает карточку документа в указанном режиме
        /// </summary>
        /// <param name="cardId">Идентификатор карточки</param>
        /// <param name="modeId">Идентификатор режима</param>
        /// <param name="activateMode">Режим открытия</param>
        /// <param name="activateFlags">Флаги открытия</param>
        public void ShowCard(Guid cardId, Guid modeId, ActivateMode activateMode, ActivateFlags activateFlags)
        {
            ShowCard(cardId, modeId, activateMode, activateFlags, null);
        }

        /// <summary>
        /// Показывает карточку объекта в указанном режиме
        /// </summary>
        /// <param name="cardId">Идентификатор карточки</param>
        /// <param name="modeId">Идентификатор режима</param>
        /// <param name="activateMode">Режим открытия</param>
        /// <param name="activateFlags">Флаги открытия</param>
        /// <param name="activateParams">Параметры открытия</param>
        public void ShowCard(Guid cardId, Guid modeId, ActivateMode activateMode, ActivateFlags activateFlags, object activateParams)
        {
            // The mode occupies the low byte and the flags are shifted into the next byte, so a
            // mode value above 255 would collide with the flags. For example, mode 2 with flags 1
            // is passed as 2 | (1 << 8) = 258.
            ICardHost.ShowCard(ConvertHelper.GuidToString(cardId), ConvertHelper.GuidToString(modeId), (int)activateMode | ((int)activateFlags << 8), ParameterCollection.MarshalToNative(activateParams), null);
        }

        /// <summary>
        /// Показывает карточку документа в режиме <see cref="ActivateMode.Modal"/>
        /// </summary>
        /// <param name="cardId">Идентификатор карточки</param>
        /// <param name="activateMode">Режим открытия</param>
        /// <returns>Результат работы карточки</returns>
        public bool ShowCardModal(Guid cardId, ActivateMode activateMode)
        {
            return ShowCardModal(cardId, Guid.Empty, activateMode, ActivateFlags.None, null);
        }

        /// <summary>
        /// Показывает карточку документа в режиме <see cref="ActivateMode.Modal"/>
        /// </summary>
        /// <param name="cardId">Идентификатор карточки</param>
        /// <param name="activateMode">Режим открытия</param>
        /// <param name="activateFlags">Флаги открытия</param>
        /// <returns>Результат работы карточки</returns>
        public bool ShowCardModal(Guid cardId, ActivateMode activateMode, ActivateFlags activateFlags)
        {
            return ShowCardModal(cardId, Guid.Empty, activateMode, activateFlags, null);
        }

        /// <summary>
        /// Показывает карточку документа в режиме <see cref="ActivateMode.Modal"/>
        /// </summary>
        /// <param name="cardId">Идентификатор карточки</param>
        /// <param name="modeId">Идентификатор режима</param>
        /// <param name="activateMode">Режим открытия</param>
        /// <returns>Результат работы карточки</returns>
        public bool ShowCardModal(Guid cardId, Guid modeId, ActivateMode activateMode)
        {
            return ShowCardModal(cardId, modeId, activateMode, ActivateFlags.None, null);
        }

        /// <summary>
        /// Показывает карточку документа в режиме <see cref="ActivateMode.Modal"/>
        /// </summary>
        /// <param name="cardId">Идентификатор карточки</param>
        /// <param name="modeId">Идентификатор режима</param>
        /// <param name="activateMode">Режим открытия</param>
        /// <param name="activateFlags">Флаги открытия</param>
        /// <returns>Результат работы карточки</returns>
        public bool ShowCardModal(Guid cardId, Guid modeId, ActivateMode activateMode, ActivateFlags activateFlags)
        {
            return ShowCardModal(cardId, modeId, activateMode, activateFlags, null);
        }

        /// <summary>
        /// Показывает карточку документа в режиме <see cref="ActivateMode.Modal"/>
        /// </summary>
        /// <param name="cardId">Идентификатор карточки</param>
        /// <param name="modeId">Идентификатор режима</param>
        /// <param name="activateMode">Режим открытия</param>
        /// <param name="activateFlags">Флаги открытия</param>
        /// <param name="activateParams">Параметры открытия</param>
        /// <returns>Результат работы карточки</returns>
        public bool ShowCardModal(Guid cardId, Guid modeId, ActivateMode activateMode, ActivateFlags activateFlags, object activateParams)
        {
            // This uses the same packing as ShowCard: the mode in bits 0–7 and the flags from bit
            // 8 upward.
            return ICardHost.ShowCardModal(ConvertHelper.GuidToString(cardId), ConvertHelper.GuidToString(modeId), (int)activateMode | ((int)activateFlags << 8), ParameterCollection.MarshalToNative(activateParams));
        }

        /// <summary>
        /// Отобразить карточку для выбора значения
        /// </summary>
        /// <param name="cardId">Идентификатор карточки</param>
        /// <param name="caption">Заголовок диалога выбора</param>
        /// <returns>Результат работы карточки</returns>
        public object SelectFromCard(Guid cardId, string caption)
        {
            object resultParams;
            // Missing.Value stands for an omitted COM argument, so the card runs without
            // activation parameters.
            return SelectFromCard(cardId, caption, Missing.Value, out resultParams);
        }

        /// <summary>
        /// Отобразить карточку для выбора значения
        /// </summary>
        /// <param name="cardId">Идентификатор карточки</param>
        /// <param name="caption">Заголовок диалога выбора</param>
        /// <param name="activateParams">Параметры карточки</param>
        /// <returns>Результат работы карточки</returns>
        public object SelectFromCard(Guid cardId, string caption, object activateParams)
        {
            object resultParams;
            return SelectFromCard(cardId, caption, activateParams, out resultParams);
        }

        /// <summary>
        /// Отобразить карточку для выбора значения
        /// </summary>
        /// <param name="cardId">Идентификатор карточки</param>
        /// <param name="caption">Заголовок диалога выбора</param>
        /// <param name="activateParams">Параметры карточки</param>
        /// <param name="resultParams">Параметры результата</param>
        /// <returns>Результат работы карточки</returns>
        public object SelectFromCard(Guid cardId, string caption, object activateParams, out object resultParams)
        {
            // The marshalled parameters are passed by ref, so the card can write its output back
            // into the same object. That is why the ref value, not the input, is converted back
            // into resultParams.
            activateParams = ParameterCollection.MarshalToNative(activateParams);
            object result = ICardHost.SelectFromCard(ConvertHelper.GuidToString(cardId), caption, ref activateParams);
            resultParams = ParameterCollection.MarshalFromNative(activateParams);
            return ParameterCollection.MarshalFromNative(result);
        }

        /// <summary>
        /// Отображает диалоговое окно с сообщением
        /// </summary>
        /// <param name="caption">Заголовок диалогового окна</param>
        /// <param name="text">Текст сообщения</param>
        /// <param name="details">Подробности</param>
        /// <param name="messageType">Тип сообщения</param>
        /// <param name="buttons">Кнопки на диалоговом окне</param>
        /// <param name="hWnd">Дескриптор окна родителя</param>
        /// <returns>Результат выбора</returns>
        public MessageResult ShowMessage(string caption, string text, string details, MessageType messageType, MessageButtons buttons, IntPtr hWnd)
        {
            // The window handle is narrowed to int for the COM call, so on 64-bit a handle above
            // the 32-bit range would overflow.
            return (MessageResult)ICardHost.ShowMessage(caption, text, details, (int)messageType, (int)buttons, (int)hWnd);
        }

        // IServiceProvider model
        protected override object GetService(Type serviceType)
        {
            // Services from the component's site take precedence. The native provider is consulted
            // only when the site has none.
            object serviceInstance = base.GetService(serviceType);
            if (serviceInstance == null && this.serviceProvider != null)
            {
                serviceInstance = this.serviceProvider.GetService(serviceType);
            }
            if (serviceInstance == null && serviceType == typeof(UserSession))
            {
                serviceInstance = this.session;
            }
            return serviceInstance;
        }

        // IDisposable model
        protected override void Dispose(bool disposing)
        {
            // The host is released before the navigator that created it, and each field is nulled
            // so a repeated Dispose does nothing.
            if (disposing)
            {
                if (this.cardHost != null)
                {
                    Marshal.ReleaseComObject(this.cardHost);
                    this.cardHost = null;
                }

                if (this.serviceProvider != null)
                {
                    this.serviceProvider.Dispose();
                    this.serviceProvider = null;
                }

                if (this.navControl != null)
                {
                    Marshal.ReleaseComObject(this.navControl);
                    this.navControl = null;
                }
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}
