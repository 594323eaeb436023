/*
 * Supplies the BaseCardMapper base with a RouteList factory and with an ObjectMap built once in
 * the static constructor. The map is created without a type id or any field bindings.
 */
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;
using System;


namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	using Cards = CalleFen.BackOffice.CardLib.CardDefs;

	[Obsolete("TODO: remove or use")]
	internal sealed class RouteListMapper : BaseCardMapper<RouteList>
	{
		private static ObjectMap map;

		static RouteListMapper()
		{
			InitializeObjectMap();
		}

		public RouteListMapper(ObjectContext context)
			: base(context)
		{
		}

		protected override ObjectMap GetObjectMap()
		{
			return map;
		}

		protected override RouteList CreateObject(ObjectInitializationData data)
		{
			return new RouteList(data);
		}

		private static void InitializeObjectMap()
		{
			map = new ObjectMap();
		}
	}
}
