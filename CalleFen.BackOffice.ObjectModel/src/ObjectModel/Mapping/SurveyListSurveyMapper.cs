using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;

using CalleFen.BackOffice.CardLib.CardDefs;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	/// <summary>
	/// Маппер для строкового раздела "Анкета"
	/// </summary>

	public class SurveyListSurveyMapper : BaseCardSectionRowMapper<SurveyListSurvey>
	{
		/// <summary>
		/// Static map shared across all instances and contexts, built once when the type is first
		/// touched.
		/// </summary>
		private static ObjectMap map;
        
		static SurveyListSurveyMapper()
		{
			InitializeObjectMap();
		}

		/// <summary>
		/// Создает экземпляр маппера
		/// </summary>
		/// <param name="context">Контекст объектов, в котором работает маппер</param>
		public SurveyListSurveyMapper(ObjectContext context) : base(context)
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
		/// Создает экземпляр строкового раздела "Анкета"
		/// </summary>
		/// <param name="data"> см. <see cref="ObjectInitializationData"/></param>
		/// <returns> см. <see cref="SurveyListSurvey"/></returns>
		protected override SurveyListSurvey CreateObject(ObjectInitializationData data)
		{
			return new SurveyListSurvey(data);
		}

		private static void InitializeObjectMap()
		{
			map = new ObjectMap();
			map.ParentObjectId = CardSurveyList.ID;	// ID карточки
			map.ObjectTypeId = CardSurveyList.Surveys.ID; // ID раздела
            map.Field(SurveyListSurvey.NameProperty, "Name");
            map.Field(SurveyListSurvey.OneTimeProperty, "OneTime");
            map.Field(SurveyListSurvey.SignProperty, "Sign");
            // SignatureList is mapped as a reference, unlike Sign, which is a plain field.
            map.Reference(SurveyListSurvey.SignatureListProperty, "SignatureList");
            // Questions and Answers are both child collections of a survey row, each bound to its
            // own section of the survey-list card.
            map.Collection(SurveyListSurvey.QuestionsProperty, CardSurveyList.Questions.ID);
            map.Collection(SurveyListSurvey.AnswersProperty, CardSurveyList.Answers.ID);
		}
	}
}
