/*
 * Holds card-level settings made of one collection of FileSizeRestrictionsSettings, built in the
 * constructor from the child setting group "FileSizeRestrictionsSettings". This is the top of the
 * CardSettings, FileSizeRestrictionsSettings, FileTypeRestrictionsSettings nesting.
 */
using System.ComponentModel;
using CalleFen.Platform.Cards.ObjectModel.SettingsCard;

namespace CalleFen.Platform.Settings.Common
{
    /// <summary>
    /// Класс, атрибутами которого являются параметры карточки
    /// </summary>
    internal class CardSettings : PropertyObject
    {
        #region Поля
        #region Приватные поля
        private readonly PropertyObjectCollection<FileSizeRestrictionsSettings> fileSizeRestrictions;
        #endregion

        #endregion

        #region Конструктор
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="group">Группа параметров</param>
        public CardSettings(SettingGroup group) :
            base(group)
        {
            // The group name matches the ExtensionSettingGroup on FileSizeRestrictions. The
            // readonly field is built once here and returned by the getter.
            fileSizeRestrictions = new PropertyObjectCollection<FileSizeRestrictionsSettings>(group.SettingGroups.GetGroup("FileSizeRestrictionsSettings").SettingGroups);
        }
        #endregion

        #region Открытые свойства
        /// <summary>
        /// Ограничения на размеры файлов
        /// </summary>
        [ExtensionSettingGroup("FileSizeRestrictionsSettings")]
        [Browsable(true)]
        [ResCategory("Misc")]
        [ResDisplayName("FileSizeRestrictionsSettings")]
        [ResDescription("FileSizeRestrictionsSettings")]
        [TypeConverter(typeof(Design.FileSizeRestrictionsSettingsCollectionConverter))]
        public PropertyObjectCollection<FileSizeRestrictionsSettings> FileSizeRestrictions
        {
            get { return fileSizeRestrictions; }
        }
        
        #endregion
    }
}
