/*
 * Holds the security settings, currently one flag, DiscreteGroupRights, which defaults to false.
 * The constructor only passes the setting group to the base class.
 */
using System.ComponentModel;
using CalleFen.Platform.Cards.ObjectModel.SettingsCard;

namespace CalleFen.Platform.Settings.Common
{
    public class SecuritySettings : PropertyObject
    {
        #region Поля
        #region Приватные поля
        /// <summary>
        /// Starts false, the same value DefaultValue(false) names, so no initializer is needed.
        /// </summary>
        private bool discreteGroupRights;
        #endregion

        #endregion

        #region Конструктор
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="group">Группа параметров</param>
        public SecuritySettings(SettingGroup group) :
            base(group)
        {
        }
        #endregion

        #region Открытые свойства
        /// <summary>
        /// Раздельные права групп
        /// </summary>
        [ExtensionSetting("DiscreteGroupRights")]
        [Browsable(true)]
        [ResCategory("Image")]
        [ResDisplayName("DiscreteGroupRights")]
        [ResDescription("DiscreteGroupRights")]
        [DefaultValue(false)]
        public bool DiscreteGroupRights
        {
            get { return discreteGroupRights; }
            // Plain assignment. The flag has no side effects inside this class.
            set { discreteGroupRights = value; }
        }
        #endregion
    }
}
