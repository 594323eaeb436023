using CalleFen.Platform.Cards.Constants;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;

namespace CalleFen.Platform.SystemCards.ObjectModel.Mapping
{
    /// <summary>
    /// Выполняет загрузку данных о параметрах представлений.
    /// </summary>
    internal sealed class SavedViewsMapper : CardMapper<SavedViews>
	{
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="SavedViewsMapper"/>.
        /// </summary>
        /// <param name="context">Контекст объектов.</param>
        public SavedViewsMapper(ObjectContext context)
            : base(context)
        {
        }

        /// <summary>
        /// Возвращает информацию о вложенных объектах представлений.
		/// </summary>
        protected override ObjectMap GetObjectMap()
        {
			// The root has no parent id. Only groups are attached at the top, and views are
			// reached through them.
			ObjectMap result = new ObjectMap
				{
					ObjectTypeId = SavedViewCard.ID
				};
				
			result.Collection(SavedViews.GroupsProperty, SavedViewCard.Groups.ID);

			return result;
        }

		/// <summary>
		/// Возвращает новый экземпляр объекта, который поступает на вход.
		/// </summary>
		/// <param name="data">Полное состояние объекта.</param>
		/// <returns>Экземпляр <see cref="SavedViews"/>.</returns>
		protected override SavedViews CreateObject(ObjectInitializationData data)
        {
            return new SavedViews(data);
        }
	}
}
