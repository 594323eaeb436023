/*
 * Maps MainInfo rows of the Servers dictionary to ServersMainInfo objects, binding the single
 * ServerCardKind column to its property. The map is built once statically, and CreateObject wraps
 * each row's initialization data.
 */
using CalleFen.BackOffice.ObjectModel;
using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	public class ServersMainInfoMapper : DictionaryRowMapper<ServersMainInfo>
	{
		#region Поля

		#region Карта объекта

		private static ObjectMap map;

		#endregion

		#endregion

		#region Конструкторы

		static ServersMainInfoMapper()
		{
			InitializeObjectMap();
		}

		public ServersMainInfoMapper(ObjectContext context)
			: base(context)
		{ }

		#endregion

		#region Методы

		protected override ObjectMap GetObjectMap()
		{
			return map;
		}

		protected override ServersMainInfo CreateObject(ObjectInitializationData data)
		{
			return new ServersMainInfo(data);
		}

		#region Инициализация

		private static void InitializeObjectMap()
		{
			map = new ObjectMap();
			// The parent id names the Servers dictionary and the type id names its MainInfo
			// section, the same section ServersMapper lists as a collection.
			map.ParentObjectId = RefServers.ID;
			map.ObjectTypeId = RefServers.MainInfo.ID;

            map.Field(ServersMainInfo.ServerCardKindProperty, "ServerCardKind");
        }

		#endregion

		#endregion
	}
}
