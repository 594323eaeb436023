/*
 * Holds one file-size rule: a limit on the total size of a card's files, a limit per file, a
 * department, an optional user group, and a name. The rule also owns a nested collection of
 * FileTypeRestrictionsSettings, built in the constructor from the child setting group
 * "FileTypeRestrictionsSettings". That collection is exposed read-only, while the scalar values
 * are plain get/set pairs for the property grid.
 */
using System;
using System.ComponentModel;
using CalleFen.Platform.Cards.ObjectModel.SettingsCard;
using CalleFen.Platform.Settings.Common.Design;

namespace CalleFen.Platform.Settings.Common
{
    /// <summary>
    /// Ограничения на размеры файлов
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public sealed class FileSizeRestrictionsSettings : PropertyObject
    {
        #region Поля
        #region Приватные поля
        /// <summary>
        /// Built once in the constructor. It is readonly and has no setter, so its items change but
        /// the instance does not.
        /// </summary>
        private readonly PropertyObjectCollection<FileTypeRestrictionsSettings> fileTypeRestrictions;
        /// <summary>
        /// No unit or range is enforced here. Both size limits are 0 until set.
        /// </summary>
        private int allFilesMaxSize;
        private Guid department;
        /// <summary>
        /// ExclusiveGroupId and hasExclusiveGroup are independent fields. Setting one does not
        /// change the other, so code that reads them must check both.
        /// </summary>
        private Guid exclusiveGroupId;
        private bool hasExclusiveGroup;
        /// <summary>
        /// Stays null until set. This class has no ToString override that fills it in.
        /// </summary>
        private string settingName;
        private int singleFileMaxSize;
        #endregion

        #endregion

        #region Конструктор
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="group">Группа параметров</param>
        public FileSizeRestrictionsSettings(SettingGroup group) :
            base(group)
        {
            // The group name matches the ExtensionSettingGroup on FileTypeRestrictions.
            fileTypeRestrictions = new PropertyObjectCollection<FileTypeRestrictionsSettings>(group.SettingGroups.GetGroup("FileTypeRestrictionsSettings").SettingGroups);
        }
        #endregion

        #region Открытые свойства
        /// <summary>
        /// Максимально допустимый размер всех файлов карточки
        /// </summary>
        [ExtensionSetting("FileSizeRestrictionsAllFilesMaxSize")]
        [Browsable(true)]
        [ResCategory("FileSizeRestrictions")]
        [ResDisplayName("FileSizeRestrictionsAllFilesMaxSize")]
        [ResDescription("FileSizeRestrictionsAllFilesMaxSize")]
        public int AllFilesMaxSize
        {
            get { return allFilesMaxSize; }
            set { allFilesMaxSize = value; }
        }
        
        /// <summary>
        /// Подразделение
        /// </summary>
        [ExtensionSetting("FileSizeRestrictionsDepartment")]
        [Browsable(true)]
        [ResCategory("FileSizeRestrictions")]
        [ResDisplayName("FileSizeRestrictionsDepartment")]
        [ResDescription("FileSizeRestrictionsDepartment")]
        [Editor(typeof(DepartmentEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(DepartmentTypeConverter))]
        public Guid Department
        {
            get { return department; }
            set { department = value; }
        }
        
        /// <summary>
        /// Группа пользователей, для которой действует ограничение
        /// </summary>
        [ExtensionSetting("FileSizeRestrictionsExclusiveGroupId")]
        [Browsable(true)]
        [ResCategory("FileSizeRestrictions")]
        [ResDisplayName("FileSizeRestrictionsExclusiveGroupId")]
        [ResDescription("FileSizeRestrictionsExclusiveGroupId")]
        [Editor(typeof(GroupEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(GroupTypeConverter))]
        public Guid ExclusiveGroupId
        {
            get { return exclusiveGroupId; }
            // Any Guid is accepted, including Guid.Empty, whatever HasExclusiveGroup holds.
            set { exclusiveGroupId = value; }
        }
        
        /// <summary>
        /// Ограничения на размеры файлов определенного типа
        /// </summary>
        [ExtensionSettingGroup("FileTypeRestrictionsSettings")]
        [Browsable(true)]
        [ResCategory("Misc")]
        [ResDisplayName("FileTypeRestrictionsSettings")]
        [ResDescription("FileTypeRestrictionsSettings")]
        [TypeConverter(typeof(Design.FileTypeRestrictionsSettingsCollectionConverter))]
        public PropertyObjectCollection<FileTypeRestrictionsSettings> FileTypeRestrictions
        {
            // Returns the same collection instance built in the constructor on every call.
            get { return fileTypeRestrictions; }
        }
        
        /// <summary>
        /// Есть ограничение для пользователей определенной группы
        /// </summary>
        [ExtensionSetting("FileSizeRestrictionsHasExclusiveGroup")]
        [Browsable(true)]
        [ResCategory("FileSizeRestrictions")]
        [ResDisplayName("FileSizeRestrictionsHasExclusiveGroup")]
        [ResDescription("FileSizeRestrictionsHasExclusiveGroup")]
        public bool HasExclusiveGroup
        {
            get { return hasExclusiveGroup; }
            set { hasExclusiveGroup = value; }
        }
        
        /// <summary>
        /// Имя
        /// </summary>
        [ExtensionSetting("FileSizeRestrictionsSettingName")]
        [Browsable(true)]
        [ResCategory("FileSizeRestrictions")]
        [ResDisplayName("FileSizeRestrictionsSettingName")]
        [ResDescription("FileSizeRestrictionsSettingName")]
        public string SettingName
        {
            get { return settingName; }
            set { settingName = value; }
        }
        
        /// <summary>
        /// Максимально допустимый размер одного файла карточки
        /// </summary>
        [ExtensionSetting("FileSizeRestrictionsSingleFileMaxSize")]
        [Browsable(true)]
        [ResCategory("FileSizeRestrictions")]
        [ResDisplayName("FileSizeRestrictionsSingleFileMaxSize")]
        [ResDescription("FileSizeRestrictionsSingleFileMaxSize")]
        public int SingleFileMaxSize
        {
            get { return singleFileMaxSize; }
            // Plain assignment with no check against AllFilesMaxSize, so a single-file limit
            // larger than the total is kept as given.
            set { singleFileMaxSize = value; }
        }
        #endregion
    }
}
