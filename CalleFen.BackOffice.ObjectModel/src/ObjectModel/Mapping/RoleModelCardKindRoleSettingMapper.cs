/*
 * Maps rows of the RefRoleModel card-kind role settings section onto RoleModelCardKindRoleSetting
 * objects. The static constructor builds a single ObjectMap before the type is first used.
 * GetObjectMap returns that map to the DictionaryRowMapper base for every instance, and
 * CreateObject builds the object from the initialization data the base passes in.
 */
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;
using CardDefs = CalleFen.BackOffice.CardLib.CardDefs;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	///<summary>
	///Сопоставитель объектной модели RoleModelCardKindRoleSetting  
	///</summary>
	public class RoleModelCardKindRoleSettingMapper : DictionaryRowMapper<RoleModelCardKindRoleSetting>
	{
		private static ObjectMap map;

		/// <summary>
		/// The runtime runs this once, before the first instance is created or any static member is
		/// used, so map is never null when GetObjectMap is called.
		/// </summary>
		static RoleModelCardKindRoleSettingMapper()
		{
			InitializeObjectMap();
		}
		
		///<summary>
		///Конструктор RoleModelCardKindRoleSettingMapper 
		///</summary>
		///<param name="context">Контекст объекта</param>
		public RoleModelCardKindRoleSettingMapper(ObjectContext context) : base(context) { }

		///<summary>
		///Создает объект отображения объекта
		///</summary>
		protected override ObjectMap GetObjectMap() { return map; }
		///<summary>
		///Создает объект отображения объекта
		///</summary>
		///<param name="data">Данные инициализации объекта</param>
		protected override RoleModelCardKindRoleSetting CreateObject(ObjectInitializationData data)
		{
			return new RoleModelCardKindRoleSetting(data);
		}
		private static void InitializeObjectMap()
		{
			map = new ObjectMap();
			map.ParentObjectId = CardDefs.RefRoleModel.ID;
			map.ObjectTypeId = CardDefs.RefRoleModel.CardKindRoleSettings.ID;
			map.Field(RoleModelCardKindRoleSetting.CommonRolesContainerProperty, "CommonRolesContainer");
			// Kind is bound as a reference, while CommonRolesContainer above is a plain field.
			// Roles and Links below are child collections keyed by section IDs from CardDefs
			// rather than by names.
			map.Reference(RoleModelCardKindRoleSetting.KindProperty, "Kind");
			map.Collection(RoleModelCardKindRoleSetting.RolesProperty, CardDefs.RefRoleModel.Roles.ID);
			map.Collection(RoleModelCardKindRoleSetting.LinksProperty, CardDefs.RefRoleModel.Links.ID);
		}
	}
}
