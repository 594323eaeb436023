/*
 * Maps rows of the RefRoleModel custom parameters section onto RoleModelCustomParameter objects.
 * One static ObjectMap, built once in the static constructor, is shared by all instances and
 * handed to the DictionaryRowMapper base by GetObjectMap. CreateObject wraps the base's
 * initialization data in a new object.
 */
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;
using System;
using CardDefs = CalleFen.BackOffice.CardLib.CardDefs;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	///<summary>
	///Сопоставитель объектной модели RoleModelCustomParameter  
	///</summary>
	public class RoleModelCustomParameterMapper : DictionaryRowMapper<RoleModelCustomParameter>
	{
		/// <summary>
		/// Built once in the static constructor; calling InitializeObjectMap again would replace it
		/// for every instance.
		/// </summary>
		private static ObjectMap map;

		static RoleModelCustomParameterMapper()
		{
			InitializeObjectMap();
		}
		
		///<summary>
		///Конструктор RoleModelCustomParameterMapper 
		///</summary>
		///<param name="context">Контекст объекта</param>
		public RoleModelCustomParameterMapper(ObjectContext context) : base(context) { }

		///<summary>
		///Создает объект отображения объекта
		///</summary>
		protected override ObjectMap GetObjectMap() { return map; }
		///<summary>
		///Создает объект отображения объекта
		///</summary>
		///<param name="data">Данные инициализации объекта</param>
		protected override RoleModelCustomParameter CreateObject(ObjectInitializationData data)
		{
			return new RoleModelCustomParameter(data);
		}
		/// <summary>
		/// Name, Type, AssemblyName and ClassName are plain fields read by row name. Script is the
		/// only reference, and this map declares no child collections.
		/// </summary>
		private static void InitializeObjectMap()
		{
			map = new ObjectMap();
			map.ParentObjectId = CardDefs.RefRoleModel.ID;
			map.ObjectTypeId = CardDefs.RefRoleModel.CustomParameters.ID;
			map.Field(RoleModelCustomParameter.NameProperty, "Name");
			map.Field(RoleModelCustomParameter.TypeProperty, "Type");
			map.Field(RoleModelCustomParameter.AssemblyNameProperty, "AssemblyName");
			map.Field(RoleModelCustomParameter.ClassNameProperty, "ClassName");
			map.Reference(RoleModelCustomParameter.ScriptProperty, "Script");
		}
	}
}
