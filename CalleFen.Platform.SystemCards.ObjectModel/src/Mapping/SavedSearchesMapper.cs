using CalleFen.Platform.Cards.Constants;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;

namespace CalleFen.Platform.SystemCards.ObjectModel.Mapping
{
    /// <summary>
    /// Выполняет загрузку данных о параметрах поисковых запросов.
    /// </summary>
    internal sealed class SavedSearchesMapper : CardMapper<SavedSearches>
	{
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="SavedSearchesMapper"/>.
        /// </summary>
        /// <param name="context">Контекст объектов.</param>
        public SavedSearchesMapper(ObjectContext context)
            : base(context)
        {
        }

        /// <summary>
        /// Возвращает информацию о вложенных объектах поисковых запросов.
		/// </summary>
        protected override ObjectMap GetObjectMap()
        {
			// The root has no parent id. Only groups are attached at the top, and queries are
			// reached through them.
			ObjectMap result = new ObjectMap
				{
					ObjectTypeId = SavedSearchCard.ID
				};
				
			result.Collection(SavedSearches.GroupsProperty, SavedSearchCard.Groups.ID);

			return result;
        }

		/// <summary>
		/// Возвращает новый экземпляр объекта, который поступает на вход.
		/// </summary>
		/// <param name="data">Полное состояние объекта.</param>
		/// <returns>Экземпляр <see cref="SavedSearches"/>.</returns>
		protected override SavedSearches CreateObject(ObjectInitializationData data)
        {
            return new SavedSearches(data);
        }
	}
}
