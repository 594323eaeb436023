using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;
using CardDefs = CalleFen.BackOffice.CardLib.CardDefs;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	///<summary>
	///Сопоставитель объектной модели StaffGrpViewField  
	///</summary>
	public class StaffGrpViewFieldMapper : DictionaryRowMapper<StaffGrpViewField>
	{
		/// <summary>
		/// Built once by the static constructor and shared by all instances.
		/// </summary>
		private static ObjectMap map;

		static StaffGrpViewFieldMapper()
		{
			InitializeObjectMap();
		}
		
		///<summary>
		///Конструктор StaffGrpViewFieldMapper 
		///</summary>
		///<param name="context">Контекст объекта</param>
		public StaffGrpViewFieldMapper(ObjectContext context) : base(context) { }

		///<summary>
		///Создает объект отображения объекта
		///</summary>
		protected override ObjectMap GetObjectMap() { return map; }
		///<summary>
		///Создает объект отображения объекта
		///</summary>
		///<param name="data">Данные инициализации объекта</param>
		protected override StaffGrpViewField CreateObject(ObjectInitializationData data)
		{
			return new StaffGrpViewField(data);
		}
		private static void InitializeObjectMap()
		{
			// Section GrpViewFields of RefStaff; the field set is identical to
			// StaffAllGrpViewFieldMapper, and only the section id differs.
			map = new ObjectMap();
			map.ParentObjectId = CardDefs.RefStaff.ID;
			map.ObjectTypeId = CardDefs.RefStaff.GrpViewFields.ID;
			// Each string must match a stored field name exactly.
			map.Field(StaffGrpViewField.OrderProperty, "Order");
			map.Field(StaffGrpViewField.FieldNameProperty, "FieldName");
			map.Field(StaffGrpViewField.SectionIdProperty, "SectionId");
			map.Field(StaffGrpViewField.FirstLetterOnlyProperty, "FirstLetterOnly");
		}
	}
}
