/*
 * Keeps a card layout's settings as registered object properties, and moves its layout XML and
 * ribbon XML between inline properties and attached files. Plain properties read and write the
 * base property store directly. Setting LayoutXml or RibbonLayoutXml only stores the text as a
 * pending value and subscribes to the object context's accept and rollback events. When the
 * context raises an accepting event that matches this object, the pending text is written to a
 * file, which is created if the file id is empty, and the inline property is blanked. Accepted and
 * rollback events drop the pending values and unsubscribe again. SetSession and SetContext must be
 * called before the XML properties are used.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;

using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectManager;

using CalleFen.BackOffice.CardLib.CardDefs;
using CardDefs = CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.BackOffice.ObjectModel.Services;
using CalleFen.Platform.SystemCards.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
    public class LayoutsLayout : ObjectBase
    {
        /// <summary>
        /// Static property descriptors, all filled in the static constructor. Instance values are
        /// reached only through GetValue and SetValue with these keys.
        /// </summary>
        public static readonly ObjectProperty LayoutXmlProperty;
        public static readonly ObjectProperty LayoutFileIdProperty;
        public static readonly ObjectProperty ToolbarLayoutXmlProperty;
        public static readonly ObjectProperty RibbonLayoutXmlProperty;
        public static readonly ObjectProperty RibbonLayoutFileIDProperty;
        public static readonly ObjectProperty NameProperty;
        public static readonly ObjectProperty ControlWidthProperty;
        public static readonly ObjectProperty ControlHeightProperty;
        public static readonly ObjectProperty MinimumWidthProperty;
        public static readonly ObjectProperty MinimumHeightProperty;
        public static readonly ObjectProperty UseDefaultTabOrderProperty;
        public static readonly ObjectProperty HideMenuProperty;
        public static readonly ObjectProperty HideToolbarProperty;
        public static readonly ObjectProperty SurveyListInfoProperty;
        public static readonly ObjectProperty LocalizationsProperty;
        public static readonly ObjectProperty NoReuseProperty;

        /// <summary>
        /// Each descriptor is registered with a name, a value type and this owner type. The
        /// registered names of the two file ids end in "ID", while the C# properties end in "Id".
        /// </summary>
        static LayoutsLayout()
        {
            LayoutXmlProperty = ObjectProperty.Register("LayoutXml", typeof(string), typeof(LayoutsLayout));
            LayoutFileIdProperty = ObjectProperty.Register("LayoutFileID", typeof(Guid), typeof(LayoutsLayout));
            ToolbarLayoutXmlProperty = ObjectProperty.Register("ToolbarLayoutXml", typeof(string), typeof(LayoutsLayout));
            RibbonLayoutXmlProperty = ObjectProperty.Register("RibbonLayoutXml", typeof(string), typeof(LayoutsLayout));
            RibbonLayoutFileIDProperty = ObjectProperty.Register("RibbonLayoutFileID", typeof(Guid), typeof(LayoutsLayout));
            NameProperty = ObjectProperty.Register("Name", typeof(string), typeof(LayoutsLayout));
            ControlWidthProperty = ObjectProperty.Register("ControlWidth", typeof(int), typeof(LayoutsLayout));
            ControlHeightProperty = ObjectProperty.Register("ControlHeight", typeof(int), typeof(LayoutsLayout));
            MinimumWidthProperty = ObjectProperty.Register("MinimumWidth", typeof(int), typeof(LayoutsLayout));
            MinimumHeightProperty = ObjectProperty.Register("MinimumHeight", typeof(int), typeof(LayoutsLayout));
            UseDefaultTabOrderProperty = ObjectProperty.Register("UseDefaultTabOrder", typeof(bool), typeof(LayoutsLayout));
            HideMenuProperty = ObjectProperty.Register("HideMenu", typeof(bool), typeof(LayoutsLayout));
            HideToolbarProperty = ObjectProperty.Register("HideToolbar", typeof(bool), typeof(LayoutsLayout));
            SurveyListInfoProperty = ObjectProperty.Register("SurveyListInfo", typeof(string), typeof(LayoutsLayout));
            // Registered as a collection type and exposed only through a getter, so callers change
            // its contents and never replace it.
            LocalizationsProperty = ObjectProperty.Register("Localizations", typeof(ObjectCollection<LayoutsLocalization>), typeof(LayoutsLayout));
            NoReuseProperty = ObjectProperty.Register("NoReuse", typeof(bool), typeof(LayoutsLayout));
        }
        internal LayoutsLayout()
        {
        }
        /// <summary>
        /// Used when the object is built from stored data; the base class takes the initialization
        /// data.
        /// </summary>
        internal LayoutsLayout(ObjectInitializationData data)
            : base(data)
        {
        }

        /// <summary>
        /// Xml макета
        /// </summary>
        public string LayoutXml
        {
            // Throws when SetSession has not been called, even when a pending value could have
            // been returned. A pending value is returned before any stored data, so a read after a
            // set gives the new text before the change is accepted.
            get
            {
                if (session == null)
                    throw ServiceError.ArgumentNull("session");
                if (layOutWasModified)
                {// На случай, если бы пользователь сделал указанные действия: 
                    // - вытащил из макета хранение макета в духе xml-макета 1.0
                    // - начал вычитывать отсюда
                    // - еще раз вытащил из макета хранение макета в духе xml-макета 1.0
                    return modifiedLayOut;
                }
                // No pending value, so the text comes from ReadLayOut, which reads the inline
                // property or the file and caches the result.
                return ReadLayOut();
            }
            // Nothing is written to the property store or to a file here. The text waits in
            // modifiedLayOut until the context raises an accepting event for this object.
            set
            {
                if (session == null)
                    throw ServiceError.ArgumentNull("session");
                modifiedLayOut = value;
                layOutWasModified = true;
                // AdviseEvents reads context, so SetContext must have been called before this
                // setter runs.
                AdviseEvents();
            }
        }
        /// <summary>
        /// Идентификатор файла
        /// </summary>
        public Guid LayoutFileId
        {
            // Guid.Empty means the layout XML is kept inline in LayoutXmlProperty. Any other value
            // is the id of the file that holds it.
            get { return (Guid)GetValue(LayoutFileIdProperty); }
            set { SetValue(LayoutFileIdProperty, value); }
        }
        /// <summary>
        /// Xml панели инструментов
        /// </summary>
        public string ToolbarLayoutXml
        {
            get { return (string)GetValue(ToolbarLayoutXmlProperty); }
            set { SetValue(ToolbarLayoutXmlProperty, value); }
        }
        /// <summary>
        /// Xml ленты
        /// </summary>
        public string RibbonLayoutXml
        {
            // Unlike LayoutXml, this getter does not check session itself. ReadRibbonLayOut does,
            // so a missing session throws only when no pending value exists.
            get
            {
                if (ribbonLayOutWasModified)
                {// На случай, если пользователь сделает
                    // - вычитает из атрибута
                    // - вычитает из этого свойства
                    return modifiedRibbonLayOut;
                }
                return ReadRibbonLayOut();
            }
            // No session check here. The session is first needed when SaveRibbonLayOut runs during
            // accepting.
            set
            {
                ribbonLayOutWasModified = true;
                modifiedRibbonLayOut = value;
                AdviseEvents();
            }
        }
        /// <summary>
        /// Идентификатор файла ленты
        /// </summary>
        public Guid RibbonLayoutFileId
        {
            get { return (Guid)GetValue(RibbonLayoutFileIDProperty); }
            set { SetValue(RibbonLayoutFileIDProperty, value); }
        }
        /// <summary>
        /// Имя
        /// </summary>
        public string Name
        {
            get { return (string)GetValue(NameProperty); }
            set { SetValue(NameProperty, value); }
        }
        /// <summary>
        /// Ширина
        /// </summary>
        public int ControlWidth
        {
            get { return (int)GetValue(ControlWidthProperty); }
            set { SetValue(ControlWidthProperty, value); }
        }
        /// <summary>
        /// Высота
        /// </summary>
        public int ControlHeight
        {
            get { return (int)GetValue(ControlHeightProperty); }
            set { SetValue(ControlHeightProperty, value); }
        }
        /// <summary>
        /// Минимальная ширина
        /// </summary>
        public int MinimumWidth
        {
            get { return (int)GetValue(MinimumWidthProperty); }
            set { SetValue(MinimumWidthProperty, value); }
        }
        /// <summary>
        /// Минимальная высота
        /// </summary>
        public int MinimumHeight
        {
            get { return (int)GetValue(MinimumHeightProperty); }
            set { SetValue(MinimumHeightProperty, value); }
        }
        /// <summary>
        /// Использовать стандартный порядок управляющих элементов для табуляции
        /// </summary>
        public bool UseDefaultTabOrder
        {
            get { return (bool)GetValue(UseDefaultTabOrderProperty); }
            set { SetValue(UseDefaultTabOrderProperty, value); }
        }
        /// <summary>
        /// Скрыть меню
        /// </summary>
        public bool HideMenu
        {
            get { return (bool)GetValue(HideMenuProperty); }
            set { SetValue(HideMenuProperty, value); }
        }
        /// <summary>
        /// Скрыть панель инструментов
        /// </summary>
        public bool HideToolbar
        {
            get { return (bool)GetValue(HideToolbarProperty); }
            set { SetValue(HideToolbarProperty, value); }
        }
        /// <summary>
        /// Информация для списка кнопок в карточке опроса
        /// </summary>
        public string SurveyListInfo
        {
            get { return (string)GetValue(SurveyListInfoProperty); }
            set { SetValue(SurveyListInfoProperty, value); }
        }
        /// <summary>
        /// Локализованные представления
        /// </summary>
        public ObjectCollection<LayoutsLocalization> Localizations
        {
            get { return (ObjectCollection<LayoutsLocalization>)GetValue(LocalizationsProperty); }
        }
        /// <summary>
        /// Запретить переиспользование карточки
        /// </summary>
        public bool NoReuse
        {
            get { return (bool)GetValue(NoReuseProperty); }
            set { SetValue(NoReuseProperty, value); }
        }

        /// <summary>
        /// Falls back to the base text when Name is null or empty.
        /// </summary>
        public override string ToString()
        {
            if (string.IsNullOrEmpty(Name))
                return base.ToString();
            return Name;
        }

        /// <summary>
        /// Stores the session used to read and create layout files. The XML getters and the save
        /// methods depend on it.
        /// </summary>
        public void SetSession(UserSession session)
        {
            this.session = session;
        }
        /// <summary>
        /// Stores the context whose accept and rollback events AdviseEvents subscribes to.
        /// </summary>
        public void SetContext(ObjectContext context)
        {
            this.context = context;
        }

        /// <summary>
        /// The object id's string form in upper case. The invariant culture keeps the result the
        /// same under any current culture.
        /// </summary>
        public string GetShowMode()
        {
            return GetObjectId().ToString().ToUpperInvariant();
        }

        /// <summary>
        /// Fills the ribbonLayoutXml cache on first use, from RibbonLayoutXmlProperty when there is
        /// no file id, otherwise from the file's contents. The test is IsNullOrEmpty, so an empty
        /// stored ribbon is read again on every call.
        /// </summary>
        private string ReadRibbonLayOut()
        {
            if (session == null)
                throw ServiceError.ArgumentNull("session");

            if (string.IsNullOrEmpty(ribbonLayoutXml))
            {
                if (RibbonLayoutFileId == Guid.Empty)
                    ribbonLayoutXml = (string)GetValue(RibbonLayoutXmlProperty);
                else
                    ribbonLayoutXml = FileHelper.GetFileData(session, RibbonLayoutFileId);
            }
            return ribbonLayoutXml;
        }
        /// <summary>
        /// Runs only when the ribbon was set since the last accept or rollback. With no file id, it
        /// creates a file named Name plus "Ribbon" (for example "Main" gives "MainRibbon"), writes
        /// the pending text and stores the new id. With an existing id, it overwrites that file's
        /// contents.
        /// </summary>
        private void SaveRibbonLayOut()
        {
            if (!ribbonLayOutWasModified)
                return;
            if (session == null)
                throw ServiceError.ArgumentNull("session");

            if (RibbonLayoutFileId == Guid.Empty)
            {// Создание нового файла
                FileData ribbonLayoutFileData = session.FileManager.CreateFile(Name + "Ribbon");
                ribbonLayoutFileData.OwnerCardId = CardDefs.RefLayouts.ID;
                if (ribbonLayoutFileData != null)
                {
                    InitializeLayoutFile(ribbonLayoutFileData, modifiedRibbonLayOut);
                    ribbonLayoutXml = modifiedRibbonLayOut;
                    RibbonLayoutFileId = ribbonLayoutFileData.Id;
                    // Once the text is in a file, the inline copy is blanked. Readers then take
                    // the file path, because the id is no longer empty.
                    SetValue(RibbonLayoutXmlProperty, string.Empty);
                }
            }
            else
            {// Обновление существующего файла
                FileData ribbonLayoutFileData = session.FileManager.GetFile(RibbonLayoutFileId);
                if (ribbonLayoutFileData != null)
                {
                    // A file without an owner card is given the layouts card as owner before it is
                    // rewritten.
                    if (ribbonLayoutFileData.OwnerCardId == Guid.Empty)
                        ribbonLayoutFileData.OwnerCardId = CardDefs.RefLayouts.ID;
                    InitializeLayoutFile(ribbonLayoutFileData, modifiedRibbonLayOut);
                    ribbonLayoutXml = modifiedRibbonLayOut;
                    SetValue(RibbonLayoutXmlProperty, string.Empty);
                }
            }
        }
        /// <summary>
        /// Same cache-then-source rule as ReadRibbonLayOut. The session check is done by the
        /// LayoutXml getter that calls it.
        /// </summary>
        private string ReadLayOut()
        {
            if (string.IsNullOrEmpty(layoutXml))
            {
                if (LayoutFileId == Guid.Empty)
                    layoutXml = (string)GetValue(LayoutXmlProperty);
                else
                    layoutXml = FileHelper.GetFileData(session, LayoutFileId);
            }
            return layoutXml;
        }
        /// <summary>
        /// Mirror of SaveRibbonLayOut for the main layout, except that a new file is named just
        /// Name. If GetFile returns null, nothing is written and the cache keeps its old text.
        /// </summary>
        private void SaveLayOut()
        {
            if (!layOutWasModified)
                return;
            if (LayoutFileId == Guid.Empty)
            {// Создание нового файла
                FileData layoutFileData = session.FileManager.CreateFile(Name);
                layoutFileData.OwnerCardId = CardDefs.RefLayouts.ID;
            
                if (layoutFileData != null)
                {
                    InitializeLayoutFile(layoutFileData, modifiedLayOut);
                    layoutXml = modifiedLayOut;
                    LayoutFileId = layoutFileData.Id;
                    SetValue(LayoutXmlProperty, string.Empty);
                }
            }
            else
            {// Обновление существующего файла
                FileData layoutFileData = session.FileManager.GetFile(LayoutFileId);
                if (layoutFileData != null)
                {
                    if (layoutFileData.OwnerCardId == Guid.Empty)
                        layoutFileData.OwnerCardId = CardDefs.RefLayouts.ID;
                    InitializeLayoutFile(layoutFileData, modifiedLayOut);
                    layoutXml = modifiedLayOut;
                    SetValue(LayoutXmlProperty, string.Empty);
                }
            }
        }

        /// <summary>
        /// Drops both pending values and stops listening. The ribbonLayoutXml and layoutXml caches
        /// are left as they are.
        /// </summary>
        private void Rollback()
        {
            ResetReadData();
            UnadviseEvents();
        }
        /// <summary>
        /// Writes the ribbon first, then the main layout. This must happen before Accepted, because
        /// Accepted clears the pending values these saves read.
        /// </summary>
        private void Accepting()
        {
            SaveRibbonLayOut();
            SaveLayOut();
        }
        private void Accepted()
        {
            ResetReadData();
            UnadviseEvents();
        }

        /// <summary>
        /// Object-level handlers act only when the event's object has this object's id. The
        /// collection handlers check Contains(this), and the context-wide handlers always act.
        /// </summary>
        private void OnRollbackObject(object sender, ObjectEventArgs objectEventArgs)
        {
            if (objectEventArgs.Object != null && objectEventArgs.Object.GetObjectId() == GetObjectId())
            {
                Rollback();
            }
        }
        private void OnRollbackObjects(object sender, ObjectsEventArgs e)
        {
            if (e != null && e.ObjectInstances != null && e.ObjectInstances.Contains(this))
            {
                Rollback();
            }
        }
        private void OnRollback(object sender, EventArgs e)
        {
            Rollback();
        }
        private void OnAcceptingObject(object sender, ObjectCancelEventArgs objectEventArgs)
        {
            if (objectEventArgs.Object != null && objectEventArgs.Object.GetObjectId() == GetObjectId())
            {
                Accepting();
            }
        }
        private void OnAcceptingObjects(object sender, ObjectsCancelEventArgs e)
        {
            if (e != null && e.ObjectInstances != null && e.ObjectInstances.Contains(this))
            {
                Accepting();
            }
        }
        private void OnAcceptingChanges(object sender, System.ComponentModel.CancelEventArgs e)
        {
            Accepting();
        }
        private void OnAcceptedObject(object sender, ObjectEventArgs objectEventArgs)
        {
            if (objectEventArgs.Object != null && objectEventArgs.Object.GetObjectId() == GetObjectId())
            {
                Accepted();
            }
        }
        private void OnAcceptedObjects(object sender, ObjectsEventArgs e)
        {
            if (e != null && e.ObjectInstances != null && e.ObjectInstances.Contains(this))
            {
                Accepted();
            }
        }
        private void OnAcceptedChanged(object sender, EventArgs e)
        {
            Accepted();
        }

        /// <summary>
        /// The eventsAdvised flag means repeated sets subscribe only once. Subscribing twice would
        /// run Accepting and Rollback twice for each event. Nine context events are wired here.
        /// </summary>
        private void AdviseEvents()
        {
            if (!eventsAdvised)
            {
                context.AcceptedObject += OnAcceptedObject;
                context.AcceptedObjects += OnAcceptedObjects;
                context.AcceptingObject += OnAcceptingObject;
                context.AcceptingObjects += OnAcceptingObjects;
                context.Accepting += OnAcceptingChanges;
                context.Accepted += OnAcceptedChanged;
                context.RollbackObject += OnRollbackObject;
                context.RollbackObjects += OnRollbackObjects;
                context.Rollback += OnRollback;
                eventsAdvised = true;
            }
        }
        /// <summary>
        /// Removes the same nine handlers. This only works while context is still the instance they
        /// were added to.
        /// </summary>
        private void UnadviseEvents()
        {
            if (eventsAdvised)
            {
                context.AcceptedObject -= OnAcceptedObject;
                context.AcceptedObjects -= OnAcceptedObjects;
                context.AcceptingObject -= OnAcceptingObject;
                context.AcceptingObjects -= OnAcceptingObjects;
                context.Accepting -= OnAcceptingChanges;
                context.Accepted -= OnAcceptedChanged;
                context.RollbackObject -= OnRollbackObject;
                context.RollbackObjects -= OnRollbackObjects;
                context.Rollback -= OnRollback;
                eventsAdvised = false;
            }
        }
        /// <summary>
        /// Clears only the pending values and their flags. Later reads then go back to ReadLayOut
        /// and ReadRibbonLayOut.
        /// </summary>
        private void ResetReadData()
        {
            modifiedRibbonLayOut = null;
            ribbonLayOutWasModified = false;
            modifiedLayOut = null;
            layOutWasModified = false;
        }
        /// <summary>
        /// Writes the text as UTF-16 little-endian through Encoding.Unicode.GetBytes, which adds no
        /// byte-order mark. Null or empty text gives a zero-length file. For example "&lt;a/&gt;"
        /// (4 characters) becomes 8 bytes.
        /// </summary>
        private void InitializeLayoutFile(FileData layoutFileData, string layoutXml)
        {
            using (Stream layoutFileStream = layoutFileData.OpenWriteStream())
            {
                byte[] bytes = string.IsNullOrEmpty(layoutXml)
                    ? new byte[] { }
                    : Encoding.Unicode.GetBytes(layoutXml);

                layoutFileStream.Write(bytes, 0, bytes.Length);
                layoutFileStream.Flush();
            }
        }
        /// <summary>
        /// Reverse of InitializeLayoutFile. It sizes the buffer from the stream length and decodes
        /// it as UTF-16.
        /// </summary>
        private string GetLayoutFromFile(FileData layoutFileData)
        {
            using (Stream layoutFileStream = layoutFileData.OpenReadStream())
            {
                byte[] bytes = new byte[layoutFileStream.Length];
                layoutFileStream.Read(bytes, 0, (int)layoutFileStream.Length);
                return Encoding.Unicode.GetString(bytes);
            }
        }

        /// <summary>
        /// Set through SetSession. It is used for file access and for the null checks that throw
        /// ServiceError.ArgumentNull.
        /// </summary>
        private UserSession session;
        private ObjectContext context;
        /// <summary>
        /// True while the handlers from AdviseEvents are attached to context.
        /// </summary>
        private bool eventsAdvised;
        // макет
        private bool layOutWasModified;
        private string modifiedLayOut;
        // лента
        private bool ribbonLayOutWasModified;
        private string modifiedRibbonLayOut;
        // кэш
        private string layoutXml;
        private string ribbonLayoutXml;
    }
}
