using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;
using CardDefs = CalleFen.BackOffice.CardLib.CardDefs;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	///<summary>
	///Сопоставитель объектной модели LayoutsNodeLayout  
	///</summary>
	internal sealed class LayoutsNodeLayoutMapper : DictionaryRowMapper<LayoutsNodeLayout>
	{
		/// <summary>
		/// Built once by the static constructor and shared by all instances.
		/// </summary>
		private static ObjectMap map;

		static LayoutsNodeLayoutMapper()
		{
			InitializeObjectMap();
		}
		
		///<summary>
		///Конструктор LayoutsNodeLayoutMapper 
		///</summary>
		///<param name="context">Контекст объекта</param>
		public LayoutsNodeLayoutMapper(ObjectContext context) : base(context) { }

		///<summary>
		///Создает объект отображения объекта
		///</summary>
		protected override ObjectMap GetObjectMap() { return map; }
		///<summary>
		///Создает объект отображения объекта
		///</summary>
		///<param name="data">Данные инициализации объекта</param>
		protected override LayoutsNodeLayout CreateObject(ObjectInitializationData data)
		{
			return new LayoutsNodeLayout(data);
		}
		private static void InitializeObjectMap()
		{
			// Rows belong to the NodeLayouts section of RefLayouts.
			map = new ObjectMap();
			map.ParentObjectId = CardDefs.RefLayouts.ID;
			map.ObjectTypeId = CardDefs.RefLayouts.NodeLayouts.ID;
			// Priority is stored as a plain field, while LayoutID is mapped as a reference to
			// another object.
			map.Field(LayoutsNodeLayout.PriorityProperty, "Priority");
			map.Reference(LayoutsNodeLayout.LayoutIdProperty, "LayoutID");
		}
	}
}
