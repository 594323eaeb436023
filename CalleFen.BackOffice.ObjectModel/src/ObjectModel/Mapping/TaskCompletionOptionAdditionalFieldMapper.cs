/*
 * Maps rows of the task card's AdditionalFields section to TaskCompletionOptionAdditionalField
 * objects. The static map, built once and shared by all instances, binds four value columns:
 * Field, SectionId, Required and ShowDialog. TaskCompletionOptionMapper lists the same section as
 * its AdditionalFields collection, so these rows are the additional fields of a completion option.
 */
using CalleFen.BackOffice.ObjectModel;
using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
    #region TaskCompletionOptionAdditionalFieldMapper class

    /// <summary>
    /// Маппер объекта TaskCompletionOptionAdditionalField
    /// </summary>
    internal class TaskCompletionOptionAdditionalFieldMapper : BaseCardSectionRowMapper<TaskCompletionOptionAdditionalField>
    {
        #region Поля

        #region Карта объекта

        private static ObjectMap map;

        #endregion

        #endregion

        #region Конструкторы

        static TaskCompletionOptionAdditionalFieldMapper()
        {
            InitializeObjectMap();
        }

        public TaskCompletionOptionAdditionalFieldMapper(ObjectContext context)
            : base(context)
        { }

        #endregion
     
        #region Методы

        protected override TaskCompletionOptionAdditionalField CreateObject(ObjectInitializationData data)
        {
            return new TaskCompletionOptionAdditionalField(data);
        }

        protected override ObjectMap GetObjectMap()
        {
            return map;
        }

        #region Инициализация

        private static void InitializeObjectMap()
        {
            map = new ObjectMap();

            // Only ObjectTypeId is set; as a card-section row this map has no ParentObjectId,
            // unlike the dictionary row mappers.
            map.ObjectTypeId = CardTask.AdditionalFields.ID;

            // SectionId is bound with Field like the other three columns, not with Reference.
            map.Field(TaskCompletionOptionAdditionalField.FieldProperty, "Field");
            map.Field(TaskCompletionOptionAdditionalField.SectionIdProperty, "SectionId");
            map.Field(TaskCompletionOptionAdditionalField.RequiredProperty, "Required");
            map.Field(TaskCompletionOptionAdditionalField.ShowDialogProperty, "ShowDialog");
        }

        #endregion

        #endregion
    }

    #endregion
}
