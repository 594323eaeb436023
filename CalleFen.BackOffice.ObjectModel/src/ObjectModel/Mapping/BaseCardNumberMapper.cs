using System;

using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;

using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.BackOffice.ObjectModel.Mapping;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	/// <summary>
	/// Маппер для строкового раздела "Нумерация"
	/// </summary>

	public class BaseCardNumberMapper : BaseCardSectionRowMapper<BaseCardNumber>
	{
		private Guid? sectionId;

		/// <summary>
		/// Создает экземпляр маппера
		/// </summary>
		/// <param name="context">Контекст объектов, в котором работает маппер</param>
		public BaseCardNumberMapper(ObjectContext context) : base(context)
		{
		}

		/// <summary>
		/// Создает экземпляр строкового раздела "Нумерация"
		/// </summary>
		/// <param name="data"> см. <see cref="ObjectInitializationData"/></param>
		/// <returns> см. <see cref="BaseCardNumber"/></returns>
		protected override BaseCardNumber CreateObject(ObjectInitializationData data)
		{
			return new BaseCardNumber(data);
		}

		/// <summary>
		/// Возвращает описание отображения объекта
		/// </summary>
		/// <returns> см. <see cref="ObjectMap"/></returns>
		protected override ObjectMap GetObjectMap()
		{
			ObjectMap map = new ObjectMap();
			
			map.Field(BaseCardNumber.NumberProperty, "Number");
			map.Field(BaseCardNumber.NumericPartProperty, "NumericPart");			

			return map;
		}

        /// <summary>
        /// The Numbers section id depends on the parent card's type, so it is looked up from the
        /// parent on each call rather than fixed in the map.
        /// </summary>
        protected override Guid BuildSectionKey(ObjectBase objectInstance)
        {
            ObjectBase parent = ObjectHelper.GetParent<BaseCard>(objectInstance);
            IObjectRef objRef = ObjectContext.GetObjectRef(parent);
            sectionId = BaseCardMapper<BaseCard>.GetSectionId(objRef.Id, "Numbers", PersistentStore, ObjectContext);
            // Gives Guid.Empty when the parent card's type has no Numbers section or the lookup
            // failed.
            return sectionId.GetValueOrDefault();
        }        
	}
}
