using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;
using CardDefs = CalleFen.BackOffice.CardLib.CardDefs;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	///<summary>
	///Сопоставитель объектной модели StaffAllGrpViewField  
	///</summary>
	public class StaffAllGrpViewFieldMapper : DictionaryRowMapper<StaffAllGrpViewField>
	{
		/// <summary>
		/// Static map, filled once by the static constructor and shared by all instances.
		/// </summary>
		private static ObjectMap map;

		static StaffAllGrpViewFieldMapper()
		{
			InitializeObjectMap();
		}
		
		///<summary>
		///Конструктор StaffAllGrpViewFieldMapper 
		///</summary>
		///<param name="context">Контекст объекта</param>
		public StaffAllGrpViewFieldMapper(ObjectContext context) : base(context) { }

		///<summary>
		///Создает объект отображения объекта
		///</summary>
		protected override ObjectMap GetObjectMap() { return map; }
		///<summary>
		///Создает объект отображения объекта
		///</summary>
		///<param name="data">Данные инициализации объекта</param>
		protected override StaffAllGrpViewField CreateObject(ObjectInitializationData data)
		{
			return new StaffAllGrpViewField(data);
		}
		private static void InitializeObjectMap()
		{
			// Section AllGrpViewFields of RefStaff; the field names match StaffGrpViewFieldMapper,
			// which reads GrpViewFields instead.
			map = new ObjectMap();
			map.ParentObjectId = CardDefs.RefStaff.ID;
			map.ObjectTypeId = CardDefs.RefStaff.AllGrpViewFields.ID;
			// Order, FieldName, SectionId and FirstLetterOnly are all plain values, with no
			// references or collections.
			map.Field(StaffAllGrpViewField.OrderProperty, "Order");
			map.Field(StaffAllGrpViewField.FieldNameProperty, "FieldName");
			map.Field(StaffAllGrpViewField.SectionIdProperty, "SectionId");
			map.Field(StaffAllGrpViewField.FirstLetterOnlyProperty, "FirstLetterOnly");
		}
	}
}
