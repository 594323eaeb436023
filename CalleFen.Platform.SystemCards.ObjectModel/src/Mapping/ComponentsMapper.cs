using CalleFen.Platform.Cards.Constants;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;

namespace CalleFen.Platform.SystemCards.ObjectModel.Mapping
{
    /// <summary>
    /// Выполняет загрузку данных о компонентах из карточки "Файлы, входящие в компонент".
    /// </summary>
    internal sealed class ComponentsMapper : DictionaryMapper<Components>
	{
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="ComponentsMapper"/>.
        /// </summary>
        /// <param name="context">Контекст объектов.</param>
        public ComponentsMapper(ObjectContext context)
            : base(context)
        {
        }

        /// <summary>
        /// Возвращает информацию о вложенных объектах компонентов.
		/// </summary>
        protected override ObjectMap GetObjectMap()
        {
			// The root object has no ParentObjectId because it is the card itself.
			ObjectMap result = new ObjectMap
				{
					ObjectTypeId = ComponentsCard.ID
				};
				
			// The file groups section is the only collection at the root. Files are reached
			// through the groups.
			result.Collection(Components.FileGroupsProperty, ComponentsCard.FileGroups.ID);

			return result;
        }

		/// <summary>
		/// Возвращает новый экземпляр объекта, который поступает на вход.
		/// </summary>
		/// <param name="data">Полное состояние объекта.</param>
		/// <returns>Экземпляр <see cref="Components"/>.</returns>
		protected override Components CreateObject(ObjectInitializationData data)
        {
            return new Components(data);
        }
	}
}
