/*
 * Connects RouteStageBranch section rows to the mapping framework. The base class takes the layout
 * from the static map returned by GetObjectMap and turns each loaded row into an object through
 * CreateObject.
 */
using System;

using CalleFen.BackOffice.ObjectModel;
using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	#region RouteStageBranchMapper class

	/// <summary>
	/// Маппер объекта RouteStageBranch
	/// </summary>
	[Obsolete("TODO: remove or use")]
	internal sealed class RouteStageBranchMapper : BaseCardSectionRowMapper<RouteStageBranch>
	{
		#region Поля

		#region Карта объекта

		/// <summary>
		/// There is one map for every mapper instance, since the layout does not depend on the
		/// ObjectContext passed to the constructor.
		/// </summary>
		private static ObjectMap map;

		#endregion

		#endregion

		#region Конструкторы

		static RouteStageBranchMapper()
		{
			InitializeObjectMap();
		}

		public RouteStageBranchMapper(ObjectContext context)
			: base(context)
		{ }

		#endregion

		#region Методы

		protected override ObjectMap GetObjectMap()
		{
			return map;
		}

		protected override RouteStageBranch CreateObject(ObjectInitializationData data)
		{
			return new RouteStageBranch(data);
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
