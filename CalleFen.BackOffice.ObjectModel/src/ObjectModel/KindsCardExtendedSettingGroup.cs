/*
 * Represents a named group of extended settings that can nest. Each group has its own child Groups
 * and a Settings collection, and ParentGroup walks back up one level. Groups and Settings have no
 * setters, so content is added to the collections returned from the property store, for example
 * through KindsCardExtendedSettingGroupCollection.GetGroup.
 */
namespace CalleFen.BackOffice.ObjectModel
{
    using System;
    using CalleFen.Platform.ObjectModel;

    [Serializable()]
    public class KindsCardExtendedSettingGroup : ObjectBase
    {
        public static readonly ObjectProperty NameProperty;
        public static readonly ObjectProperty GroupsProperty;
        public static readonly ObjectProperty SettingsProperty;
        static KindsCardExtendedSettingGroup()
        {
            NameProperty = ObjectProperty.Register("Name", typeof(System.String), typeof(KindsCardExtendedSettingGroup));
            GroupsProperty = ObjectProperty.Register("Groups", typeof(KindsCardExtendedSettingGroupCollection), typeof(KindsCardExtendedSettingGroup));
            SettingsProperty = ObjectProperty.Register("Settings", typeof(KindsCardExtendedSettingGroupSettingCollection), typeof(KindsCardExtendedSettingGroup));
        }
        internal KindsCardExtendedSettingGroup()
			: base()
		{
		}

        internal KindsCardExtendedSettingGroup(ObjectInitializationData data)
			: base(data)
		{
		}

        /// <summary>
        /// Used as the lookup key by GetGroup and FindGroup, which compare it exactly and
        /// case-sensitively.
        /// </summary>
        public string Name
        {
            get { return (System.String)GetValue(NameProperty); }
            set { SetValue(NameProperty, value); }
        }

        /// <summary>
        /// Resolved by ObjectHelper.GetParent, the same helper that CategoriesCategory.Parent uses.
        /// </summary>
        public CalleFen.BackOffice.ObjectModel.KindsCardExtendedSettingGroup ParentGroup
        {
            get { return ObjectHelper.GetParent<KindsCardExtendedSettingGroup>(this); }
        }

        public CalleFen.BackOffice.ObjectModel.KindsCardExtendedSettingGroupCollection Groups
        {
            get { return (CalleFen.BackOffice.ObjectModel.KindsCardExtendedSettingGroupCollection)GetValue(GroupsProperty); }
        }

        public CalleFen.BackOffice.ObjectModel.KindsCardExtendedSettingGroupSettingCollection Settings
        {
            get { return (CalleFen.BackOffice.ObjectModel.KindsCardExtendedSettingGroupSettingCollection)GetValue(SettingsProperty); }
        }
    }
}
