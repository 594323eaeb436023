/*
 * Maps rows of the survey list's EnumValues section to SurveyListSurveyQuestionEnumValue objects,
 * each carrying a stored Value and its DisplayValue. The static constructor builds the map once,
 * with CardSurveyList as parent, and all instances share it.
 */
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;
using CalleFen.BackOffice.CardLib.CardDefs;
using CardDefs = CalleFen.BackOffice.CardLib.CardDefs;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	public class SurveyListSurveyQuestionEnumValueMapper : BaseCardSectionRowMapper<SurveyListSurveyQuestionEnumValue>
	{
		private static ObjectMap map;

		static SurveyListSurveyQuestionEnumValueMapper()
		{
			InitializeObjectMap();
		}

		public SurveyListSurveyQuestionEnumValueMapper(ObjectContext context)
			: base(context)
		{
		}

		protected override ObjectMap GetObjectMap()
		{
			return map;
		}

		protected override SurveyListSurveyQuestionEnumValue CreateObject(ObjectInitializationData data)
		{
			return new SurveyListSurveyQuestionEnumValue(data);
		}

		private static void InitializeObjectMap()
		{
			map = new ObjectMap();

			map.ParentObjectId = CardDefs.CardSurveyList.ID;
			map.ObjectTypeId = CardDefs.CardSurveyList.EnumValues.ID;

			// The two values are kept as separate plain fields, each stored under the same name as
			// its property.
			map.Field(SurveyListSurveyQuestionEnumValue.ValueProperty, "Value");
			map.Field(SurveyListSurveyQuestionEnumValue.DisplayValueProperty, "DisplayValue");
		}
	}
}
