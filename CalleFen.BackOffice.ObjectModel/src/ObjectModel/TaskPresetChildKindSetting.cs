/*
 * Section row that pairs a KindsCardKind with a Creatable flag and a collection of rows of its own
 * type. Because of that collection, settings can nest into a tree of any depth, each level held
 * through the same registered descriptors.
 */
namespace CalleFen.BackOffice.ObjectModel
{
    using CalleFen.Platform.ObjectModel;

    public class TaskPresetChildKindSetting : BaseCardSectionRow
    {
        public static readonly ObjectProperty CreatableProperty = ObjectProperty.Register("Creatable", typeof(bool), typeof(TaskPresetChildKindSetting));
        public static readonly ObjectProperty KindProperty = ObjectProperty.Register("Kind", typeof(KindsCardKind), typeof(TaskPresetChildKindSetting));
        /// <summary>
        /// The collection element type is this class itself, which is what lets each setting carry
        /// child settings.
        /// </summary>
        public static readonly ObjectProperty KindSettingsProperty = ObjectProperty.Register("KindSettings", typeof(ObjectCollection<TaskPresetChildKindSetting>), typeof(TaskPresetChildKindSetting));


        internal TaskPresetChildKindSetting()
        {
        }

        internal TaskPresetChildKindSetting(ObjectInitializationData data)
            : base(data)
        {
        }

        public bool Creatable
        {
            // This unboxes directly, so the stored value must be a boxed bool.
            get { return (bool)this.GetValue(CreatableProperty); }
            set { this.SetValue(CreatableProperty, value); }
        }

        public KindsCardKind Kind
        {
            get { return (KindsCardKind)this.GetValue(KindProperty); }
            set { this.SetValue(KindProperty, value); }
        }

        /// <summary>
        /// This is get-only, so the nested settings are edited through the returned collection
        /// instance rather than replaced.
        /// </summary>
        public ObjectCollection<TaskPresetChildKindSetting> KindSettings
        {
            get { return (ObjectCollection<TaskPresetChildKindSetting>)this.GetValue(KindSettingsProperty); }
        }
    }

}
