/*
 * Settings group with one boolean flag, stored in a field and described through setting-key and
 * resource-key attributes.
 */
using CalleFen.Platform.Cards.ObjectModel.SettingsCard;
using System.ComponentModel;

namespace CalleFen.Platform.Settings.Navigator
{
    public sealed class FeedbackSettings : PropertyObject
    {
        private bool _doNotShowFeedbackForm;

        public FeedbackSettings(SettingGroup settingGroup)
            : base(settingGroup)
        {

        }

        /// <summary>
        /// The texts resolve to Category_Common, Name_DoNotShowFeedbackForm and
        /// Description_DoNotShowFeedbackForm; DefaultValue(false) marks false as the unchanged
        /// state.
        /// </summary>
        [ExtensionSetting("DoNotShowFeedbackForm")]
        [Browsable(true)]
        [ResCategory("Common")]
        [ResDisplayName("DoNotShowFeedbackForm")]
        [ResDescription("DoNotShowFeedbackForm")]
        [DefaultValue(false)]
        public bool DoNotShowFeedbackForm
        {
            get
            {
                return this._doNotShowFeedbackForm;
            }
            set
            {
                this._doNotShowFeedbackForm = value;
            }
        }
    }
}
