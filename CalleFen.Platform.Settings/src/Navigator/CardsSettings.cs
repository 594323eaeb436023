/*
 * Three field-backed properties, each tagged with an ExtensionSetting key and with resource keys
 * for category, name and description. The properties only store values and do no checking.
 */
using CalleFen.Platform.Cards.ObjectModel.SettingsCard;
using System.ComponentModel;

namespace CalleFen.Platform.Settings.Navigator
{
    public sealed class CardsSettings : PropertyObject
    {
        private bool openReadOnlyByDefault;
        private bool firstCardCreateTryByClsid;
        private string preCacheCardTypes;

        public CardsSettings(SettingGroup group) : base(group) { }

        /// <summary>
        /// DefaultValue(false) lets property editors such as PropertyGrid show the value as changed
        /// when it is true and reset it to false.
        /// </summary>
        [ExtensionSetting("OpenReadOnlyByDefault")]
        [Browsable(true)]
        [ResCategory("Common")]
        [ResDisplayName("OpenReadOnlyByDefault")]
        [ResDescription("OpenReadOnlyByDefault")]
        [DefaultValue(false)]
        public bool OpenReadOnlyByDefault
        {
            get { return this.openReadOnlyByDefault; }
            set { this.openReadOnlyByDefault = value; }
        }

        [ExtensionSetting("FirstCardCreateTryByClsid")]
        [Browsable(true)]
        [ResCategory("Common")]
        [ResDisplayName("FirstCardCreateTryByClsid")]
        [ResDescription("FirstCardCreateTryByClsid")]
        [DefaultValue(false)]
        public bool FirstCardCreateTryByClsid
        {
            get { return this.firstCardCreateTryByClsid; }
            set { this.firstCardCreateTryByClsid = value; }
        }

        /// <summary>
        /// Held as free text; the setter stores any string unchanged, including null or empty.
        /// </summary>
        [ExtensionSetting("PreCacheCardTypes")]
        [Browsable(true)]
        [ResCategory("Common")]
        [ResDisplayName("PreCacheCardTypes")]
        [ResDescription("PreCacheCardTypes")]
        [DefaultValue(false)]
        public string PreCacheCardTypes
        {
            get { return this.preCacheCardTypes; }
            set { this.preCacheCardTypes = value; }
        }
    }
}
