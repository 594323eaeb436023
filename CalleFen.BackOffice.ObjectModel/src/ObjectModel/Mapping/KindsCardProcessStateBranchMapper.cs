using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;
using CardDefs = CalleFen.BackOffice.CardLib.CardDefs;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	///<summary>
	///Сопоставитель объектной модели KindsCardProcessBranch  
	///</summary>
	public class KindsCardProcessStateBranchMapper : DictionaryRowMapper<KindsCardProcessBranch>
	{
		/// <summary>
		/// Built once by the static constructor and shared by all instances.
		/// </summary>
		private static ObjectMap map;

		static KindsCardProcessStateBranchMapper()
		{
			InitializeObjectMap();
		}
		
		///<summary>
		///Конструктор KindsCardProcessStateBranchMapper 
		///</summary>
		///<param name="context">Контекст объекта</param>
		public KindsCardProcessStateBranchMapper(ObjectContext context) : base(context) { }

		///<summary>
		///Создает объект отображения объекта
		///</summary>
		protected override ObjectMap GetObjectMap() { return map; }
		///<summary>
		///Создает объект отображения объекта
		///</summary>
		///<param name="data">Данные инициализации объекта</param>
		protected override KindsCardProcessBranch CreateObject(ObjectInitializationData data)
		{
			return new KindsCardProcessBranch(data);
		}
		private static void InitializeObjectMap()
		{
			// The mapper's name differs from the object type it produces; rows come from the
			// ProcessStateBranches section of RefKinds.
			map = new ObjectMap();
			map.ParentObjectId = CardDefs.RefKinds.ID;
			map.ObjectTypeId = CardDefs.RefKinds.ProcessStateBranches.ID;
			// The only mapping is a reference stored in StateBranchId; there are no plain fields.
			map.Reference(KindsCardProcessBranch.StateBranchProperty, "StateBranchId");
		}
	}
}
