/*
 * Turns rows of the OperationDescriptions section of the states reference card into
 * StatesOperationDescription objects, each with a locale id and a name. A single ObjectMap built
 * by the static constructor serves every instance, and CreateObject builds the description from
 * the initialization data.
 */
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;


namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	using Cards = CalleFen.BackOffice.CardLib.CardDefs;

	internal class StatesOperationDescriptionMapper : DictionaryRowMapper<StatesOperationDescription>
	{
		private static ObjectMap map;

		static StatesOperationDescriptionMapper()
		{
			InitializeObjectMap();
		}

		public StatesOperationDescriptionMapper(ObjectContext context)
			: base(context)
		{
		}

		protected override ObjectMap GetObjectMap()
		{
			return map;
		}

		protected override StatesOperationDescription CreateObject(ObjectInitializationData data)
		{
			return new StatesOperationDescription(data);
		}

		private static void InitializeObjectMap()
		{
			map = new ObjectMap();
			map.ParentObjectId = Cards.RefStates.ID;
			map.ObjectTypeId 	= Cards.RefStates.OperationDescriptions.ID;

			map.Field(StatesOperationDescription.LocaleIDProperty, "LocaleID");
			map.Field(StatesOperationDescription.NameProperty, "Name");
		}
	}
}
