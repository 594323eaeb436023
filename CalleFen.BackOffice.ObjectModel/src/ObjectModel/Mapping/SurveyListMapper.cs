/*
 * Maps a SurveyList card, whose type is CardSurveyList, and fills its Surveys collection from the
 * Surveys section of that card. As in the other card mappers here, the static constructor builds
 * the map once, and GetObjectMap returns that single shared instance.
 */
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;
using CalleFen.Platform.StorageServer;
using CalleFen.BackOffice.CardLib.CardDefs;
using CardDefs = CalleFen.BackOffice.CardLib.CardDefs;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	public class SurveyListMapper : BaseCardMapper<SurveyList>
	{
		private static ObjectMap map;

		static SurveyListMapper()
		{
			InitializeObjectMap();
		}

		public SurveyListMapper(ObjectContext context)
			: base(context)
		{
		}

		protected override ObjectMap GetObjectMap()
		{
			return map;
		}

		protected override SurveyList CreateObject(ObjectInitializationData data)
		{
			return new SurveyList(data);
		}

		private static void InitializeObjectMap()
		{
			map = new ObjectMap();

			map.ObjectTypeId = CardDefs.CardSurveyList.ID;

			map.Collection(SurveyList.SurveysProperty, CardDefs.CardSurveyList.Surveys.ID);
		}
	}
}
