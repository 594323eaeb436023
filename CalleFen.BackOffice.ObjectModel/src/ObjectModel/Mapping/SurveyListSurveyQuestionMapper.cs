using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;

using CalleFen.BackOffice.CardLib.CardDefs;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	/// <summary>
	/// Маппер для строкового раздела "Вопрос"
	/// </summary>

	public class SurveyListSurveyQuestionMapper : BaseCardSectionRowMapper<SurveyListSurveyQuestion>
	{
		/// <summary>
		/// Shared static map, built once in the static constructor; every mapper instance returns
		/// this same object.
		/// </summary>
		private static ObjectMap map;
        
		static SurveyListSurveyQuestionMapper()
		{
			InitializeObjectMap();
		}

		/// <summary>
		/// Создает экземпляр маппера
		/// </summary>
		/// <param name="context">Контекст объектов, в котором работает маппер</param>
		public SurveyListSurveyQuestionMapper(ObjectContext context) : base(context)
		{
		}

		/// <summary>
		/// Возвращает описание отображения объекта
		/// </summary>
		/// <returns> см. <see cref="ObjectMap"/></returns>
		protected override ObjectMap GetObjectMap()
		{
			return map;
		}

		/// <summary>
		/// Создает экземпляр строкового раздела "Вопрос"
		/// </summary>
		/// <param name="data"> см. <see cref="ObjectInitializationData"/></param>
		/// <returns> см. <see cref="SurveyListSurveyQuestion"/></returns>
		protected override SurveyListSurveyQuestion CreateObject(ObjectInitializationData data)
		{
			return new SurveyListSurveyQuestion(data);
		}

		private static void InitializeObjectMap()
		{
			map = new ObjectMap();
			map.ParentObjectId = CardSurveyList.ID;	// ID карточки
			map.ObjectTypeId = CardSurveyList.Questions.ID; // ID раздела
            // The strings are storage field names and must match the section schema exactly, since
            // the map binds properties by these names.
            map.Field(SurveyListSurveyQuestion.NameProperty, "Name");
            map.Field(SurveyListSurveyQuestion.TextProperty, "Text");
            map.Field(SurveyListSurveyQuestion.DataTypeProperty, "DataType");
            // Enumeration values of a question are a child collection stored in the EnumValues
            // section of the same card.
            map.Collection(SurveyListSurveyQuestion.EnumValuesProperty, CardSurveyList.EnumValues.ID);
		}
	}
}
