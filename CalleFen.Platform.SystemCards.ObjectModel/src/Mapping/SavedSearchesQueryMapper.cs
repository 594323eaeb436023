using System.Collections.Generic;

using CalleFen.Platform.Cards.Constants;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;
using CalleFen.Platform.ObjectModel.Persistence;

namespace CalleFen.Platform.SystemCards.ObjectModel.Mapping
{
    /// <summary>
    /// Выполняет загрузку данных о параметрах поисковых запросов.
    /// </summary>
	/// <pa:LocalizationTable Project="SystemCards.ObjectModel" File="Ext\Mapping\SavedSearchesQueryMapper.cs"/>
    internal sealed class SavedSearchesQueryMapper : CardRowMapper<SavedSearchesQuery>
	{
		/// <summary>
        /// Инициализирует новый экземпляр класса <see cref="SavedSearchesQueryMapper"/>.
        /// </summary>
        /// <param name="context">Контекст объектов.</param>
        public SavedSearchesQueryMapper(ObjectContext context)
            : base(context)
        {
        }

		/// <summary>
        /// Возвращает информацию о вложенных объектах поисковых запросов.
		/// </summary>
        protected override ObjectMap GetObjectMap()
        {
			// Rows come from the Queries section of the Saved Search card.
			ObjectMap result = new ObjectMap
			{
				ParentObjectId = SavedSearchCard.ID,
				ObjectTypeId = SavedSearchCard.Queries.ID,
			};

			result.Field(SavedSearchesQuery.NameProperty, "Name");
			result.Field(SavedSearchesQuery.TextProperty, "Text");
			result.Field(SavedSearchesQuery.HiddenProperty, "Hidden");
			result.Field(SavedSearchesQuery.QueryFileIdProperty, "QueryFileID");

			// Layouts for each query come from the Layouts section.
			result.Collection(SavedSearchesQuery.LayoutsProperty, SavedSearchCard.Layouts.ID);

			return result;
        }

		/// <summary>
		/// Возвращает новый экземпляр объекта, который поступает на вход.
		/// </summary>
		/// <param name="data">Полное состояние объекта.</param>
		/// <returns>Экземпляр <see cref="SavedSearchesQuery"/>.</returns>
		protected override SavedSearchesQuery CreateObject(ObjectInitializationData data)
        {
			return new SavedSearchesQuery(data);
        }

		/// <summary>
		/// Загружает состояние объекта по его ссылке, используя внедренные параметры.
		/// </summary>
		/// <param name="objectRef">Ссылка на объект, который необходимо загрузить.</param>
		/// <param name="parameters">Параметры для загрузки.</param>
		/// <returns>Полное состояние загруженного объекта.</returns>
		public override SavedSearchesQuery LoadObject(
			ObjectRef<SavedSearchesQuery> objectRef,
			IDictionary<string, object> parameters)
		{
			// The session is bound after the base load so the returned query carries the current
			// user session. Both overloads do this.
			var saved = base.LoadObject(objectRef, parameters);
			saved.SetSession(ObjectContext.GetService<UserSession>());

			return saved;
		}

		/// <summary>
		/// Загружает состояние объекта по его хранилищу свойств.
		/// </summary>
		/// <param name="propertyStore">Хранилище свойств для загрузки.</param>
		/// <returns>Полное состояние загруженного объекта.</returns>
		public override SavedSearchesQuery LoadObject(PropertyStore propertyStore)
        {
			// This is the same session binding for objects loaded from a property store.
			var saved = base.LoadObject(propertyStore);
			saved.SetSession(ObjectContext.GetService<UserSession>());

			return saved;
		}
	}
}
