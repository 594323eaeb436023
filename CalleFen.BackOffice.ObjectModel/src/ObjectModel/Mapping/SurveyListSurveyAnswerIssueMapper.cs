using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;

using CalleFen.BackOffice.CardLib.CardDefs;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	/// <summary>
	/// Маппер для строкового раздела "Ответ на вопрос"
	/// </summary>

	public class SurveyListSurveyAnswerIssueMapper : BaseCardSectionRowMapper<SurveyListSurveyAnswerIssue>
	{
		/// <summary>
		/// The map is built once per type in the static constructor and shared by every instance of
		/// this mapper, so it must not be changed per context.
		/// </summary>
		private static ObjectMap map;
        
		static SurveyListSurveyAnswerIssueMapper()
		{
			InitializeObjectMap();
		}

		/// <summary>
		/// Создает экземпляр маппера
		/// </summary>
		/// <param name="context">Контекст объектов, в котором работает маппер</param>
		public SurveyListSurveyAnswerIssueMapper(ObjectContext context) : base(context)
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
		/// Создает экземпляр строкового раздела "Ответ на вопрос"
		/// </summary>
		/// <param name="data"> см. <see cref="ObjectInitializationData"/></param>
		/// <returns> см. <see cref="SurveyListSurveyAnswerIssue"/></returns>
		protected override SurveyListSurveyAnswerIssue CreateObject(ObjectInitializationData data)
		{
			return new SurveyListSurveyAnswerIssue(data);
		}

		private static void InitializeObjectMap()
		{
			map = new ObjectMap();
			// Rows of this section belong to the survey-list card type; both identifiers come from
			// the card definition, not from metadata lookup.
			map.ParentObjectId = CardSurveyList.ID;	// ID карточки
			map.ObjectTypeId = CardSurveyList.Issues.ID; // ID раздела
            // Question is stored as a reference to a question row, while Values is a nested child
            // collection held in the Values section.
            map.Reference(SurveyListSurveyAnswerIssue.QuestionProperty, "Question");
            map.Collection(SurveyListSurveyAnswerIssue.ValuesProperty, CardSurveyList.Values.ID);
		}
	}
}
