namespace CalleFen.BackOffice.ObjectModel
{
    using System;
    using System.ComponentModel;
    using System.Text;
    using CalleFen.Platform.ObjectManager;
    using CalleFen.Platform.ObjectModel;
    using CalleFen.Platform.Tracing;
    using CalleFen.Platform.SystemCards.ObjectModel;
    using CardDefs = CalleFen.BackOffice.CardLib.CardDefs;
    using System.IO;

    /// <summary>
    /// Код скрипта
    /// </summary>
    public class ScriptingScriptCode : ObjectBase, ICloneable
    {
        /// <summary>
        /// Код скрипта
        /// </summary>
        public static ObjectProperty ScriptingScriptCodeProperty;

        /// <summary>
        /// Идентификатор файла с кодом скрипта
        /// </summary>
        public static readonly ObjectProperty ScriptingScriptCodeFileIdProperty;
        
        /// <summary>
        /// Граничное значение длины кода скрипта
        /// </summary>
        private const int ScriptFileThreshold = 128 * 1024;

        /// <summary>
        /// Текущая сессия
        /// </summary>
        private UserSession session;

        /// <summary>
        /// Код текущей версии скрипта
        /// </summary>
        private string readScriptCode;

        /// <summary>
        /// Признак доступа к коду текущей версии скрипта
        /// </summary>
        private bool readScriptCodeAccessed;

        /// <summary>
        /// Последняя сохранённая версия кода скрипта
        /// </summary>
        private string modifiedScriptCode;

        /// <summary>
        /// Признак внесения изменения в код скрипта
        /// </summary>
        private bool scriptCodeWasChanged;

        /// <summary>
        /// Идентификатор файла с кодом предыдущей версии кода скрипта
        /// </summary>
        private Guid? fileToDelete;

        /// <summary>
        /// Контекст
        /// </summary>
        private ObjectContext context;

        /// <summary>
        /// Признак подключения обработчиков событий
        /// </summary>
        private bool eventsAdvised;

        /// <summary>
        /// Конструктор класса <see cref="ScriptingScriptCode"/>
        /// </summary>
        static ScriptingScriptCode()
        {
            ScriptingScriptCodeProperty = ObjectProperty.Register("Code", typeof(string), typeof(ScriptingScriptCode));
            ScriptingScriptCodeFileIdProperty = ObjectProperty.Register("CodeFileID", typeof(Guid), typeof(ScriptingScriptCode));
        }

        /// <summary>
        /// Конструктор класса <see cref="ScriptingScriptCode"/>
        /// </summary>
        internal ScriptingScriptCode()
        {
        }

        /// <summary>
        /// Конструктор класса <see cref="ScriptingScriptCode"/>
        /// </summary>
        /// <param name="data">Информация о создаваемом объекте</param>
        internal ScriptingScriptCode(ObjectInitializationData data)
            : base(data)
        {
        }

        /// <summary>
        /// Код скрипта
        /// </summary>
        public string Code
        {
            get
            {
                // Both getter and setter need the session, since the code may have to be read from
                // a file through it.
                if (this.session == null)
                {
                    throw CalleFen.BackOffice.ObjectModel.Services.ServiceError.ArgumentNull("session");
                }

                // An unsaved edit takes priority over the stored version, which is read lazily
                // only when no edit exists.
                if (this.scriptCodeWasChanged)
                {
                    return this.modifiedScriptCode;
                }
                else
                {
                    this.EnsureScriptReadFromDatabase();

                    return this.readScriptCode;
                }
            }

            set
            {
                if (this.session == null)
                {
                    throw CalleFen.BackOffice.ObjectModel.Services.ServiceError.ArgumentNull("session");
                }

                // The new text is kept only in memory until the context accepts changes; the
                // stored field is written in SaveScriptCodeToDatabase.
                this.modifiedScriptCode = value;
                this.scriptCodeWasChanged = true;
                // Subscribing here makes the accept and rollback handlers run only for objects
                // whose code was set.
                this.AdviseEvents();

                // Setting a throwaway value and then restoring the old one leaves the field
                // unchanged but makes the object register as modified, so the accept events reach
                // it.
                string oldValue = (string)this.GetValue(ScriptingScriptCode.ScriptingScriptCodeProperty);
                this.SetValue(ScriptingScriptCode.ScriptingScriptCodeProperty, Guid.NewGuid().ToString());
                this.SetValue(ScriptingScriptCode.ScriptingScriptCodeProperty, oldValue);
            }
        }

        /// <summary>
        /// Идентификатор файла с кодом скрипта
        /// </summary>
        internal Guid CodeFileId
        {
            get
            {
                return (Guid)this.GetValue(ScriptingScriptCode.ScriptingScriptCodeFileIdProperty);
            }

            set
            {
                this.SetValue(ScriptingScriptCode.ScriptingScriptCodeFileIdProperty, value);
            }
        }

        /// <summary>
        /// Устанавливает сессию
        /// </summary>
        /// <param name="session">Пользовательская сессия</param>
        public void SetSession(UserSession session)
        {
            this.session = session;
        }

        /// <summary>
        /// Устанавливает контекст
        /// </summary>
        /// <param name="context">Контекст</param>
        public void SetContext(ObjectContext context)
        {
            this.context = context;
        }

        #region ICloneable members

        /// <summary>
        /// Создает новый объект, являющийся копией текущего экземпляра.
        /// </summary>
        /// <returns>Новый объект, являющийся копией этого экземпляра.</returns>
        object ICloneable.Clone()
        {
            return this.Clone();
        }
        
        #endregion

        /// <summary>
        /// Создает новый объект, являющийся копией текущего экземпляра
        /// </summary>
        /// <returns>Новый объект, являющийся копией этого экземпляра</returns>
        public ScriptingScriptCode Clone()
        {
            // The clone gets the same session and context before Code is assigned, because the
            // setter needs the session and subscribes to the context's events.
            ScriptingScriptCode clone = new ScriptingScriptCode();
            clone.SetSession(this.session);
            clone.SetContext(this.context);
            clone.Code = this.Code;
            return clone;
        }

        /// <summary>
        /// Обеспечивает чтение кода текущей версии скрипта из базы данных
        /// </summary>
        private void EnsureScriptReadFromDatabase()
        {
            // Reads at most once until ResetReadData clears the flag, so repeated Code reads do
            // not go back to the store.
            if (!this.readScriptCodeAccessed)
            {
                this.readScriptCode = this.ReadScriptCodeFromDatabase();
                this.readScriptCodeAccessed = true;
            }
        }

        /// <summary>
        /// Читает код текущей версии скрипта из базы данных
        /// </summary>
        /// <returns>Код скрипта</returns>
        private string ReadScriptCodeFromDatabase()
        {
            // A non-empty file id means the code lives in a file and the Code field is ignored.
            return this.CodeFileId != Guid.Empty ? FileHelper.GetFileData(this.session, this.CodeFileId) : (string)this.GetValue(ScriptingScriptCode.ScriptingScriptCodeProperty);
        }

        /// <summary>
        /// Сохраняет текущий код скрипта в базу данных
        /// </summary>
        private void SaveScriptCodeToDatabase()
        {
            if (!this.scriptCodeWasChanged)
            {
                // Изменений в коде скрипта не было
                return;
            }

            // Читаем код завизировавшейся версии скрипта
            this.EnsureScriptReadFromDatabase();

            // An ordinal, case-sensitive comparison; if nothing actually changed, the edit is
            // dropped and nothing is written.
            if (string.Compare(this.readScriptCode, this.modifiedScriptCode, false) == 0)
            {
                // Код скрипта не изменился
                this.scriptCodeWasChanged = false;
                this.modifiedScriptCode = null;
                return;
            }

            // Обнаружены изменения в коде скрипта
            if (!string.IsNullOrEmpty(this.modifiedScriptCode) && this.modifiedScriptCode.Length > ScriptFileThreshold)
            {
                // Код скрипта превысил допустимую длину, сохраняем его в файле
                if (this.CodeFileId != Guid.Empty)
                {
                    // The old file is only marked here and deleted after the commit succeeds, so a
                    // rollback leaves it in place.
                    this.fileToDelete = this.CodeFileId;
                }

                // A new file is created each save rather than rewriting the old one, so the
                // previous version stays readable until the commit.
                FileData codeFileData = this.session.FileManager.CreateFile("Code.cs");
                codeFileData.OwnerCardId = CardDefs.RefScripting.ID;
                this.InitializeCodeFile(codeFileData, this.modifiedScriptCode);
                this.CodeFileId = codeFileData.Id;

                // The field is cleared because the file id now decides where the code is read
                // from.
                this.SetValue(ScriptingScriptCode.ScriptingScriptCodeProperty, string.Empty);
            }
            else
            {
                this.SetValue(ScriptingScriptCode.ScriptingScriptCodeProperty, this.modifiedScriptCode);

                if (this.CodeFileId != Guid.Empty)
                {
                    this.fileToDelete = this.CodeFileId;
                }

                // Clearing the id makes later reads use the Code field again.
                this.CodeFileId = Guid.Empty;
            }
        }

        /// <summary>
        /// Обработчик события, возникающего при откатывании операции 
        /// </summary>
        private void Rollback()
        {
            // Discarding cached and edited text makes the next read come from the store again.
            this.ResetReadData();
            this.fileToDelete = null;
            this.UnadviseEvents();
        }

        /// <summary>
        /// Обработчик события, возникающего при начале фиксации операции
        /// </summary>
        private void Accepting()
        {
            // Runs before the commit so the field or file values written here are saved with it.
            this.SaveScriptCodeToDatabase();
        }

        /// <summary>
        /// Обработчик события, возникающего после фиксации операции
        /// </summary>
        private void Accepted()
        {
            // After the commit the stored state is current, so the cache is dropped and re-read on
            // demand.
            this.ResetReadData();

            if (this.fileToDelete.GetValueOrDefault() != Guid.Empty)
            {
                try
                {
                    // fileToDelete is cleared only when deletion succeeds; on failure it is kept
                    // and only traced, so the commit is not failed.
                    this.session.FileManager.DeleteFile(this.fileToDelete.Value);
                    this.fileToDelete = null;
                }
                catch (Exception exception)
                {
                    Trace.TraceError(string.Format("Unable to delete script file: {0}", this.fileToDelete.Value), exception);
                }
            }

            this.UnadviseEvents();
        }

        /// <summary>
        /// Обработчик события, возникающего при отклонении одной из операций с объектом
        /// </summary>
        private void OnRollbackObject(object sender, ObjectEventArgs objectEventArgs)
        {
            // The context raises these events for every object, so each handler acts only when the
            // event concerns this instance.
            if (objectEventArgs.Object != null && objectEventArgs.Object.GetObjectId() == this.GetObjectId())
            {
                this.Rollback();
            }
        }

        /// <summary>
        /// Обработчик события, возникающего при отклонении одной из операций с объектами
        /// </summary>
        private void OnRollbackObjects(object sender, ObjectsEventArgs e)
        {
            if (e != null && e.ObjectInstances != null && e.ObjectInstances.Contains(this))
            {
                this.Rollback();
            }
        }

        /// <summary>
        /// Обработчик события, возникающего после отклонения операции 
        /// </summary>
        private void OnRollback(object sender, EventArgs e)
        {
            this.Rollback();
        }

        /// <summary>
        /// Обработчик события, возникающего перед фиксацией изменений одного из объектов
        /// </summary>
        private void OnAcceptingObject(object sender, ObjectCancelEventArgs objectEventArgs)
        {
            if (objectEventArgs.Object != null && objectEventArgs.Object.GetObjectId() == this.GetObjectId())
            {
                this.Accepting();
            }
        }

        /// <summary>
        /// Обработчик события, возникающего перед фиксацией изменений для объектов
        /// </summary>
        private void OnAcceptingObjects(object sender, ObjectsCancelEventArgs e)
        {
            if (e != null && e.ObjectInstances != null && e.ObjectInstances.Contains(this))
            {
                this.Accepting();
            }
        }

        /// <summary>
        /// Обработчик события, возникающего перед фиксацией изменений
        /// </summary>
        private void OnAcceptingChanges(object sender, CancelEventArgs e)
        {
            this.Accepting();
        }

        /// <summary>
        /// Обработчик события, возникающего после фиксацией одной из операций с объектом
        /// </summary>
        private void OnAcceptedObject(object sender, ObjectEventArgs objectEventArgs)
        {
            if (objectEventArgs.Object != null && objectEventArgs.Object.GetObjectId() == this.GetObjectId())
            {
                this.Accepted();
            }
        }

        /// <summary>
        /// Обработчик события, возникающего после фиксацией операций с объектами
        /// </summary>
        private void OnAcceptedObjects(object sender, ObjectsEventArgs e)
        {
            if (e != null && e.ObjectInstances != null && e.ObjectInstances.Contains(this))
            {
                this.Accepted();
            }
        }

        /// <summary>
        /// Обработчик события, возникающего после фиксацией операции 
        /// </summary>
        private void OnAcceptedChanged(object sender, EventArgs e)
        {
            this.Accepted();
        }

        /// <summary>
        /// Подключает обработчики событий для отслеживания отмены и фиксации операций.
        /// </summary>
        private void AdviseEvents()
        {
            // The flag keeps handlers from being attached twice, which would make Accepting save
            // twice.
            if (!this.eventsAdvised)
            {
                this.context.AcceptedObject += this.OnAcceptedObject;
                this.context.AcceptedObjects += this.OnAcceptedObjects;
                this.context.AcceptingObject += this.OnAcceptingObject;
                this.context.AcceptingObjects += this.OnAcceptingObjects;
                this.context.Accepting += this.OnAcceptingChanges;
                this.context.Accepted += this.OnAcceptedChanged;
                this.context.RollbackObject += this.OnRollbackObject;
                this.context.RollbackObjects += this.OnRollbackObjects;
                this.context.Rollback += this.OnRollback;

                this.eventsAdvised = true;
            }
        }

        /// <summary>
        /// Отключает обработчики событий для отслеживания отмены и фиксации операций 
        /// </summary>
        private void UnadviseEvents()
        {
            // Detaching after commit or rollback stops the context from keeping this object alive
            // through its handlers.
            if (this.eventsAdvised)
            {
                this.context.AcceptedObject -= this.OnAcceptedObject;
                this.context.AcceptedObjects -= this.OnAcceptedObjects;
                this.context.AcceptingObject -= this.OnAcceptingObject;
                this.context.AcceptingObjects -= this.OnAcceptingObjects;
                this.context.Accepting -= this.OnAcceptingChanges;
                this.context.Accepted -= this.OnAcceptedChanged;
                this.context.RollbackObject -= this.OnRollbackObject;
                this.context.RollbackObjects -= this.OnRollbackObjects;
                this.context.Rollback -= this.OnRollback;

                this.eventsAdvised = false;
            }
        }

        /// <summary>
        /// Сбрасывает сохраненные данные, которые были прочитаны из базы
        /// </summary>
        private void ResetReadData()
        {
            this.readScriptCode = null;
            this.readScriptCodeAccessed = false;
            this.modifiedScriptCode = null;
            this.scriptCodeWasChanged = false;
        }

        /// <summary>
        /// Заполняет файл кода скрипта
        /// </summary>
        /// <param name="codeFileData">Файл кода скрипта</param>
        /// <param name="code">Код скрипта</param>
        private void InitializeCodeFile(FileData codeFileData, string code)
        {
            using (Stream fileStream = codeFileData.OpenWriteStream())
            {
                // Stored as UTF-16 (Encoding.Unicode), which GetCodeFromFile must match when
                // decoding.
                byte[] codeBytes = string.IsNullOrEmpty(code) ? new byte[0] : Encoding.Unicode.GetBytes(code);
                fileStream.Write(codeBytes, 0, codeBytes.Length);
                fileStream.Flush();
            }
        }

        /// <summary>
        /// Читает код скрипта из файла 
        /// </summary>
        /// <param name="codeFileData">Файл кода скрипта</param>
        /// <returns>Код скрипта</returns>
        private string GetCodeFromFile(FileData codeFileData)
        {
            using (Stream fileStream = codeFileData.OpenReadStream())
            {
                // Reads the whole stream in one call, so the file must fit in an int-sized array.
                byte[] codeBytes = new byte[fileStream.Length];
                fileStream.Read(codeBytes, 0, (int)fileStream.Length);
                return Encoding.Unicode.GetString(codeBytes);
            }
        }
    }
}
