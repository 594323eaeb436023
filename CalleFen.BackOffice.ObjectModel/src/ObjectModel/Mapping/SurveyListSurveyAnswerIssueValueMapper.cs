/*
 * Maps rows of the survey list card's Values section to SurveyListSurveyAnswerIssueValue objects.
 * The static constructor builds one ObjectMap, and every mapper instance hands that map out from
 * GetObjectMap, while CreateObject wraps a row's initialization data in a new value object. The
 * map ties the section to its parent card and binds ten columns through Field and thirteen through
 * Reference.
 */
using System;

using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;

using CalleFen.BackOffice.CardLib.CardDefs;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	/// <summary>
	/// Маппер для строкового раздела "Варианты ответов"
	/// </summary>

	public class SurveyListSurveyAnswerIssueValueMapper : BaseCardSectionRowMapper<SurveyListSurveyAnswerIssueValue>
	{
		/// <summary>
		/// Shared by all instances; it is filled before first use because the static constructor
		/// runs before any instance is created or any static member is used.
		/// </summary>
		private static ObjectMap map;
        
		static SurveyListSurveyAnswerIssueValueMapper()
		{
			InitializeObjectMap();
		}

		/// <summary>
		/// Создает экземпляр маппера
		/// </summary>
		/// <param name="context">Контекст объектов, в котором работает маппер</param>
		public SurveyListSurveyAnswerIssueValueMapper(ObjectContext context) : base(context)
		{
		}

		/// <summary>
		/// Возвращает описание отображения объекта
		/// </summary>
		/// <returns> см. <see cref="ObjectMap"/></returns>
		protected override ObjectMap GetObjectMap()
		{
			// Every instance and every call returns the same object, so a change made to it
			// through one mapper is seen by all of them.
			return map;
		}

		/// <summary>
		/// Создает экземпляр строкового раздела "Варианты ответов"
		/// </summary>
		/// <param name="data"> см. <see cref="ObjectInitializationData"/></param>
		/// <returns> см. <see cref="SurveyListSurveyAnswerIssueValue"/></returns>
		protected override SurveyListSurveyAnswerIssueValue CreateObject(ObjectInitializationData data)
		{
			// A new row object is built from the initialization data for each row.
			return new SurveyListSurveyAnswerIssueValue(data);
		}

		/// <summary>
		/// Runs only from the static constructor, so the map is filled once. Each call below pairs
		/// an object property with a column name of the Values section.
		/// </summary>
		private static void InitializeObjectMap()
		{
			map = new ObjectMap();
			map.ParentObjectId = CardSurveyList.ID;	// ID карточки
			map.ObjectTypeId = CardSurveyList.Values.ID; // ID раздела
            // Id through CardRef are registered with Field, each property bound to the column of
            // the same name.
            map.Field(SurveyListSurveyAnswerIssueValue.IdProperty, "Id");
            map.Field(SurveyListSurveyAnswerIssueValue.StringProperty, "String");
            map.Field(SurveyListSurveyAnswerIssueValue.IntegerProperty, "Integer");
            map.Field(SurveyListSurveyAnswerIssueValue.DoubleProperty, "Double");
            map.Field(SurveyListSurveyAnswerIssueValue.DateTimeProperty, "DateTime");
            map.Field(SurveyListSurveyAnswerIssueValue.BooleanProperty, "Boolean");
            map.Field(SurveyListSurveyAnswerIssueValue.NumberProperty, "Number");
            map.Field(SurveyListSurveyAnswerIssueValue.ImageProperty, "Image");
            map.Field(SurveyListSurveyAnswerIssueValue.VariantProperty, "Variant");
            map.Field(SurveyListSurveyAnswerIssueValue.CardRefProperty, "CardRef");
            // Employee through BaseUniversalItem are registered with Reference instead of Field,
            // again each property bound to the column of the same name.
            map.Reference(SurveyListSurveyAnswerIssueValue.EmployeeProperty, "Employee");
            map.Reference(SurveyListSurveyAnswerIssueValue.DepartmentProperty, "Department");
            map.Reference(SurveyListSurveyAnswerIssueValue.GroupProperty, "Group");
            map.Reference(SurveyListSurveyAnswerIssueValue.RoleModelRoleProperty, "RoleModelRole");
            map.Reference(SurveyListSurveyAnswerIssueValue.StateProperty, "State");
            map.Reference(SurveyListSurveyAnswerIssueValue.OperationProperty, "Operation");
            map.Reference(SurveyListSurveyAnswerIssueValue.PartnerEmployeeProperty, "PartnerEmployee");
            map.Reference(SurveyListSurveyAnswerIssueValue.PartnerDepartmentProperty, "PartnerDepartment");
            map.Reference(SurveyListSurveyAnswerIssueValue.CategoryProperty, "Category");
            map.Reference(SurveyListSurveyAnswerIssueValue.NumericPartProperty, "NumericPart");
            map.Reference(SurveyListSurveyAnswerIssueValue.FolderProperty, "Folder");
            map.Reference(SurveyListSurveyAnswerIssueValue.EnumProperty, "Enum");
            map.Reference(SurveyListSurveyAnswerIssueValue.BaseUniversalItemProperty, "BaseUniversalItem");
		}
	}
}
