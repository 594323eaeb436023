using System.Collections.Generic;
using CalleFen.Platform.Cards.Constants;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;
using CalleFen.Platform.ObjectModel.Persistence;

namespace CalleFen.Platform.SystemCards.ObjectModel.Mapping
{
	/// <summary>
    /// Выполняет загрузку данных о представлениях.
	/// </summary>
	/// <pa:LocalizationTable Project="SystemCards.ObjectModel" File="Ext\Mapping\SavedViewsViewMapper.cs"/>
	public sealed class SavedViewsViewMapper : CardRowMapper<SavedViewsView>
	{
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="SavedViewsViewMapper"/>.
        /// </summary>
        /// <param name="context">Контекст объектов.</param>
        public SavedViewsViewMapper(ObjectContext context)
			: base(context)
        {
        }

        /// <summary>
        /// Возвращает информацию о вложенных объектах представлений.
		/// </summary>
        protected override ObjectMap GetObjectMap()
        {
			// Rows come from the Views section of the Saved View card.
			ObjectMap result = new ObjectMap
			{
				ParentObjectId = SavedViewCard.ID,
				ObjectTypeId = SavedViewCard.Views.ID,
			};

			result.Field(SavedViewsView.NameProperty, "Name");
			result.Field(SavedViewsView.HiddenProperty, "Hidden");
			result.Field(SavedViewsView.TextProperty, "Text");
			result.Field(SavedViewsView.ViewFileIdProperty, "ViewFileID");

			return result;
        }

		/// <summary>
		/// Возвращает новый экземпляр объекта, который поступает на вход.
		/// </summary>
		/// <param name="data">Полное состояние объекта.</param>
		/// <returns>Экземпляр <see cref="SavedViewsView"/>.</returns>
		protected override SavedViewsView CreateObject(ObjectInitializationData data)
        {
            return new SavedViewsView(data);
        }

		/// <summary>
		/// Загружает состояние объекта по его ссылке, используя внедренные параметры.
		/// </summary>
		/// <param name="objectRef">Ссылка на объект, который необходимо загрузить.</param>
		/// <param name="parameters">Параметры для загрузки.</param>
		/// <returns>Полное состояние загруженного объекта.</returns>
		public override SavedViewsView LoadObject(
			ObjectRef<SavedViewsView> objectRef,
			IDictionary<string, object> parameters)
		{
			// The session is bound after the base load so the returned view carries the current
			// user session. Both overloads do this, so the loading path makes no difference.
			var saved = base.LoadObject(objectRef, parameters);
			saved.SetSession(ObjectContext.GetService<UserSession>());

			return saved;
		}

		/// <summary>
		/// Загружает состояние объекта по его хранилищу свойств.
		/// </summary>
		/// <param name="propertyStore">Хранилище свойств для загрузки.</param>
		/// <returns>Полное состояние загруженного объекта.</returns>
		public override SavedViewsView LoadObject(PropertyStore propertyStore)
        {
			// This is the same session binding for objects loaded from a property store.
			var saved = base.LoadObject(propertyStore);
			saved.SetSession(ObjectContext.GetService<UserSession>());

			return saved;
		}
	}
}
