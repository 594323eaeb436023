/*
 * Serializable items for the reference and files controls. A reference item holds its card,
 * author, link type and an optional linked file. A file item holds its identity, current-version
 * size and date, lock and checkout details, and a localized type name.
 */
using System;

namespace CalleFen.BackOffice.ObjectModel.Controls
{
    [Serializable]
    public class ReferenceControlItem
    {
        public Guid Id { get; set; }

        public Guid CardId { get; set; }

        public string ReferenceDescription { get; set; }

        public string ParentCardName { get; set; }

        public DateTime CreationDate { get; set; }

        public string AuthorName { get; set; }

        public string LinkTypeName { get; set; }

        public FileControlItem LinkedFileItem { get; set; }
    }

    [Serializable]
    public class FileControlItem
    {
        public Guid Id { get; set; }

        public Guid FileId { get; set; }

        public Guid FileVersionRowId { get; set; }

        public string FileName { get; set; }

        public DocumentFileType FileType { get; set; }

        public DateTime ChangeDate { get; set; }

        /// <summary>
        /// FileSize is marked obsolete; LongFileSize is the size that the item creator fills.
        /// </summary>
        [Obsolete]
        public int FileSize { get; set; }

        public long LongFileSize { get; set; }

        public bool IsEncrypted { get; set; }

        public CalleFen.Platform.ObjectManager.LockStatus LockStatus { get; set; }

        public string LockOwner { get; set; }

        public bool CheckOutUserAccountOnly { get; set; }

        public string CheckOutUserName { get; set; }

        public DateTime CheckOutDate { get; set; }

        /// <summary>
        /// Main and Additional map to localized resource strings; any other value falls back to the
        /// enum name.
        /// </summary>
        public string FileTypeName
        {
            get
            {
                switch (FileType)
                {
                    case DocumentFileType.Main:
                        return Resources.DocumentService_MainFileType;
                    case DocumentFileType.Additional:
                        return Resources.DocumentService_AdditionalFileType;
                    default:
                        return FileType.ToString();
                }
            }
        }

    }

    /// <summary>
    /// Настройки элемента управления файлы
    /// </summary>
    [Serializable]
    public class FileControlViewSettings
    {
        /// <summary>
        /// Идентификатор карточки
        /// </summary>
        public Guid CardId { get; set; }
    }
}
