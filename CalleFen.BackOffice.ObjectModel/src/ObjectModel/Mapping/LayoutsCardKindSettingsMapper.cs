/*
 * Maps dictionary rows of the RefLayouts card-kind settings section onto LayoutsCardKindSettings
 * objects. One static ObjectMap is built once by the static constructor and is shared by every
 * mapper instance. It binds one reference and three child collections. GetObjectMap hands that
 * same map to the DictionaryRowMapper base, and CreateObject wraps the initialization data the
 * base supplies in a new object.
 */
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;
using CardDefs = CalleFen.BackOffice.CardLib.CardDefs;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	///<summary>
	///Сопоставитель объектной модели LayoutsCardKindSettings  
	///</summary>
	internal sealed class LayoutsCardKindSettingsMapper : DictionaryRowMapper<LayoutsCardKindSettings>
	{
		/// <summary>
		/// Shared by all instances and assigned only in InitializeObjectMap, so calling that method
		/// again would replace the map for every mapper of this type.
		/// </summary>
		private static ObjectMap map;

		static LayoutsCardKindSettingsMapper()
		{
			InitializeObjectMap();
		}
		
		///<summary>
		///Конструктор LayoutsCardKindSettingsMapper 
		///</summary>
		///<param name="context">Контекст объекта</param>
		public LayoutsCardKindSettingsMapper(ObjectContext context) : base(context) { }

		///<summary>
		///Создает объект отображения объекта
		///</summary>
		protected override ObjectMap GetObjectMap() { return map; }
		///<summary>
		///Создает объект отображения объекта
		///</summary>
		///<param name="data">Данные инициализации объекта</param>
		protected override LayoutsCardKindSettings CreateObject(ObjectInitializationData data)
		{
			return new LayoutsCardKindSettings(data);
		}
		/// <summary>
		/// Sets the parent and own type identifiers, then binds CardKindID as a reference. Layouts,
		/// Properties and DesignTree are bound as collections identified by CardDefs IDs rather
		/// than by row field names.
		/// </summary>
		private static void InitializeObjectMap()
		{
			map = new ObjectMap();
			map.ParentObjectId = CardDefs.RefLayouts.ID;
			map.ObjectTypeId = CardDefs.RefLayouts.CardKindSettings.ID;
			map.Reference(LayoutsCardKindSettings.CardKindProperty, "CardKindID");
			map.Collection(LayoutsCardKindSettings.LayoutsProperty, CardDefs.RefLayouts.Layouts.ID);
			map.Collection(LayoutsCardKindSettings.PropertiesProperty, CardDefs.RefLayouts.Properties.ID);
			map.Collection(LayoutsCardKindSettings.DesignTreesProperty, CardDefs.RefLayouts.DesignTree.ID);
		}
	}
}
