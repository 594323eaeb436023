/*
 * Describes how task completion parameters are filled and shown.
 * TaskCompletionParameterItemSetting stores one parameter: the section and field that receive its
 * value, a field alias, how strongly it is demanded and whether it appears in the completion
 * dialog. TaskCompletionParametersSetting owns a contextual collection of such items built over
 * the ParameterItemSetting subgroup, plus display options naming the display section, field, field
 * type and item type. The outer object passes its own ObjectContext to every item it creates.
 */
using System;
using CalleFen.Platform.Data.Metadata.CardModel;
using CalleFen.Platform.ObjectModel;
using CalleFen.BackOffice.ObjectModel.Services;
using CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting
{
    /// <summary>
    /// Настройки параметров выполнения задания.
    /// </summary> 
    public sealed class TaskCompletionParameterItemSetting : ContextualPropertyObject
    {
        /// <summary>
        /// Internal constructor reached through the reflection in
        /// ContextualPropertyObjectCollection; the properties of this class carry only
        /// ExtensionSetting attributes, without the Browsable and Res attributes the outer class
        /// uses.
        /// </summary>
        internal TaskCompletionParameterItemSetting(KindsCardExtendedSettingGroup group, ObjectContext context)
            : base(group, context)
        {
        }

        /// <summary>
        /// Секция заполнения параметра выполнения.
        /// </summary>
        [ExtensionSetting("Section")]
        public Guid SectionId { get; set; }

        /// <summary>
        /// Поле заполнения параметра выполнения.
        /// </summary>
        [ExtensionSetting("Field")]
        public Guid FieldId { get; set; }

        /// <summary>
        /// Псевдоним поля заполнения параметра выполнения.
        /// </summary>
        [ExtensionSetting("FieldAlias")]
        public string FieldAlias { get; set; }

        /// <summary>
        /// Требование заполнения параметра.
        /// </summary>
        [ExtensionSetting("Demand")]
        public CompletionParameterDemand DemandType { get; set; }

        /// <summary>
        /// Необходимость отображения параметра в диалоге выполнения.
        /// </summary>
        [ExtensionSetting("ShowInCompletionDialog")]
        public bool ShowInCompletionDialog { get; set; }
    }


    /// <summary>
    /// Настройки параметров выполнения задания.
    /// </summary> 
    [ExtensionSettingGroup("CompletionParameters")]
    public sealed class TaskCompletionParametersSetting : ContextualPropertyObject
    {
        /// <summary>
        /// Created once in the constructor and returned by Parameters; not reassigned afterwards.
        /// </summary>
        private ContextualPropertyObjectCollection<TaskCompletionParameterItemSetting> parameters; 

        /// <summary>
        /// The base constructor checks the context for null, so a null context throws before the
        /// parameter collection is built.
        /// </summary>
        internal TaskCompletionParametersSetting(KindsCardExtendedSettingGroup group, ObjectContext context)
            : base(group, context)
        {
            // The subgroup name ParameterItemSetting matches the Parameters property's
            // ExtensionSettingGroup attribute, and this.Context is the same reference as the
            // context argument.
            parameters = new ContextualPropertyObjectCollection<TaskCompletionParameterItemSetting>(group.Groups.GetGroup("ParameterItemSetting").Groups, this.Context); 
        }

        /// <summary>
        /// Параметры выполнения.
        /// </summary>
        [ExtensionSettingGroup("ParameterItemSetting")]
        [System.ComponentModel.Browsable(true)]
        [ResCategory("CompletionParameters")]
        [ResDisplayName("ParameterItemSetting")]
        [ResDescription("ParameterItemSetting")]
        public ContextualPropertyObjectCollection<TaskCompletionParameterItemSetting> Parameters { get { return this.parameters; } }

        /// <summary>
        /// Способ отображения параметров выполнения.
        /// </summary> 
        [ExtensionSetting("DisplayType")]
        [ResCategory("CompletionParameters")]
        [ResDisplayName("DisplayType")]
        [ResDescription("DisplayType")]
        [System.ComponentModel.Browsable(true)]
        public CompletionParameterDisplayType DisplayType { get; set; }

        /// <summary>
        /// Секция отображения параметра выполнения.
        /// </summary>
        [ExtensionSetting("DisplayFieldSection")]
        [ResCategory("CompletionParameters")]
        [ResDisplayName("DisplayFieldSection")]
        [ResDescription("DisplayFieldSection")]
        [System.ComponentModel.Browsable(true)]
        public Guid DisplayFieldSectionId { get; set; }

        /// <summary>
        /// Поле отображения параметра выполнения.
        /// </summary> 
        [ExtensionSetting("DisplayField")]
        [ResCategory("CompletionParameters")]
        [ResDisplayName("DisplayField")]
        [ResDescription("DisplayField")]
        [System.ComponentModel.Browsable(true)]
        public Guid DisplayFieldId { get; set; }

        /// <summary>
        /// Тип поля отображения параметра выполнения.
        /// </summary>
        [ExtensionSetting("DisplayFieldType")]
        [ResCategory("CompletionParameters")]
        [ResDisplayName("DisplayFieldType")]
        [ResDescription("DisplayFieldType")]
        [System.ComponentModel.Browsable(true)]
        public FieldType DisplayFieldType { get; set; }

        /// <summary>
        /// Вид параметра выполнения.
        /// </summary>
        [ExtensionSetting("ItemType")]
        [ResCategory("CompletionParameters")]
        [ResDisplayName("ItemType")]
        [ResDescription("ItemType")]
        [System.ComponentModel.Browsable(true)]
        public Guid ItemTypeId { get; set; }
    }
}
