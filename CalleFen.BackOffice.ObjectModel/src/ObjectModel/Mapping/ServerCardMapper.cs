/*
 * Lets the base card mapper load ServerCard objects. The map is built once in the static
 * constructor and sets only the card type id, and CreateObject wraps the initialization data in a
 * new ServerCard.
 */
using CalleFen.BackOffice.ObjectModel;
using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	#region ServerCardMapper class

	/// <summary>
	/// Маппер объекта ServerCard
	/// </summary>
	public class ServerCardMapper : BaseCardMapper<ServerCard>
	{
		#region Поля

		#region Карта объекта

		private static ObjectMap map;

		#endregion

		#endregion

		#region Конструкторы

		static ServerCardMapper()
		{
			InitializeObjectMap();
		}

		#endregion

        #region Конструкторы
        
        public ServerCardMapper(ObjectContext context) : base(context) { }

        #endregion

        #region Методы

        protected override ObjectMap GetObjectMap()
		{
			return map;
		}

		protected override ServerCard CreateObject(ObjectInitializationData data)
		{
			return new ServerCard(data);
		}

		#region Инициализация

		private static void InitializeObjectMap()
		{
			map = new ObjectMap();
			// Because only the card type id is set, this map declares no fields, references or
			// collections of its own.
			map.ObjectTypeId = CardServer.ID;
		}

		#endregion

		#endregion
	}

	#endregion    
}
