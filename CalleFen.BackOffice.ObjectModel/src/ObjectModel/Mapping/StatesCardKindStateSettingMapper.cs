/*
 * Maps rows of the RefStates card-kind state settings section onto StatesCardKindStateSetting
 * objects. A single ObjectMap, filled once by the static constructor, binds three references and
 * three child collections and no plain fields. GetObjectMap gives that map to the
 * DictionaryRowMapper base for every instance, and CreateObject wraps the initialization data the
 * base passes in.
 */
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;
using CardDefs = CalleFen.BackOffice.CardLib.CardDefs;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	///<summary>
	///Сопоставитель объектной модели StatesCardKindStateSetting  
	///</summary>
	internal sealed class StatesCardKindStateSettingMapper : DictionaryRowMapper<StatesCardKindStateSetting>
	{
		private static ObjectMap map;

		/// <summary>
		/// Runs once per application domain before the first use of the type, so the shared map
		/// exists before any instance asks for it.
		/// </summary>
		static StatesCardKindStateSettingMapper()
		{
			InitializeObjectMap();
		}
		
		///<summary>
		///Конструктор StatesCardKindStateSettingMapper 
		///</summary>
		///<param name="context">Контекст объекта</param>
		public StatesCardKindStateSettingMapper(ObjectContext context) : base(context) { }

		///<summary>
		///Создает объект отображения объекта
		///</summary>
		protected override ObjectMap GetObjectMap() { return map; }
		///<summary>
		///Создает объект отображения объекта
		///</summary>
		///<param name="data">Данные инициализации объекта</param>
		protected override StatesCardKindStateSetting CreateObject(ObjectInitializationData data)
		{
			return new StatesCardKindStateSetting(data);
		}
		private static void InitializeObjectMap()
		{
			map = new ObjectMap();
			map.ParentObjectId = CardDefs.RefStates.ID;
			map.ObjectTypeId = CardDefs.RefStates.CardKindStateSettings.ID;
			// StateMachineLayout, Kind and FirstState are references named by row field.
			// Operations, States and StateMachineBranches below are collections identified by
			// RefStates section IDs instead.
			map.Reference(StatesCardKindStateSetting.StateMachineLayoutProperty, "StateMachineLayout");
			map.Reference(StatesCardKindStateSetting.KindProperty, "Kind");
			map.Reference(StatesCardKindStateSetting.FirstStateProperty, "FirstState");
			map.Collection(StatesCardKindStateSetting.OperationsProperty, CardDefs.RefStates.Operations.ID);
			map.Collection(StatesCardKindStateSetting.StatesProperty, CardDefs.RefStates.States.ID);
			map.Collection(StatesCardKindStateSetting.StateMachineBranchesProperty, CardDefs.RefStates.StateMachineBranches.ID);
		}
	}
}
