/*
 * Maps rows of the task card's CompletionOptions section to TaskCompletionOption objects. Its
 * static map binds four value columns and one reference column, Operation. It also nests the
 * AdditionalFields section as a collection, so each option comes with rows that
 * TaskCompletionOptionAdditionalFieldMapper maps.
 */
using CalleFen.BackOffice.ObjectModel;
using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
    #region TaskCompletionOptionMapper class

    /// <summary>
    /// Маппер объекта TaskCompletionOption
    /// </summary>
   public sealed class TaskCompletionOptionMapper : BaseCardSectionRowMapper<TaskCompletionOption>
    {
        #region Поля

        #region Карта объекта

        private static ObjectMap map;

        #endregion

        #endregion

        #region Конструкторы

        static TaskCompletionOptionMapper()
        {
            InitializeObjectMap();
        }

        public TaskCompletionOptionMapper(ObjectContext context)
            : base(context)
        { }

        #endregion

        #region Методы

        /// <summary>
        /// CreateObject is listed before GetObjectMap here, but the base class reaches both through
        /// overrides, so their order in the file has no effect.
        /// </summary>
        protected override TaskCompletionOption CreateObject(ObjectInitializationData data)
        {
            return new TaskCompletionOption(data);
        }

        protected override ObjectMap GetObjectMap()
        {
            return map;
        }

        #region Инициализация

        private static void InitializeObjectMap()
        {
            map = new ObjectMap();

            map.ObjectTypeId = CardTask.CompletionOptions.ID;

            map.Field(TaskCompletionOption.IconFileIdProperty, "IconFileId");
            map.Field(TaskCompletionOption.NameProperty, "Name");
            map.Field(TaskCompletionOption.ValueProperty, "Value");
            map.Field(TaskCompletionOption.OptionColorProperty, "OptionColor");

            // Operation is mapped as a link to another object rather than as a value column.
            map.Reference(TaskCompletionOption.OperationProperty, "Operation");

            map.Collection(TaskCompletionOption.AdditionalFieldsProperty, CardTask.AdditionalFields.ID);
        }

        #endregion

        #endregion
    }

    #endregion
}
