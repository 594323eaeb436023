using CalleFen.Platform.Cards.Constants;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;

namespace CalleFen.Platform.SystemCards.ObjectModel.Mapping
{
    /// <summary>
    /// Выполняет загрузку данных о группах сохраненных представлений.
    /// </summary>
	/// <pa:LocalizationTable Project="SystemCards.ObjectModel" File="Ext\Mapping\SavedViewsGroupMapper.cs"/>
	internal sealed class SavedViewsGroupMapper : CardRowMapper<SavedViewsGroup>
	{
		/// <summary>
        /// Инициализирует новый экземпляр класса <see cref="SavedViewsGroupMapper"/>.
        /// </summary>
        /// <param name="context">Контекст объектов.</param>
        public SavedViewsGroupMapper(ObjectContext context)
			: base(context)
        {
        }

		/// <summary>
        /// Возвращает информацию о вложенных объектах групп сохраненных представлений.
		/// </summary>
        protected override ObjectMap GetObjectMap()
        {
			// Rows come from the Groups section of the Saved View card.
			ObjectMap result = new ObjectMap
			{
				ParentObjectId = SavedViewCard.ID,
				ObjectTypeId = SavedViewCard.Groups.ID,
			};

			result.Field(SavedViewsGroup.NameProperty, "Name");
			// Groups contain groups from the same section, so nesting can go to any depth. Views
			// hang off each group.
			result.Collection(SavedViewsGroup.GroupsProperty, SavedViewCard.Groups.ID);
			result.Collection(SavedViewsGroup.ViewsProperty, SavedViewCard.Views.ID);

			return result;
        }

		/// <summary>
		/// Возвращает новый экземпляр объекта, который поступает на вход.
		/// </summary>
		/// <param name="data">Полное состояние объекта.</param>
		/// <returns>Экземпляр <see cref="SavedViewsGroup"/>.</returns>
		protected override SavedViewsGroup CreateObject(ObjectInitializationData data)
        {
			return new SavedViewsGroup(data);
        }
	}
}
