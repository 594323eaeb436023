/*
 * Maps rows of the survey list's Answers section to SurveyListSurveyAnswer objects, each with a
 * Date field, three references and an Issues collection. The map is built once in the static
 * constructor and shared by every instance.
 */
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;
using CalleFen.BackOffice.CardLib.CardDefs;
using CardDefs = CalleFen.BackOffice.CardLib.CardDefs;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	public class SurveyListSurveyAnswerMapper : BaseCardSectionRowMapper<SurveyListSurveyAnswer>
	{
		private static ObjectMap map;

		static SurveyListSurveyAnswerMapper()
		{
			InitializeObjectMap();
		}

		public SurveyListSurveyAnswerMapper(ObjectContext context)
			: base(context)
		{
		}

		protected override ObjectMap GetObjectMap()
		{
			return map;
		}

		protected override SurveyListSurveyAnswer CreateObject(ObjectInitializationData data)
		{
			return new SurveyListSurveyAnswer(data);
		}

		private static void InitializeObjectMap()
		{
			map = new ObjectMap();

			// The parent id is the survey list card itself, not its Surveys section.
			map.ParentObjectId = CardDefs.CardSurveyList.ID;
			map.ObjectTypeId = CardDefs.CardSurveyList.Answers.ID;

			map.Field(SurveyListSurveyAnswer.DateProperty, "Date");

			map.Reference(SurveyListSurveyAnswer.RespondentProperty, "Respondent");
			map.Reference(SurveyListSurveyAnswer.SignatureProperty, "Signature");
			map.Reference(SurveyListSurveyAnswer.BaseCardStateProperty, "BaseCardState");
			
			// Issues is its own section id under CardSurveyList, not an id nested under Answers.
			map.Collection(SurveyListSurveyAnswer.IssuesProperty, CardDefs.CardSurveyList.Issues.ID);
		}
	}
}
