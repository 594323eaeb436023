/*
 * Maps PartnersGroupGroup objects onto the Group rows under RefPartners and stores
 * DepartmentProperty in the field "DepartmentID". The static constructor fills one shared map
 * before the type is first used, and every instance returns that map.
 */
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;
using CalleFen.BackOffice.CardLib.CardDefs;
using CardDefs = CalleFen.BackOffice.CardLib.CardDefs;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	public class PartnersGroupGroupMapper : DictionaryRowMapper<PartnersGroupGroup>
	{
		private static ObjectMap map;

		static PartnersGroupGroupMapper()
		{
			InitializeObjectMap();
		}

		public PartnersGroupGroupMapper(ObjectContext context)
			: base(context)
		{
		}

		protected override ObjectMap GetObjectMap()
		{
			return map;
		}

		protected override PartnersGroupGroup CreateObject(ObjectInitializationData data)
		{
			return new PartnersGroupGroup(data);
		}

		private static void InitializeObjectMap()
		{
			map = new ObjectMap();

			// The parent is the RefPartners dictionary itself, while the object type is its nested
			// Group section.
			map.ParentObjectId = CardDefs.RefPartners.ID;
			map.ObjectTypeId = CardDefs.RefPartners.Group.ID;

			map.Reference(PartnersGroupGroup.DepartmentProperty, "DepartmentID");
		}
	}
}
