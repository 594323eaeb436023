/*
 * Maps rows of the Servers section of the Servers dictionary to ServersServer objects. The static
 * map binds ten value columns by name plus one reference column, ServerCard. The base row mapper
 * uses this map together with CreateObject to populate each instance.
 */
using CalleFen.BackOffice.ObjectModel;
using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	public class ServersServerMapper : DictionaryRowMapper<ServersServer>
	{
		#region Поля

		#region Карта объекта

		private static ObjectMap map;

		#endregion

		#endregion

		#region Конструкторы

		static ServersServerMapper()
		{
			InitializeObjectMap();
		}

		public ServersServerMapper(ObjectContext context)
			: base(context)
		{ }

		#endregion

		#region Методы

		protected override ObjectMap GetObjectMap()
		{
			return map;
		}

		protected override ServersServer CreateObject(ObjectInitializationData data)
		{
			return new ServersServer(data);
		}

		#region Инициализация

		private static void InitializeObjectMap()
		{
			map = new ObjectMap();
			map.ParentObjectId = RefServers.ID;
			map.ObjectTypeId = RefServers.Servers.ID;

            // The string is the column name in the section, so it has to follow any rename of that
            // column.
            map.Field(ServersServer.ServerIdProperty,           "ServerId");
			map.Field(ServersServer.ShortNameProperty,          "ShortName");
			map.Field(ServersServer.FullNameProperty,           "FullName");
			map.Field(ServersServer.DescriptionProperty,        "Description");
			map.Field(ServersServer.EmailProperty,              "Email");
			map.Field(ServersServer.IsMainProperty,             "IsMain");
			map.Field(ServersServer.ConnectionAddressProperty,  "ConnectionAddress");
			map.Field(ServersServer.DatabaseProperty,           "Database");
			map.Field(ServersServer.UserNameProperty,           "UserName");
			map.Field(ServersServer.PasswordProperty,           "Password");
			
			// This uses Reference rather than Field, so ServerCard is mapped as a link to another
			// object, read from the ServerCard column.
			map.Reference(ServersServer.ServerCardProperty,     "ServerCard");
        }

		#endregion

		#endregion
	}
}
