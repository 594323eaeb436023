/*
 * Section row that records a field reference as a section path, a field Guid, an alias, a section
 * name and a field name. Each value is registered without a default and is read and written
 * through its ObjectProperty via the base row's GetValue and SetValue.
 */
namespace CalleFen.BackOffice.ObjectModel
{
    using System;
    using CalleFen.Platform.ObjectModel;

    public class TaskPresetChildCopyField : BaseCardSectionRow
    {
        public static readonly ObjectProperty SectionPathProperty = ObjectProperty.Register("SectionPath", typeof(string), typeof(TaskPresetChildCopyField));
        /// <summary>
        /// FieldId is the only non-string value in this row. Its getter unboxes directly, so the
        /// stored value must be a boxed Guid.
        /// </summary>
        public static readonly ObjectProperty FieldIdProperty = ObjectProperty.Register("FieldId", typeof(Guid), typeof(TaskPresetChildCopyField));
        public static readonly ObjectProperty FieldAliasProperty = ObjectProperty.Register("FieldAlias", typeof(string), typeof(TaskPresetChildCopyField));
        public static readonly ObjectProperty SectionNameProperty = ObjectProperty.Register("SectionName", typeof(string), typeof(TaskPresetChildCopyField));
        public static readonly ObjectProperty FieldNameProperty = ObjectProperty.Register("FieldName", typeof(string), typeof(TaskPresetChildCopyField));

        /// <summary>
        /// Creation is limited to this assembly. The data overload passes its initialization data
        /// to BaseCardSectionRow.
        /// </summary>
        internal TaskPresetChildCopyField()
        {
        }

        internal TaskPresetChildCopyField(ObjectInitializationData data)
            : base(data)
        {
        }

        public string SectionPath
        {
            // The string getters cast rather than convert, so a null stored value comes back as
            // null.
            get { return (string)this.GetValue(SectionPathProperty); }
            set { this.SetValue(SectionPathProperty, value); }
        }

        public Guid FieldId
        {
            get { return (Guid)this.GetValue(FieldIdProperty); }
            set { this.SetValue(FieldIdProperty, value); }
        }

        public string FieldAlias
        {
            get { return (string)this.GetValue(FieldAliasProperty); }
            set { this.SetValue(FieldAliasProperty, value); }
        }

        public string SectionName
        {
            get { return (string)this.GetValue(SectionNameProperty); }
            set { this.SetValue(SectionNameProperty, value); }
        }

        public string FieldName
        {
            get { return (string)this.GetValue(FieldNameProperty); }
            set { this.SetValue(FieldNameProperty, value); }
        }
    }
}
