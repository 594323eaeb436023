/*
 * Holds the settings for one card extension: a reference to the KindsCardExtension and a tree of
 * named groups under it. Rows are found or created per extension by
 * KindsCardExtendedSettingCollection.GetExtendedSetting.
 */
namespace CalleFen.BackOffice.ObjectModel
{
    using System;
    using CalleFen.Platform.ObjectModel;

    [Serializable()]
    public class KindsCardExtendedSetting : ObjectBase
    {
        public static readonly ObjectProperty ExtensionProperty;
        public static readonly ObjectProperty GroupsProperty;
        static KindsCardExtendedSetting()
        {
            ExtensionProperty = ObjectProperty.Register("Extension", typeof(KindsCardExtension), typeof(KindsCardExtendedSetting));
            GroupsProperty = ObjectProperty.Register("Groups", typeof(KindsCardExtendedSettingGroupCollection), typeof(KindsCardExtendedSetting));
        }
        internal KindsCardExtendedSetting()
			: base()
		{
		}

        internal KindsCardExtendedSetting(ObjectInitializationData data)
			: base(data)
		{
		}

        public CalleFen.BackOffice.ObjectModel.KindsCardExtension Extension
        {
            get { return (CalleFen.BackOffice.ObjectModel.KindsCardExtension)GetValue(ExtensionProperty); }
            set { SetValue(ExtensionProperty, value); }
        }

        /// <summary>
        /// Has no setter; the collection from the property store is filled in place, for example
        /// with GetGroup, which creates a missing group.
        /// </summary>
        public CalleFen.BackOffice.ObjectModel.KindsCardExtendedSettingGroupCollection Groups
        {
            get { return (CalleFen.BackOffice.ObjectModel.KindsCardExtendedSettingGroupCollection)GetValue(GroupsProperty); }
        }
    }
}
