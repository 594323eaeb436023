/*
 * Defines two card section rows used for task completion. The first is a completion option with
 * its name, value, icon, state operation and colour, and the second is an additional field that
 * such an option lists. Each property is a static ObjectProperty read and written through the base
 * GetValue and SetValue. AdditionalFields has no setter, so its rows are changed by editing the
 * collection it returns. TaskCompletionAdditionalOption converts the field rows to and from its
 * bool-based form.
 */
using System;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
    /// <summary>
    /// Строка таблицы "TaskCompOption".
    /// </summary>
    public sealed class TaskCompletionOption : BaseCardSectionRow
    {
        /// <summary>
        /// Дополнительные поля.
        /// </summary>
        public static readonly ObjectProperty AdditionalFieldsProperty = ObjectProperty.Register("AdditionalFields", typeof(ObjectCollection<TaskCompletionOptionAdditionalField>), typeof(TaskCompletionOption));
        /// <summary>
        /// Идентификатор файла значка.
        /// </summary>
        public static readonly ObjectProperty IconFileIdProperty = ObjectProperty.Register("IconFileId", typeof(Guid), typeof(TaskCompletionOption));
        /// <summary>
        /// Название.
        /// </summary>
        public static readonly ObjectProperty NameProperty = ObjectProperty.Register("Name", typeof(string), typeof(TaskCompletionOption));
        /// <summary>
        /// Значение.
        /// </summary>
        public static readonly ObjectProperty ValueProperty = ObjectProperty.Register("Value", typeof(int), typeof(TaskCompletionOption));
        /// <summary>
        /// Операция.
        /// </summary>
        public static readonly ObjectProperty OperationProperty = ObjectProperty.Register("Operation", typeof(StatesOperation), typeof(TaskCompletionOption));
        /// <summary>
        /// Цвет варианта.
        /// </summary>
        public static readonly ObjectProperty OptionColorProperty = ObjectProperty.Register("OptionColor", typeof(int?), typeof(TaskCompletionOption));

        /// <summary>
        /// Parameterless constructor for rows created in code; it is internal, so code outside this
        /// assembly cannot create an option row this way.
        /// </summary>
        internal TaskCompletionOption() { }

        /// <summary>
        /// Loads the option row from platform initialization data through the BaseCardSectionRow
        /// constructor.
        /// </summary>
        internal TaskCompletionOption(ObjectInitializationData data)
            : base(data) { }

        /// <summary>
        /// Дополнительные поля.
        /// </summary>
        public ObjectCollection<TaskCompletionOptionAdditionalField> AdditionalFields { get { return (ObjectCollection<TaskCompletionOptionAdditionalField>)GetValue(AdditionalFieldsProperty); } }
        /// <summary>
        /// Идентификатор файла значка.
        /// </summary>
        public Guid IconFileId { get { return (Guid)GetValue(IconFileIdProperty); } set { SetValue(IconFileIdProperty, value); } }
        /// <summary>
        /// Название.
        /// </summary>
        public string Name { get { return (string)GetValue(NameProperty); } set { SetValue(NameProperty, value); } }
        /// <summary>
        /// Значение.
        /// </summary>
        public int Value { get { return (int)GetValue(ValueProperty); } set { SetValue(ValueProperty, value); } }
        /// <summary>
        /// Операция.
        /// </summary>
        public StatesOperation Operation { get { return (StatesOperation)GetValue(OperationProperty); } set { SetValue(OperationProperty, value); } }
        /// <summary>
        /// Цвет варианта.
        /// </summary>
        public int? OptionColor {
            get
            {
                // The colour is nullable: an empty stored value gives null, while a stored number
                // goes through Convert.ToInt32 so a boxed long or short still reads as int, for
                // example a stored long 255 returns 255.
                var value = GetValue(OptionColorProperty);

                if (value != null)
                    return Convert.ToInt32(value);

                return null;
            }
            // The setter passes the int? on as is, null included.
            set { SetValue(OptionColorProperty, value); }
        }
    }

    /// <summary>
    /// Строка таблицы "TaskCompOptionFields".
    /// </summary>
    public sealed class TaskCompletionOptionAdditionalField : BaseCardSectionRow
    {
        /// <summary>
        /// Поле.
        /// </summary>
        public static readonly ObjectProperty FieldProperty = ObjectProperty.Register("Field", typeof(string), typeof(TaskCompletionOptionAdditionalField));
        /// <summary>
        /// Признак обязательности.
        /// </summary>
        public static readonly ObjectProperty RequiredProperty = ObjectProperty.Register("Required", typeof(bool), typeof(TaskCompletionOptionAdditionalField));
        /// <summary>
        /// Идентификатор секции.
        /// </summary>
        public static readonly ObjectProperty SectionIdProperty = ObjectProperty.Register("SectionId", typeof(Guid), typeof(TaskCompletionOptionAdditionalField));
        /// <summary>
        /// Режим отображения диалога.
        /// </summary>
        public static readonly ObjectProperty ShowDialogProperty = ObjectProperty.Register("ShowDialog", typeof(TaskCompletionOptionAdditionalFieldShowDialog), typeof(TaskCompletionOptionAdditionalField));

        /// <summary>
        /// TaskCompletionAdditionalOption.ToAdditionalField calls this constructor to build a row
        /// from an option's values.
        /// </summary>
        internal TaskCompletionOptionAdditionalField() { }

        /// <summary>
        /// Loads the field row from platform initialization data. Its ShowDialog then holds one of
        /// the enum values that TaskCompletionAdditionalOption maps to true, false or null.
        /// </summary>
        internal TaskCompletionOptionAdditionalField(ObjectInitializationData data)
            : base(data) { }

        /// <summary>
        /// Поле.
        /// </summary>
        public string Field { get { return (string)GetValue(FieldProperty); } set { SetValue(FieldProperty, value); } }
        /// <summary>
        /// Признак обязательности.
        /// </summary>
        public bool Required { get { return (bool)GetValue(RequiredProperty); } set { SetValue(RequiredProperty, value); } }
        /// <summary>
        /// Идентификатор секции.
        /// </summary>
        public Guid SectionId { get { return (Guid)GetValue(SectionIdProperty); } set { SetValue(SectionIdProperty, value); } }
        /// <summary>
        /// Режим отображения диалога.
        /// </summary>
        public TaskCompletionOptionAdditionalFieldShowDialog ShowDialog { get { return (TaskCompletionOptionAdditionalFieldShowDialog)GetValue(ShowDialogProperty); } set { SetValue(ShowDialogProperty, value); } }
    }
}
