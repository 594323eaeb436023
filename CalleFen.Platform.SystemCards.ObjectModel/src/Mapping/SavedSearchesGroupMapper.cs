using CalleFen.Platform.Cards.Constants;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;

namespace CalleFen.Platform.SystemCards.ObjectModel.Mapping
{
    /// <summary>
    /// Выполняет загрузку данных о группах сохраненных поисков <see cref="T:CalleFen.Platform.SystemCards.ObjectModel.SavedSearchesGroup"/>.
    /// </summary>
	/// <pa:LocalizationTable Project="SystemCards.ObjectModel" File="Ext\Mapping\SavedSearchesGroupMapper.cs"/>
	internal sealed class SavedSearchesGroupMapper : CardRowMapper<SavedSearchesGroup>
	{
		/// <summary>
        /// Инициализирует новый экземпляр класса <see cref="SavedSearchesGroupMapper"/>.
        /// </summary>
        /// <param name="context">Контекст объектов.</param>
        public SavedSearchesGroupMapper(ObjectContext context)
			: base(context)
        {
        }

		/// <summary>
        /// Возвращает информацию о вложенных объектах групп сохраненных поисков.
		/// </summary>
        protected override ObjectMap GetObjectMap()
        {
			// Rows come from the Groups section of the Saved Search card.
			ObjectMap result = new ObjectMap
			{
				ParentObjectId = SavedSearchCard.ID,
				ObjectTypeId = SavedSearchCard.Groups.ID,
			};

			result.Field(SavedSearchesGroup.NameProperty, "Name");
			// Groups contain groups from the same section, so nesting can go to any depth. Queries
			// hang off each group.
			result.Collection(SavedSearchesGroup.GroupsProperty, SavedSearchCard.Groups.ID);
			result.Collection(SavedSearchesGroup.QueriesProperty, SavedSearchCard.Queries.ID);

			return result;
        }

		/// <summary>
		/// Возвращает новый экземпляр объекта, который поступает на вход.
		/// </summary>
		/// <param name="data">Полное состояние объекта.</param>
		/// <returns>Экземпляр <see cref="SavedSearchesGroup"/>.</returns>
		protected override SavedSearchesGroup CreateObject(ObjectInitializationData data)
        {
			return new SavedSearchesGroup(data);
        }
	}
}
