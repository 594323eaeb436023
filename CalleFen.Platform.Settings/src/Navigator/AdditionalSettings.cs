/*
 * Settings group that exposes one editable text value. Attributes give its setting key and its
 * resource-backed category, name and description.
 */
using CalleFen.Platform.Cards.ObjectModel.SettingsCard;
using System.ComponentModel;

namespace CalleFen.Platform.Settings.Navigator
{
    public sealed class AdditionalSettings : PropertyObject
    {
        private string thinClientServerAddress;

        public AdditionalSettings(SettingGroup settingGroup) : base(settingGroup) { }

        /// <summary>
        /// All three Res attributes use the same key, which resolves to Category_Common,
        /// Name_ThinClientServerAddress and Description_ThinClientServerAddress.
        /// </summary>
        [ExtensionSetting("ThinClientServerAddress")]
        [Browsable(true)]
        [ResCategory("Common")]
        [ResDisplayName("ThinClientServerAddress")]
        [ResDescription("ThinClientServerAddress")]
        public string ThinClientServerAddress
        {
            get
            {
                return this.thinClientServerAddress;
            }
            set
            {
                this.thinClientServerAddress = value;
            }
        }
    }
}
