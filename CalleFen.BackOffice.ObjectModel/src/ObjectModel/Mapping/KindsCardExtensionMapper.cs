using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;
using CardDefs = CalleFen.BackOffice.CardLib.CardDefs;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	///<summary>
	///Сопоставитель объектной модели KindsCardExtension  
	///</summary>
	public class KindsCardExtensionMapper : DictionaryRowMapper<KindsCardExtension>
	{
		/// <summary>
		/// Shared by every instance of this mapper; it is built once in the static constructor and
		/// never reassigned afterwards.
		/// </summary>
		private static ObjectMap map;

		static KindsCardExtensionMapper()
		{
			InitializeObjectMap();
		}
		
		///<summary>
		///Конструктор KindsCardExtensionMapper 
		///</summary>
		///<param name="context">Контекст объекта</param>
		public KindsCardExtensionMapper(ObjectContext context) : base(context) { }

		///<summary>
		///Создает объект отображения объекта
		///</summary>
		protected override ObjectMap GetObjectMap() { return map; }
		///<summary>
		///Создает объект отображения объекта
		///</summary>
		///<param name="data">Данные инициализации объекта</param>
		protected override KindsCardExtension CreateObject(ObjectInitializationData data)
		{
			// Called by the base mapper for each row; the object takes all its state from the
			// initialization data.
			return new KindsCardExtension(data);
		}
		private static void InitializeObjectMap()
		{
			// Parent and type ids place rows in the Extensions section of the RefKinds dictionary;
			// each string passed to Field must match a stored field name exactly.
			map = new ObjectMap();
			map.ParentObjectId = CardDefs.RefKinds.ID;
			map.ObjectTypeId = CardDefs.RefKinds.Extensions.ID;
			map.Field(KindsCardExtension.TypeNameProperty, "TypeName");
			map.Field(KindsCardExtension.NameProperty, "Name");
			map.Field(KindsCardExtension.EnabledProperty, "Enabled");
		}
	}
}
