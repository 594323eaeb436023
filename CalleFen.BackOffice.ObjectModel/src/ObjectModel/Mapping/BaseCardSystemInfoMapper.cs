namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	using System;
	using System.Collections.Generic;

	using CalleFen.Platform.ObjectModel;
	using CalleFen.Platform.ObjectModel.Mapping;

	/// <summary>
	/// Маппер строки в секции "Системная информация".
	/// </summary>
	public class BaseCardSystemInfoMapper : BaseCardSectionRowMapper<BaseCardSystemInfo>
	{
		private Guid? sectionId;

		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="context">Контекст объекта.</param>
		public BaseCardSystemInfoMapper(ObjectContext context)
			: base(context)
		{
		}
		/// <summary>
		/// Cоздать экземпляр объекта из данных хранилища.
		/// </summary>
		/// <param name="data">Данные для создания объекта.</param>
		/// <returns>Экземпляр объекта.</returns>
		protected override BaseCardSystemInfo CreateObject(ObjectInitializationData data)
		{
			return new BaseCardSystemInfo(data);
		}

		/// <summary>
		/// Получить представление объекта.
		/// </summary>
		/// <returns>Представление объекта.</returns>
        protected override ObjectMap GetObjectMap()
        {
			var map = new ObjectMap();
			// Kind and State are declared statically, so the dynamic field pass reuses these
			// properties instead of creating new ones.
			map.Reference(BaseCardSystemInfo.CardKindProperty, "Kind");
			map.Reference(BaseCardSystemInfo.StateProperty, "State");
            return map;
        }

        /// <summary>
        /// Получить идентификатор типа секции карточки.
        /// </summary>
        /// <param name="objectInstance">Объект.</param>
        /// <returns>Идентификатор типа секции карточки.</returns>
        protected override Guid BuildSectionKey(ObjectBase objectInstance)
        {
			ObjectBase card = objectInstance.GetParent<BaseCard>();
			var cardRef = this.ObjectContext.GetObjectRef(card);
			// The section id is looked up by the card's id and the section name "System" rather
			// than taken from the row's parent collection.
			this.sectionId = BaseCardMapper<BaseCard>.GetSectionId(cardRef.Id, "System", this.PersistentStore, this.ObjectContext);
			// A missing section yields an empty id, which makes CreateObject return null.
			return this.sectionId.GetValueOrDefault();
        }
	}
}
