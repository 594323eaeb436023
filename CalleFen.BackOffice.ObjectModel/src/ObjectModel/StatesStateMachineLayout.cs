/*
 * Holds the XML of a state machine layout, either inline in the LayoutXml property or in a file
 * whose id is kept in LayoutFileId; both reading and writing need a UserSession. The getter loads
 * the XML from whichever store is in use and caches it in a field. The setter always writes to a
 * file: it creates one on the first write or rewrites the existing one, stores the XML as UTF-16,
 * records the file id and blanks the inline property. The session-taking constructors call
 * SetSession; after the obsolete constructors, SetSession must be called before LayoutXml is used.
 */
using System;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.SystemCards.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
    /// <summary>
    /// Макет схемы состояний
    /// </summary>
    public class StatesStateMachineLayout : ObjectBase
    {
        /// <summary>
        /// XML макета
        /// </summary>
        public static ObjectProperty StatesMachineLayoutProperty;

        /// <summary>
        /// Id файла с XML макетом
        /// </summary>
        public static ObjectProperty StatesMachineLayoutFileIdProperty;

        /// <summary>
        /// Шаблон имени файла в котором будет храниться макет
        /// </summary>
        private const string cFileNameTemplate = "StateLayout_{0}.xml";

        static StatesStateMachineLayout()
        {
            // The strings passed here, LayoutXml and StateMachineLayoutFileID, are the registered
            // property names, not the C# field names.
            StatesMachineLayoutProperty = ObjectProperty.Register("LayoutXml", typeof(string), typeof(StatesStateMachineLayout));
            StatesMachineLayoutFileIdProperty = ObjectProperty.Register("StateMachineLayoutFileID", typeof(Guid), typeof(StatesStateMachineLayout));
        }

        /// <summary>
        /// Not used
        /// </summary>
        [Obsolete("Use layout with UserSession initialization")]
        internal StatesStateMachineLayout()
        {
        }

        /// <summary>
        /// With this constructor LayoutXml works at once. Without a session, both of its accessors
        /// throw the ArgumentNull error for "session".
        /// </summary>
        internal StatesStateMachineLayout(UserSession session)
        {
            this.SetSession(session);
        }

        /// <summary>
        /// Not used
        /// </summary>
        [Obsolete("Use layout with UserSession initialization")]
        internal StatesStateMachineLayout(ObjectInitializationData data)
            : base(data)
        {
        }

        internal StatesStateMachineLayout(ObjectInitializationData data, UserSession session)
            : base(data)
        {
            this.SetSession(session);
        }

        /// <summary>
        /// XML макета (при кешировании)
        /// </summary>
        private string layoutXml;

        /// <summary>
        /// Сессия
        /// </summary>
        private UserSession session;

        /// <summary>
        /// XML макета
        /// </summary>
        public string LayoutXml
        {
            get
            {
                if (this.session == null)
                {
                    throw Services.ServiceError.ArgumentNull("session");
                }

                // Only an empty cache triggers a load, so after one load later reads skip the
                // store. A stored empty layout is read again on every call, because it leaves the
                // cache empty. With no file id the inline property is used; otherwise the file is
                // read through FileHelper.GetFileData with the session.
                if (String.IsNullOrEmpty(this.layoutXml))
                {
                    if (this.LayoutFileId == Guid.Empty)
                    {
                        this.layoutXml = (string)this.GetValue(StatesMachineLayoutProperty);
                    }
                    else
                    {
                        this.layoutXml = FileHelper.GetFileData(this.session, this.LayoutFileId);
                    }
                }

                return this.layoutXml;
            }

            set
            {
                if (this.session == null)
                {
                    throw Services.ServiceError.ArgumentNull("session");
                }

                // No file yet: one is created with a name such as StateLayout_<new Guid>.xml,
                // owned by the RefStates card and filled with the value. Its Id is then saved to
                // LayoutFileId, so later reads and writes go to the file.
                if (this.LayoutFileId == Guid.Empty)
                {
                    FileData layoutFileData = this.session.FileManager.CreateFile(String.Format(cFileNameTemplate, Guid.NewGuid()));
                    layoutFileData.OwnerCardId = CardLib.CardDefs.RefStates.ID;
                    if (layoutFileData != null)
                    {
                        this.InitializeLayoutFile(layoutFileData,value);
                        this.layoutXml = value;
                        this.LayoutFileId = layoutFileData.Id;
                        // The inline property is blanked, so from now on the XML lives only in the
                        // file.
                        this.SetValue(StatesMachineLayoutProperty, string.Empty);
                    }
                }
                else
                {
                    // Existing file: it is fetched by id, given the RefStates owner only if it has
                    // none, and overwritten. When GetFile returns null, nothing is written and the
                    // cache keeps its previous value.
                    FileData layoutFileData = this.session.FileManager.GetFile(this.LayoutFileId);
                    if (layoutFileData != null)
                    {
                        if (layoutFileData.OwnerCardId == Guid.Empty)
                        {
                            layoutFileData.OwnerCardId = CardLib.CardDefs.RefStates.ID;
                        }

                        this.InitializeLayoutFile(layoutFileData, value);
                        this.layoutXml = value;
                        this.SetValue(StatesMachineLayoutProperty, string.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Id файла с макетом
        /// </summary>
        public Guid LayoutFileId
        {
            get { return (Guid)this.GetValue(StatesMachineLayoutFileIdProperty); }
            set { this.SetValue(StatesMachineLayoutFileIdProperty, value); }
        }

        /// <summary>
        /// Установка сессии
        /// </summary>
        /// <param name="session">Сессия</param>
        public void SetSession(UserSession session)
        {
            this.session = session;
        }

        /// <summary>
        /// Запись XML макета в файл
        /// </summary>
        /// <param name="layoutFileData">Данные о файле с макетом</param>
        /// <param name="layoutXml">XML макета</param>
        private void InitializeLayoutFile(FileData layoutFileData, string layoutXml)
        {
            using (System.IO.Stream stream = layoutFileData.OpenWriteStream())
            {
                // Null or empty XML writes zero bytes. Any other text is encoded with
                // Encoding.Unicode, which is UTF-16 little-endian and, through GetBytes, has no
                // byte order mark.
                byte[] layoutData=string.IsNullOrEmpty(layoutXml) ? new byte[0] : System.Text.Encoding.Unicode.GetBytes(layoutXml);
                stream.Write(layoutData, 0, layoutData.Length);
                stream.Flush();
            }
        }

        /// <summary>
        /// Чтение XML макета из файла
        /// </summary>
        /// <param name="layoutFileData">Данные о файле с макетом</param>
        /// <returns>XML макета</returns>
        private string GetLayoutFromFile(FileData layoutFileData)
        {
            // Sizes a buffer from stream.Length, reads into it and decodes it as UTF-16, the same
            // encoding InitializeLayoutFile writes.
            using (System.IO.Stream stream = layoutFileData.OpenReadStream())
            {
                byte[] layoutData = new byte[stream.Length];
                stream.Read(layoutData, 0, (int)stream.Length);
                return System.Text.Encoding.Unicode.GetString(layoutData);
            }
        }
   }
}
