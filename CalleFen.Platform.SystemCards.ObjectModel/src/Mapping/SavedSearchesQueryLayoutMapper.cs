using System.Collections.Generic;

using CalleFen.Platform.Cards.Constants;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;
using CalleFen.Platform.ObjectModel.Persistence;

namespace CalleFen.Platform.SystemCards.ObjectModel.Mapping
{
    /// <summary>
    /// Выполняет загрузку данных об макетах вывода результатов запросов на поиск.
    /// </summary>
	/// <pa:LocalizationTable Project="SystemCards.ObjectModel" File="Ext\Mapping\SavedSearchesQueryLayoutMapper.cs"/>
	internal sealed class SavedSearchesQueryLayoutMapper : CardRowMapper<SavedSearchesQueryLayout>
	{
		/// <summary>
        /// Инициализирует новый экземпляр класса <see cref="SavedSearchesQueryLayoutMapper"/>.
        /// </summary>
        /// <param name="context">Контекст объектов.</param>
        public SavedSearchesQueryLayoutMapper(ObjectContext context)
            : base(context)
        {
        }

		/// <summary>
        /// Возвращает информацию о вложенных объектах макетов вывода результатов запросов на поиск.
		/// </summary>
        protected override ObjectMap GetObjectMap()
        {
			// Rows come from the Layouts section of the Saved Search card, nested under queries.
			ObjectMap result = new ObjectMap
			{
				ParentObjectId = SavedSearchCard.ID,
				ObjectTypeId = SavedSearchCard.Layouts.ID,
			};

			result.Field(SavedSearchesQueryLayout.NameProperty, "Name");
			result.Field(SavedSearchesQueryLayout.TextProperty, "Text");
			result.Field(SavedSearchesQueryLayout.LayoutFileIdProperty, "LayoutFileID");

			return result;
        }

		/// <summary>
		/// Возвращает новый экземпляр объекта, который поступает на вход.
		/// </summary>
		/// <param name="data">Полное состояние объекта.</param>
		/// <returns>Экземпляр <see cref="SavedSearchesQueryLayout"/>.</returns>
		protected override SavedSearchesQueryLayout CreateObject(ObjectInitializationData data)
        {
			return new SavedSearchesQueryLayout(data);
		}

		/// <summary>
		/// Загружает состояние объекта по его ссылке, используя внедренные параметры.
		/// </summary>
		/// <param name="objectRef">Ссылка на объект, который необходимо загрузить.</param>
		/// <param name="parameters">Параметры для загрузки.</param>
		/// <returns>Полное состояние загруженного объекта.</returns>
		public override SavedSearchesQueryLayout LoadObject(
			ObjectRef<SavedSearchesQueryLayout> objectRef,
			IDictionary<string, object> parameters)
		{
			// The session is bound after the base load so the returned layout carries the current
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
		public override SavedSearchesQueryLayout LoadObject(PropertyStore propertyStore)
        {
			// This is the same session binding for objects loaded from a property store.
			var saved = base.LoadObject(propertyStore);
			saved.SetSession(ObjectContext.GetService<UserSession>());

			return saved;
		}
	}
}
