/*
 * Supplies the object-model framework with the map and factory for RouteMainInfo card-section
 * rows. The base mapper asks GetObjectMap for the shared static map and calls CreateObject to
 * build each instance from its initialization data.
 */
using System;

using CalleFen.BackOffice.ObjectModel;
using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	#region RouteMainInfoMapper class

	/// <summary>
	/// Маппер объекта RouteMainInfo
	/// </summary>
	[Obsolete("TODO: remove or use")]
	internal sealed class RouteMainInfoMapper : BaseCardSectionRowMapper<RouteMainInfo>
	{
		#region Поля

		#region Карта объекта

		/// <summary>
		/// Shared by all instances and assigned once by the static constructor, before any instance
		/// or static member is used.
		/// </summary>
		private static ObjectMap map;

		#endregion

		#endregion

		#region Конструкторы

		static RouteMainInfoMapper()
		{
			InitializeObjectMap();
		}

		public RouteMainInfoMapper(ObjectContext context)
			: base(context)
		{ }

		#endregion

		#region Методы

		protected override ObjectMap GetObjectMap()
		{
			return map;
		}

		protected override RouteMainInfo CreateObject(ObjectInitializationData data)
		{
			return new RouteMainInfo(data);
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
