/*
 * Section row that pairs a ChildTaskKindType value with a collection of TaskPresetChildKindSetting
 * rows. Both are held through registered ObjectProperty descriptors on the base row.
 */
namespace CalleFen.BackOffice.ObjectModel
{
    using CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting;
    using CalleFen.Platform.ObjectModel;


    public class TaskPresetChildKind : BaseCardSectionRow
    {
        /// <summary>
        /// ChildTaskKindType comes from the KindSetting entities namespace imported above, and its
        /// getter unboxes it directly.
        /// </summary>
        public static readonly ObjectProperty ChildTaskKindTypeProperty = ObjectProperty.Register("ChildTaskKindType", typeof(ChildTaskKindType), typeof(TaskPresetChildKind));
        public static readonly ObjectProperty ChildKindSettingsProperty = ObjectProperty.Register("ChildKindSettings", typeof(ObjectCollection<TaskPresetChildKindSetting>), typeof(TaskPresetChildKind));

        internal TaskPresetChildKind()
        {
        }

        internal TaskPresetChildKind(ObjectInitializationData data)
            : base(data)
        {
        }

        public ChildTaskKindType ChildTaskKindType
        {
            get { return (ChildTaskKindType)this.GetValue(ChildTaskKindTypeProperty); }
            set { this.SetValue(ChildTaskKindTypeProperty, value); }
        }

        /// <summary>
        /// This is get-only, so the settings are changed through the returned collection, not by
        /// assigning a new one.
        /// </summary>
        public ObjectCollection<TaskPresetChildKindSetting> ChildKindSettings
        {
            get { return (ObjectCollection<TaskPresetChildKindSetting>)this.GetValue(ChildKindSettingsProperty); }
        }
    }
}
