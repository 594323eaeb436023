using System;

using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;

using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.BackOffice.ObjectModel.Mapping;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	/// <summary>
	/// Маппер для строкового раздела "Процесс"
	/// </summary>

	public class BaseCardProcessMapper : BaseCardSectionRowMapper<BaseCardProcess>
	{
		private Guid? sectionId;

		/// <summary>
		/// Создает экземпляр маппера
		/// </summary>
		/// <param name="context">Контекст объектов, в котором работает маппер</param>
		public BaseCardProcessMapper(ObjectContext context) : base(context)
		{
		}

		/// <summary>
		/// Создает экземпляр строкового раздела "Процесс"
		/// </summary>
		/// <param name="data"> см. <see cref="ObjectInitializationData"/></param>
		/// <returns> см. <see cref="BaseCardProcess"/></returns>
		protected override BaseCardProcess CreateObject(ObjectInitializationData data)
		{
			return new BaseCardProcess(data);
		}

		/// <summary>
		/// Возвращает описание отображения объекта
		/// </summary>
		/// <returns> см. <see cref="ObjectMap"/></returns>
		protected override ObjectMap GetObjectMap()
		{
			ObjectMap map = new ObjectMap();
			
			map.Field(BaseCardProcess.ProcessIdProperty, "ProcessId");
			map.Reference(BaseCardProcess.ProcessKindProperty, "ProcessKind");			

			return map;
		}

        /// <summary>
        /// The Processes section id is resolved from the parent card's type on every call, since
        /// different card types place it in different sections.
        /// </summary>
        protected override Guid BuildSectionKey(ObjectBase objectInstance)
        {
            ObjectBase parent = ObjectHelper.GetParent<BaseCard>(objectInstance);
            IObjectRef objRef = ObjectContext.GetObjectRef(parent);
            sectionId = BaseCardMapper<BaseCard>.GetSectionId(objRef.Id, "Processes", PersistentStore, ObjectContext);
            // Gives Guid.Empty when the parent card's type has no Processes section or the lookup
            // failed.
            return sectionId.GetValueOrDefault();
        }
	}
}
