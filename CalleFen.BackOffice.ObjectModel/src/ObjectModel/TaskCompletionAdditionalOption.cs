/*
 * Holds one additional field that must be settled before a task can be completed: its section,
 * field alias, whether it is required, and a three-way dialog flag. It can be built from a kind
 * setting, from a stored TaskCompletionOptionAdditionalField row, or from raw values.
 * ToAdditionalField turns it back into a new row, and the nullable ShowDialog links the row's enum
 * to a bool?.
 */
using System;
using CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting;

namespace CalleFen.BackOffice.ObjectModel
{
    /// <summary>
    /// Параметр завершения, который необходимо указать для завершения задания, если маршрут не может быть продолжен без этого.
    /// </summary>
    public sealed class TaskCompletionAdditionalOption
    {
        #region Конструкторы

        internal TaskCompletionAdditionalOption(TaskCompletionParameterItemSetting taskCompletionParameterItemSetting)
        {
            SectionId = taskCompletionParameterItemSetting.SectionId;
            FieldAlias = taskCompletionParameterItemSetting.FieldAlias;
            // Only CompletionParameterDemand.Required gives true; any other demand type yields
            // false.
            Required = taskCompletionParameterItemSetting.DemandType == CompletionParameterDemand.Required;
            ShowDialog = taskCompletionParameterItemSetting.ShowInCompletionDialog;
        }
        internal TaskCompletionAdditionalOption(TaskCompletionOptionAdditionalField additionalField)
        {
            SectionId = additionalField.SectionId;
            FieldAlias = additionalField.Field;
            Required = additionalField.Required;
            // Always maps to true and Never to false; every other value, IfEmpty included, becomes
            // null.
            switch (additionalField.ShowDialog)
            {
                case TaskCompletionOptionAdditionalFieldShowDialog.Always:
                    ShowDialog = true;
                    break;
                case TaskCompletionOptionAdditionalFieldShowDialog.Never:
                    ShowDialog = false;
                    break;
                default:
                    ShowDialog = null;
                    break;
            }
        }

        internal TaskCompletionAdditionalOption(Guid sectionId, string field, bool required, bool? showDialog)
        {
            SectionId = sectionId;
            FieldAlias = field;
            Required = required;
            ShowDialog = showDialog;
        }

        #endregion


        /// <summary>
        /// Системное имя атрибута.
        /// </summary>
        public string FieldAlias { get; private set; }

        /// <summary>
        /// Требуется.
        /// </summary>
        public bool Required { get; private set; }

        /// <summary>
        /// Ид секции.
        /// </summary>
        public Guid SectionId { get; private set; }

        /// <summary>
        /// Отображать диалог.
        /// </summary>
        /// <remarks>
        /// Если null - в зависимости заполнишь или нет.
        /// </remarks>
        public bool? ShowDialog { get; private set; }

        /// <summary>
        /// Builds a new row from the option's values instead of updating an existing row.
        /// </summary>
        internal TaskCompletionOptionAdditionalField ToAdditionalField()
        {
            TaskCompletionOptionAdditionalField result = new TaskCompletionOptionAdditionalField()
            {
                Required=this.Required,
                SectionId = this.SectionId,
                Field = this.FieldAlias
            };

            // Reverses the constructor mapping: true becomes Always, false becomes Never and null
            // becomes IfEmpty, so an IfEmpty row keeps its value through a round trip.
            if (this.ShowDialog != null) result.ShowDialog = this.ShowDialog.Value ? ObjectModel.TaskCompletionOptionAdditionalFieldShowDialog.Always : ObjectModel.TaskCompletionOptionAdditionalFieldShowDialog.Never;
            else result.ShowDialog = ObjectModel.TaskCompletionOptionAdditionalFieldShowDialog.IfEmpty;

            return result;
        }
    }
}
