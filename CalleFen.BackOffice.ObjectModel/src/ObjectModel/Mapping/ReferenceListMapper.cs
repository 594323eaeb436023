/*
 * Describes how a ReferenceList card is stored: its type is CardReferenceList, and its References
 * collection comes from the References section. ReferenceListReferenceMapper uses that same
 * section id as its ObjectTypeId. The static constructor builds the map once, and all instances
 * share it.
 */
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;
using CalleFen.Platform.StorageServer;
using CalleFen.BackOffice.CardLib.CardDefs;
using CardDefs = CalleFen.BackOffice.CardLib.CardDefs;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	public class ReferenceListMapper : BaseCardMapper<ReferenceList>
	{
		private static ObjectMap map;

		static ReferenceListMapper()
		{
			InitializeObjectMap();
		}

		public ReferenceListMapper(ObjectContext context)
			: base(context)
		{
		}

		protected override ObjectMap GetObjectMap()
		{
			return map;
		}

		protected override ReferenceList CreateObject(ObjectInitializationData data)
		{
			return new ReferenceList(data);
		}

		private static void InitializeObjectMap()
		{
			map = new ObjectMap();

			map.ObjectTypeId = CardDefs.CardReferenceList.ID;

			map.Collection(ReferenceList.ReferencesProperty, CardDefs.CardReferenceList.References.ID);
		}
	}
}
