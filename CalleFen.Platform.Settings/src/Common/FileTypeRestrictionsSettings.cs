/*
 * Holds one rule for files of a given extension: whether adding them is forbidden, their maximum
 * size, and a name. Instances are items of the FileTypeRestrictions collection of
 * FileSizeRestrictionsSettings. The constructor only passes the group to the base class.
 */
using System.ComponentModel;
using CalleFen.Platform.Cards.ObjectModel.SettingsCard;

namespace CalleFen.Platform.Settings.Common
{
    /// <summary>
    /// Ограничения на размеры файлов определенного типа
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public sealed class FileTypeRestrictionsSettings : PropertyObject
    {
        #region Поля
        #region Приватные поля
        /// <summary>
        /// The setting key for this property is FileTypeRestrictionsForbidAddingFileType, not the
        /// property name. Code that looks the value up by key must use the attribute's string.
        /// </summary>
        private bool forbidAddingFile;
        /// <summary>
        /// Stored exactly as given. There is no case or leading-dot normalisation here, so matching
        /// rules belong to the code that reads it.
        /// </summary>
        private string extName;
        /// <summary>
        /// 0 until set, with no range check.
        /// </summary>
        private int fileSize;
        private string settingName;
        #endregion

        #endregion

        #region Конструктор
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="group">Группа параметров</param>
        public FileTypeRestrictionsSettings(SettingGroup group) :
            base(group)
        {
        }
        #endregion

        #region Открытые свойства
        /// <summary>
        /// Запретить добавление
        /// </summary>
        [ExtensionSetting("FileTypeRestrictionsForbidAddingFileType")]
        [Browsable(true)]
        [ResCategory("FileTypeRestrictions")]
        [ResDisplayName("FileTypeRestrictionsForbidAddingFileType")]
        [ResDescription("FileTypeRestrictionsForbidAddingFileType")]
        public bool ForbidAddingFile
        {
            get { return forbidAddingFile; }
            set { forbidAddingFile = value; }
        }
        
        /// <summary>
        /// Расширение файлов
        /// </summary>
        [ExtensionSetting("FileTypeRestrictionsFileExtension")]
        [Browsable(true)]
        [ResCategory("FileTypeRestrictions")]
        [ResDisplayName("FileTypeRestrictionsFileExtension")]
        [ResDescription("FileTypeRestrictionsFileExtension")]
        public string ExtName
        {
            get { return extName; }
            set { extName = value; }
        }
        
        /// <summary>
        /// Максимальный размер файла
        /// </summary>
        [ExtensionSetting("FileTypeRestrictionsFileSize")]
        [Browsable(true)]
        [ResCategory("FileTypeRestrictions")]
        [ResDisplayName("FileTypeRestrictionsFileSize")]
        [ResDescription("FileTypeRestrictionsFileSize")]
        public int FileSize
        {
            get { return fileSize; }
            set { fileSize = value; }
        }
        
        /// <summary>
        /// Имя
        /// </summary>
        [ExtensionSetting("FileTypeRestrictionsSettingName")]
        [Browsable(true)]
        [ResCategory("FileTypeRestrictions")]
        [ResDisplayName("FileTypeRestrictionsSettingName")]
        [ResDescription("FileTypeRestrictionsSettingName")]
        public string SettingName
        {
            get { return settingName; }
            // Stays null until set. Unlike BarcodePrintSettings, no ToString fills it in.
            set { settingName = value; }
        }
        #endregion
    }
}
