/*
 * Gives the card mapping base the map and factory for Route cards. GetObjectMap returns one static
 * map built when the type is first used, and CreateObject wraps the initialization data in a new
 * Route.
 */
using System;

using CalleFen.BackOffice.ObjectModel;
using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	#region RouteMapper class

	/// <summary>
	/// Маппер объекта Route
	/// </summary>
	[Obsolete("TODO: remove or use")]
	internal sealed class RouteMapper : BaseCardMapper<Route>
	{
		#region Поля

		#region Карта объекта

		private static ObjectMap map;

		#endregion

		#endregion

		#region Конструкторы

		/// <summary>
		/// Runs once, before first use of the type, so map is already assigned when GetObjectMap is
		/// called.
		/// </summary>
		static RouteMapper()
		{
			InitializeObjectMap();
		}

		public RouteMapper(ObjectContext context)
			: base(context)
		{ }

		#endregion

		#region Методы

		protected override ObjectMap GetObjectMap()
		{
			return map;
		}

		protected override Route CreateObject(ObjectInitializationData data)
		{
			return new Route(data);
		}

		#region Инициализация

		private static void InitializeObjectMap()
		{
			map = new ObjectMap();
        }

		#endregion

		#endregion
	}

	#endregion
}
