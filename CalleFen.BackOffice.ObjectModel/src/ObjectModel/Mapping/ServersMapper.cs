/*
 * Maps the Servers dictionary as a whole. Its static map sets the dictionary type id and declares
 * MainInfo and Servers as child collections, using the same section ids that ServersMainInfoMapper
 * and ServersServerMapper use as their ObjectTypeId.
 */
using CalleFen.BackOffice.ObjectModel;
using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	public class ServersMapper : DictionaryMapper<ServersDictionary>
	{
		#region Поля

		#region Карта объекта

		private static ObjectMap map;

		#endregion

		#endregion

		#region Конструкторы

		static ServersMapper()
		{
			InitializeObjectMap();
		}

		public ServersMapper(ObjectContext context)
			: base(context)
		{ }

		#endregion

		#region Методы

		protected override ObjectMap GetObjectMap()
		{
			return map;
		}

		protected override ServersDictionary CreateObject(ObjectInitializationData data)
		{
			return new ServersDictionary(data);
		}

		#region Инициализация

		private static void InitializeObjectMap()
		{
			map = new ObjectMap();
			map.ObjectTypeId = RefServers.ID;

			// Each call pairs a dictionary property with a section id, so that property holds the
			// rows of that section.
			map.Collection(ServersDictionary.MainInfoProperty,  RefServers.MainInfo.ID);
            map.Collection(ServersDictionary.ServersProperty,   RefServers.Servers.ID);
        }

		#endregion

		#endregion
	}
}
