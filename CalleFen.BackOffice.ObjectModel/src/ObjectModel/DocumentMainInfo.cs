using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectManager.SystemCards;
using CalleFen.Platform.ObjectModel;
using System;
using System.Diagnostics;
using System.Linq;

namespace CalleFen.BackOffice.ObjectModel
{
    /// <summary>
    /// Хранит основные свойства документа.
    /// </summary>
    public class DocumentMainInfo : BaseCardSectionRow
    {
        #region Consts

        /// <summary>
        /// A stored size of 1 to 1024 bytes still reports as this one kilobyte, so a non-empty file
        /// never shows as 0.
        /// </summary>
        private const int MinimumFileSizeInKb = 1;

        /// <summary>
        /// Divisor from bytes to kilobytes. Integer division truncates, so 2047 bytes gives 1 and
        /// 2048 gives 2.
        /// </summary>
        private const int FileSizeOneKb = 1024;

        #endregion

        #region Properties
        /// <summary>
        /// Идентификатор имени документа.
        /// </summary>
        public static readonly ObjectProperty NameProperty = ObjectProperty.Register("Name", typeof(string), typeof(DocumentMainInfo));
        /// <summary>
        /// Идентификатор свойства руководителя, который указан в карточке документа, как автор документа.
        /// </summary>
        public static readonly ObjectProperty AuthorProperty = ObjectProperty.Register("Author", typeof(StaffEmployee), typeof(DocumentMainInfo));
        /// <summary>
        /// Идентификатор свойства версионности.
        /// </summary>
        public static readonly ObjectProperty VersioningTypeProperty = ObjectProperty.Register("VersioningType", typeof(int), typeof(DocumentMainInfo), ObjectPropertyOptions.None, 3);
        /// <summary>
        /// Идентификатор свойства категорий документа.
        /// </summary>
        public static readonly ObjectProperty CategoryListProperty = ObjectProperty.Register("CategoryList", typeof(CategoryList), typeof(DocumentMainInfo));
        /// <summary>
        /// Идентификатор свойства связей документа.
        /// </summary>
        public static readonly ObjectProperty ReferenceListProperty = ObjectProperty.Register("ReferenceList", typeof(ReferenceList), typeof(DocumentMainInfo));
        /// <summary>
        /// Идентификатор свойства поручений в маршруте документа.
        /// </summary>
        public static readonly ObjectProperty TaskListProperty = ObjectProperty.Register("Tasks", typeof(TaskList), typeof(DocumentMainInfo));
        /// <summary>
        /// Идентификатор свойства результатов подписания.
        /// </summary>
        public static readonly ObjectProperty SignatureListProperty = ObjectProperty.Register("SignatureList", typeof(SignatureList), typeof(DocumentMainInfo));
        /// <summary>
        /// Идентификатор свойства обсуждений в карточке документа.
        /// </summary>
        public static readonly ObjectProperty SurveysProperty = ObjectProperty.Register("Surveys", typeof(SurveyList), typeof(DocumentMainInfo));
        /// <summary>
        /// Идентификатор свойства регистратора файла. 
        /// </summary>
        public static readonly ObjectProperty RegistrarProperty = ObjectProperty.Register("Registrar", typeof(StaffEmployee), typeof(DocumentMainInfo));
        /// <summary>
        /// Идентификатор свойства даты сдачи в архив.
        /// </summary>
        public static readonly ObjectProperty DeliveryDateProperty = ObjectProperty.Register("DeliveryDate", typeof(DateTime), typeof(DocumentMainInfo), ObjectPropertyOptions.None, null);
        /// <summary>
        /// Идентификатор свойства подсказки - кто сдал документ в архив.
        /// </summary>
        public static readonly ObjectProperty ClerkIdProperty = ObjectProperty.Register("ClerkId", typeof(Guid), typeof(DocumentMainInfo));
        /// <summary>
        /// Идентификатор свойства рабочей группы сотрудника.
        /// </summary>
        public static readonly ObjectProperty WorkGroupProperty = ObjectProperty.Register("WorkGroup", typeof(StaffGroup), typeof(DocumentMainInfo));
        /// <summary>
        /// Идентификатор свойства типа отправки документа.
        /// </summary>
        public static readonly ObjectProperty WasSentProperty = ObjectProperty.Register("WasSent", typeof(bool), typeof(DocumentMainInfo));
        /// <summary>
        /// Идентификатор свойства номенклатурного дела. 
        /// </summary>
        public static readonly ObjectProperty ItemIdProperty = ObjectProperty.Register("ItemID", typeof(BaseUniversalItem), typeof(DocumentMainInfo));

        #endregion

        #region Constructors

        internal DocumentMainInfo()
        {
        }

        internal DocumentMainInfo(ObjectInitializationData data)
            : base(data)
        {
        }

        #endregion
        #region Fields

        /// <summary>
        /// Looked up again on each access, and null when the parent document has no main file. The
        /// getters below read it several times, which means one search of the file list per read.
        /// </summary>
        private VersionedFileCard VersionedFileCard
        {
            get
            {
                var file = GetFirstMainFile();
                return file != null ? file.VersionedFileCard : null;
            }
        }

        /// <summary>
        /// Only the first file of type Main is used, even when there are several. A row with no
        /// parent Document makes this call fail before the search.
        /// </summary>
        private DocumentFile GetFirstMainFile()
        {
            return this.GetParent<Document>().Files.FirstOrDefault(d => d.FileType == DocumentFileType.Main);
        }
        #endregion

        /// <summary>
        /// Возвращает или устанавливает идентификатор основного файла.
        /// </summary>
        [Obsolete("Use Document service to add file.")]
        public Guid FileId
        {
            get 
            {
                var file = GetFirstMainFile();
                return file != null ? (Guid)file.GetValue(DocumentFile.FileIdProperty) : Guid.Empty;
            }
            // Files are added only through the Document service, so any assignment throws.
            set
            {
                throw new NotSupportedException("Use Document service to add file.");
            }
        }

        /// <summary>
        /// Возвращает размер файла, если файл отсутствует, возвращает 0.
        /// </summary>
        [Obsolete("Use DocumentFile to get file size.")]
        public int FileSize
        {
            get
            {
                // Null means there is no main file or it has no versioned card. Zero is then the
                // documented size.
                if (VersionedFileCard == null)
                {
                    return 0;
                }

                int fileSize = 0;

                try
                {
                    // An empty or zero-length current version leaves the size at 0. Positive sizes
                    // are rounded down to whole kilobytes, with 1 as the floor.
                    if (VersionedFileCard.CurrentVersion.LongSize > 0)
                    {
                        // The cast to int truncates the long quotient. For example, 5,000,000
                        // bytes gives 4882.
                        fileSize = (int)(VersionedFileCard.CurrentVersion.LongSize > FileSizeOneKb ?
                            VersionedFileCard.CurrentVersion.LongSize / FileSizeOneKb : MinimumFileSizeInKb);
                    }
                }
                catch (Exception e)
                {
                    // Any failure reading the current version is traced and not rethrown, so
                    // callers get 0.
                    Trace.WriteLine(e.ToString());
                }

                return fileSize;
            }
        }

        /// <summary>
        /// Возвращает или задает основное имя файла.
        /// </summary>
        [Obsolete("Use DocumentFile to get file name.")]
        public string MainFileName
        {
            get 
            {
                var file = GetFirstMainFile();
                return file != null ? file.FileName : string.Empty;
            }
            // Assignment always throws, even though the summary says the name can be set.
            set
            {
                throw new NotSupportedException("Use Document service to add file.");
            }
        }

        /// <summary>
        /// Возвращает имя файла.
        /// </summary>
        [Obsolete("Use DocumentFile to get file name.")]
        public string FileName
        {
            get
            {
                if ( this.VersionedFileCard == null )
                {
                    return string.Empty;
                }

                // This seeds the fallback with the main file record's name. It is returned if
                // reading the current version's name throws.
                string fileName = this.MainFileName;

                try
                {
                    fileName = this.VersionedFileCard.CurrentVersion.Name;
                }
                catch ( Exception e )
                {
                    Trace.WriteLine(e.ToString());
                }

                return fileName;
            }
        }
                
        /// <summary>
        /// Возвращает дату изменения файла.
        /// </summary>
        [Obsolete("Use DocumentFile to get file change date.")]
        public DateTime FileChangeDate
        {
            get
            {
                // MinValue is the marker for "no main file", and also for "the read failed"
                // further down.
                if ( this.VersionedFileCard == null )
                {
                    return DateTime.MinValue;
                }

                var fileDate = DateTime.MinValue;

                try
                {
                    fileDate = this.VersionedFileCard.CurrentVersion.ChangeDate;
                }
                catch ( Exception ex )
                {
                    Trace.WriteLine(ex.ToString());
                }

                return fileDate;
            }
        }

        /// <summary>
        /// Возвращает дату открытия файла на редактирование.
        /// </summary>
        [Obsolete("Use DocumentFile to get file check out date.")]
        public DateTime FileCheckoutDate
        {
            get 
            {
                // Unlike the other getters, this one does not catch failures from the versioned
                // card.
                return this.VersionedFileCard != null ? this.VersionedFileCard.CheckoutDate : DateTime.MinValue;
            }
        }

        /// <summary>
        /// Возвращает идентификатор пользователя, который открыл файл на редактирование.
        /// </summary>
        [Obsolete("Use DocumentFile to get file check out user.")]
        public Guid FileCheckoutUser
        {
            get 
            {
                return this.VersionedFileCard != null ? this.VersionedFileCard.CheckoutUser : Guid.Empty;
            }
        }

        /// <summary>
        /// Возвращает идентификатор последней версии документа.
        /// </summary>
        [Obsolete("Use DocumentFile to get file version id.")]
        public Guid FileVersionId
        {
            get
            {
                // No try/catch here either, so a failure reading CurrentVersion reaches the
                // caller.
                return VersionedFileCard != null ? VersionedFileCard.CurrentVersion.VersionId : Guid.Empty;
            }
        }

        /// <summary>
        /// Возвращает или задает имя документа.
        /// </summary>
        public string Name
        {
            get { return (string)GetValue (NameProperty); }
            set	{ SetValue (NameProperty, value); }
        }

        /// <summary>
        /// Возвращает или задает автора документа.
        /// </summary>
        public StaffEmployee Author
        {
            get { return (StaffEmployee)GetValue (AuthorProperty); }
            set	{ SetValue (AuthorProperty, value); }
        }

        /// <summary>
        /// Возвращает или задает подсказку кто сдал документ в архив.
        /// </summary>
        public Guid ClerkId
        {
            get { return (Guid)GetValue (ClerkIdProperty); }
            set	{ SetValue (ClerkIdProperty, value); }
        }

        /// <summary>
        /// Возвращает или задает регистратора документа.
        /// </summary>
        public StaffEmployee Registrar
        {
            get { return (StaffEmployee)GetValue (RegistrarProperty); }
            set	{ SetValue (RegistrarProperty, value); }
        }

        /// <summary>
        /// Возвращает или задает версионность файла.
        /// </summary>
        public DocumentVersioningType VersioningType
        {
            get { return (DocumentVersioningType)GetValue (VersioningTypeProperty); }
            // Stored as its int value to match the int type the property was registered with.
            set	{ SetValue (VersioningTypeProperty, (int)value); }
        }

        /// <summary>
        /// Возвращает или задает дату сдачи в архив.
        /// </summary>
        public DateTime DeliveryDate
        {
            get { return (DateTime)GetValue (DeliveryDateProperty); }
            set	{ SetValue (DeliveryDateProperty, value); }
        }

        /// <summary>
        /// Возвращает или задает список категорий документа.
        /// </summary>
        public CategoryList CategoryList
        {
            get { return (CategoryList)GetValue (CategoryListProperty); }
            set	{ SetValue (CategoryListProperty, value); }
        }

        /// <summary>
        /// Возвращает или задает список связей документа.
        /// </summary>
        public ReferenceList ReferenceList
        {
            get { return (ReferenceList)GetValue (ReferenceListProperty); }
            set	{ SetValue (ReferenceListProperty, value); }
        }

        /// <summary>
        /// Возвращает или задает список поручений в маршруте документа.
        /// </summary>
        public TaskList Tasks
        {
            get { return (TaskList)GetValue (TaskListProperty); }
            set	{ SetValue (TaskListProperty, value); }
        }

        /// <summary>
        /// Возвращает или задает список результатов подписания.
        /// </summary>
        public SignatureList SignatureList
        {
            get { return (SignatureList)GetValue (SignatureListProperty); }
            set	{ SetValue (SignatureListProperty, value); }
        }

        /// <summary>
        /// Возвращает или задает список обсуждений в карточке документа.
        /// </summary>
        public SurveyList Surveys
        {
            get { return (SurveyList)GetValue (SurveysProperty); }
            set	{ SetValue (SurveysProperty, value); }
        }

        /// <summary>
        /// Возвращает или задает признак отправки документа
        /// (соблюден формат установленный пользователем).
        /// </summary>
        public bool WasSent
        {
			// The property was registered as bool, so the cast assumes a stored value and not
			// null.
			get { return (bool)GetValue(WasSentProperty); }
            set { SetValue(WasSentProperty, value); }
        }

        /// <summary>
        /// Возвращает или задает идентификатор номенклатурного дела.
        /// </summary>
        public BaseUniversalItem Item
        {
			// The property's registered name ends in "ID", but the value it holds is the item
			// object itself, not an identifier.
			get { return (BaseUniversalItem)GetValue(ItemIdProperty); }
            set { SetValue(ItemIdProperty, value); }
        }

        /// <summary> 
        /// Возвращает или задает рабочую группу сотрудника.
        /// </summary>
        public StaffGroup WorkGroup
        {
            get { return (StaffGroup)GetValue (WorkGroupProperty); }
            set	{ SetValue (WorkGroupProperty, value); }
        }
    }
}
