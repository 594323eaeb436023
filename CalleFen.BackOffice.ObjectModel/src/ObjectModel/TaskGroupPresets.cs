/*
 * Defines card section rows for task group presets: delegate targets, default task values and
 * flags, and child task kind settings, plus a plain class for deputy access options. Every row
 * property is backed by a static ObjectProperty registered with a name, a value type and an owner
 * type. The accessors go through the base class's GetValue and SetValue and cast on read.
 * Collection properties have only getters, so callers change their contents rather than replace
 * them. TaskGroupPresets holds its delegates as TaskGroupPresetsDelegate rows, and
 * TaskPresetGroupChildKind holds child kind settings that can nest further settings of the same
 * type.
 */
using System;
using CalleFen.Platform.ObjectModel;
using CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting;

namespace CalleFen.BackOffice.ObjectModel
{
    /// <summary>
    /// One delegate target row; employee, unit, group and role are separate properties, and this
    /// class does not require exactly one of them to be set.
    /// </summary>
    public class TaskGroupPresetsDelegate : BaseCardSectionRow
    {
        /// <summary>
        /// The getter casts the stored value to StaffEmployee, so a non-null value of another type
        /// throws InvalidCastException on read.
        /// </summary>
        public static readonly ObjectProperty EmployeeProperty =
            ObjectProperty.Register("Employee", typeof(StaffEmployee), typeof(TaskGroupPresetsDelegate));

        public static readonly ObjectProperty UnitProperty =
            ObjectProperty.Register("Unit", typeof(StaffUnit), typeof(TaskGroupPresetsDelegate));

        public static readonly ObjectProperty GroupProperty =
            ObjectProperty.Register("Group", typeof(StaffGroup), typeof(TaskGroupPresetsDelegate));

        public static readonly ObjectProperty RoleProperty =
            ObjectProperty.Register("Role", typeof(StaffRole), typeof(TaskGroupPresetsDelegate));

        /// <summary>
        /// Registered and read as a Guid through a direct unboxing cast, so a null stored value
        /// throws NullReferenceException on read.
        /// </summary>
        public static readonly ObjectProperty SearchWordProperty =
            ObjectProperty.Register("SearchWord", typeof(Guid), typeof(TaskGroupPresetsDelegate));

        /// <summary>
        /// The parameterless constructor creates the row without initialization data; the other
        /// constructor hands its data to the base row.
        /// </summary>
        internal TaskGroupPresetsDelegate() { }

        internal TaskGroupPresetsDelegate(ObjectInitializationData data)
            : base((data))
        { }

        public StaffEmployee Employee
        {
            get => (StaffEmployee)(GetValue(EmployeeProperty));
            set => SetValue(EmployeeProperty, value);
        }

        public StaffUnit Unit
        {
            get => (StaffUnit)(GetValue(UnitProperty));
            set => SetValue(UnitProperty, value);
        }

        public StaffGroup Group
        {
            get => (StaffGroup)(GetValue(GroupProperty));
            set => SetValue(GroupProperty, value);
        }

        public StaffRole Role
        {
            get => (StaffRole)(GetValue(RoleProperty));
            set => SetValue(RoleProperty, value);
        }

        public Guid SearchWord
        {
            get => (Guid)(GetValue(SearchWordProperty));
            set => SetValue(SearchWordProperty, value);
        }
    }

    /// <summary>
    /// Default values for tasks in a group: optional dates and numbers, comments, behaviour flags,
    /// a routing type and a list of delegates.
    /// </summary>
    public class TaskGroupPresets : BaseCardSectionRow
    {
        /// <summary>
        /// Nullable dates use a plain cast, so an unset value reads back as null.
        /// </summary>
        public static readonly ObjectProperty StartDateProperty =
            ObjectProperty.Register("StartDate", typeof(DateTime?), typeof(TaskGroupPresets));

        public static readonly ObjectProperty EndDateProperty =
            ObjectProperty.Register("EndDate", typeof(DateTime?), typeof(TaskGroupPresets));

        /// <summary>
        /// The three numeric values are registered as double? but read through GetDoubleProperty,
        /// so any stored numeric type is accepted.
        /// </summary>
        public static readonly ObjectProperty DurationProperty =
            ObjectProperty.Register("Duration", typeof(double?), typeof(TaskGroupPresets));

        public static readonly ObjectProperty LaboriousnessProperty =
            ObjectProperty.Register("Laboriousness", typeof(double?), typeof(TaskGroupPresets));

        public static readonly ObjectProperty ReminderProperty =
            ObjectProperty.Register("Reminder", typeof(double?), typeof(TaskGroupPresets));

        public static readonly ObjectProperty ReminderDateProperty =
            ObjectProperty.Register("ReminderDate", typeof(DateTime?), typeof(TaskGroupPresets));

        public static readonly ObjectProperty CommentsProperty =
            ObjectProperty.Register("Comments", typeof(string), typeof(TaskGroupPresets));

        /// <summary>
        /// Bool flags unbox directly and rely on the stored value being a non-null boolean.
        /// </summary>
        public static readonly ObjectProperty UseOwnSettingsProperty =
            ObjectProperty.Register("UseOwnSettings", typeof(bool), typeof(TaskGroupPresets));

        public static readonly ObjectProperty DelegateToDeputyProperty =
            ObjectProperty.Register("DelegateToDeputy", typeof(bool), typeof(TaskGroupPresets));

        public static readonly ObjectProperty AllowDelegateManualProperty =
            ObjectProperty.Register("AllowDelegateManual", typeof(bool), typeof(TaskGroupPresets));

        public static readonly ObjectProperty AllowDelegateToAnyEmployeeProperty =
            ObjectProperty.Register("AllowDelegateToAnyEmployee", typeof(bool), typeof(TaskGroupPresets));

        public static readonly ObjectProperty AllowDelegateToEmployeeFromListProperty =
            ObjectProperty.Register("AllowDelegateToEmployeeFromList", typeof(bool), typeof(TaskGroupPresets));

        public static readonly ObjectProperty RequestCommentAtTaskRejectionProperty =
            ObjectProperty.Register("RequestCommentAtTaskRejection", typeof(bool), typeof(TaskGroupPresets));

        public static readonly ObjectProperty UseBusinessCalendarProperty =
            ObjectProperty.Register("UseBusinessCalendar", typeof(bool), typeof(TaskGroupPresets));

        public static readonly ObjectProperty SeparateTasksProperty =
            ObjectProperty.Register("SeparateTasks", typeof(bool), typeof(TaskGroupPresets));

        public static readonly ObjectProperty ReportRequiredProperty =
            ObjectProperty.Register("ReportRequired", typeof(bool), typeof(TaskGroupPresets));

        public static readonly ObjectProperty ReportFileRequiredProperty =
            ObjectProperty.Register("ReportFileRequired", typeof(bool), typeof(TaskGroupPresets));

        public static readonly ObjectProperty RoutingTypeProperty =
            ObjectProperty.Register("RoutingType", typeof(TaskRoutingType), typeof(TaskGroupPresets));

        /// <summary>
        /// Registered with a collection type; the matching property below has no setter.
        /// </summary>
        public static readonly ObjectProperty DelegatesProperty =
            ObjectProperty.Register("Delegates", typeof(ObjectCollection<TaskGroupPresetsDelegate>),
                typeof(TaskGroupPresets));

        internal TaskGroupPresets() { }

        internal TaskGroupPresets(ObjectInitializationData data)
            : base((data))
        { }

        public DateTime? StartDate
        {
            get => (DateTime?)(GetValue(StartDateProperty));
            set => SetValue(StartDateProperty, value);
        }

        public DateTime? EndDate
        {
            get => (DateTime?)(GetValue(EndDateProperty));
            set => SetValue(EndDateProperty, value);
        }

        public double? Duration
        {
            // Goes through GetDoubleProperty rather than a cast, because unboxing a stored int or
            // decimal straight to double? throws InvalidCastException.
            get => GetDoubleProperty(DurationProperty);
            set => SetValue(DurationProperty, value);
        }

        public double? Laboriousness
        {
            get => GetDoubleProperty(LaboriousnessProperty);
            set => SetValue(LaboriousnessProperty, value);
        }

        public double? Reminder
        {
            get => GetDoubleProperty(ReminderProperty);
            set => SetValue(ReminderProperty, value);
        }

        public DateTime? ReminderDate
        {
            get => (DateTime?)(GetValue(ReminderDateProperty));
            set => SetValue(ReminderDateProperty, value);
        }

        public string Comments
        {
            get => (string)(GetValue(CommentsProperty));
            set => SetValue(CommentsProperty, value);
        }

        public bool UseOwnSettings
        {
            get => (bool)(GetValue(UseOwnSettingsProperty));
            set => SetValue(UseOwnSettingsProperty, value);
        }

        public bool DelegateToDeputy
        {
            get => (bool)(GetValue(DelegateToDeputyProperty));
            set => SetValue(DelegateToDeputyProperty, value);
        }

        public bool AllowDelegateManual
        {
            get => (bool)(GetValue(AllowDelegateManualProperty));
            set => SetValue(AllowDelegateManualProperty, value);
        }

        public bool AllowDelegateToAnyEmployee
        {
            get => (bool)(GetValue(AllowDelegateToAnyEmployeeProperty));
            set => SetValue(AllowDelegateToAnyEmployeeProperty, value);
        }

        public bool AllowDelegateToEmployeeFromList
        {
            get => (bool)(GetValue(AllowDelegateToEmployeeFromListProperty));
            set => SetValue(AllowDelegateToEmployeeFromListProperty, value);
        }

        public bool RequestCommentAtTaskRejection
        {
            get => (bool)(GetValue(RequestCommentAtTaskRejectionProperty));
            set => SetValue(RequestCommentAtTaskRejectionProperty, value);
        }

        public bool UseBusinessCalendar
        {
            get => (bool)(GetValue(UseBusinessCalendarProperty));
            set => SetValue(UseBusinessCalendarProperty, value);
        }

        public bool SeparateTasks
        {
            get => (bool)(GetValue(SeparateTasksProperty));
            set => SetValue(SeparateTasksProperty, value);
        }

        public bool ReportRequired
        {
            get => (bool)(GetValue(ReportRequiredProperty));
            set => SetValue(ReportRequiredProperty, value);
        }

        public bool ReportFileRequired
        {
            get => (bool)(GetValue(ReportFileRequiredProperty));
            set => SetValue(ReportFileRequiredProperty, value);
        }

        public TaskRoutingType RoutingType
        {
            get => (TaskRoutingType)(GetValue(RoutingTypeProperty));
            set => SetValue(RoutingTypeProperty, value);
        }

        /// <summary>
        /// Items are added to or removed from the returned collection, since the property cannot be
        /// reassigned.
        /// </summary>
        public ObjectCollection<TaskGroupPresetsDelegate> Delegates =>
            (ObjectCollection<TaskGroupPresetsDelegate>)(GetValue(DelegatesProperty));

        private double? GetDoubleProperty(ObjectProperty property)
        {
            var value = GetValue(property);

            if (value == null)
                return null;

            return Convert.ToDouble(value);
        }
    }

    /// <summary>
    /// Per-kind setting node holding whether the kind can be created, the kind itself and nested
    /// settings of the same type, which together form a tree.
    /// </summary>
    public class TaskPresetGroupChildKindSetting : BaseCardSectionRow
    {
        public static readonly ObjectProperty CreatableProperty =
            ObjectProperty.Register("Creatable", typeof(bool), typeof(TaskPresetGroupChildKindSetting));

        public static readonly ObjectProperty KindProperty =
            ObjectProperty.Register("Kind", typeof(KindsCardKind), typeof(TaskPresetGroupChildKindSetting));

        /// <summary>
        /// Typed as a collection of its own owner type, so settings can nest to any depth and a
        /// walk over them ends only at empty collections.
        /// </summary>
        public static readonly ObjectProperty
            KindSettingsProperty =
                ObjectProperty.Register("KindSettings", typeof(ObjectCollection<TaskPresetGroupChildKindSetting>), typeof(TaskPresetGroupChildKindSetting));

        internal TaskPresetGroupChildKindSetting()
        { }

        internal TaskPresetGroupChildKindSetting(ObjectInitializationData data)
            : base(data)
        { }

        public bool Creatable
        {
            get => (bool)(GetValue(CreatableProperty));
            set => SetValue(CreatableProperty, value);
        }

        public KindsCardKind Kind
        {
            get => (KindsCardKind)(GetValue(KindProperty));
            set => SetValue(KindProperty, value);
        }

        public ObjectCollection<TaskPresetGroupChildKindSetting> KindSettings =>
            (ObjectCollection<TaskPresetGroupChildKindSetting>)(GetValue(KindSettingsProperty));
    }

    /// <summary>
    /// Groups child kind settings under a ChildTaskKindType value.
    /// </summary>
    public class TaskPresetGroupChildKind : BaseCardSectionRow
    {
        public static readonly ObjectProperty ChildTaskGroupKindTypeProperty =
            ObjectProperty.Register(
                "ChildTaskGroupKindType", typeof(ChildTaskKindType), typeof(TaskPresetGroupChildKind));

        /// <summary>
        /// The registered name "GroupChildKindSettings" differs from the ChildKindSettings property
        /// that reads it.
        /// </summary>
        public static readonly ObjectProperty
            GroupChildKindSettingsProperty =
                ObjectProperty.Register
                    ("GroupChildKindSettings", typeof(ObjectCollection<TaskPresetGroupChildKindSetting>), typeof(TaskPresetGroupChildKind));

        internal TaskPresetGroupChildKind()
        { }

        internal TaskPresetGroupChildKind(ObjectInitializationData data)
            : base(data)
        { }

        public ChildTaskKindType ChildTaskGroupKindType
        {
            get => (ChildTaskKindType)(GetValue(ChildTaskGroupKindTypeProperty));
            set => SetValue(ChildTaskGroupKindTypeProperty, value);
        }

        /// <summary>
        /// Getter only, like the other collection properties in this file.
        /// </summary>
        public ObjectCollection<TaskPresetGroupChildKindSetting> ChildKindSettings =>
            (ObjectCollection<TaskPresetGroupChildKindSetting>)(GetValue(
                GroupChildKindSettingsProperty));
    }

    /// <summary>
    /// Параметры настройки прав делегируемым 
    /// </summary>
    public class DeputyAccessSettings
    {
        /// <summary>
        /// Plain object, not backed by ObjectProperty like the rows above. The constructor leaves
        /// AccessRightsMode at the zero value of DeputyAccessRights and CustomDefaultAccessRights
        /// at false.
        /// </summary>
        public DeputyAccessSettings()
        {
        }

        /// <summary>
        /// Способ выдачи прав
        /// </summary>
        public DeputyAccessRights AccessRightsMode { get; set; }

        /// <summary>
        /// Использовать собственные настройки
        /// </summary>
        public bool CustomDefaultAccessRights { get; set; }
    }
}
