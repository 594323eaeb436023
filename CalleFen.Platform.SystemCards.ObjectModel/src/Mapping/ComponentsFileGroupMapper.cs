using CalleFen.Platform.Cards.Constants;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;

namespace CalleFen.Platform.SystemCards.ObjectModel.Mapping
{
    /// <summary>
    /// Выполняет загрузку данных о групповых объектах файлов из карточки "Файлы, входящие в компонент".
    /// </summary>
	/// <pa:LocalizationTable Project="SystemCards.ObjectModel" File="Ext\Mapping\ComponentsFileGroupMapper.cs"/>
    internal sealed class ComponentsFileGroupMapper : DictionaryRowMapper<ComponentsFileGroup>
	{
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="ComponentsFileGroupMapper"/>.
        /// </summary>
        /// <param name="context">Контекст объектов.</param>
        public ComponentsFileGroupMapper(ObjectContext context)
            : base(context)
        {
        }

        /// <summary>
        /// Возвращает информацию о вложенных объектах групповых объектов файлов.
		/// </summary>
        protected override ObjectMap GetObjectMap()
        {
			// Rows come from the FileGroups section of the Components card.
			ObjectMap result = new ObjectMap
				{
					ParentObjectId = ComponentsCard.ID,
					ObjectTypeId = ComponentsCard.FileGroups.ID,
				};

			result.Field(ComponentsFileGroup.NameProperty, "Name");
			result.Field(ComponentsFileGroup.IconProperty, "Icon");
			result.Field(ComponentsFileGroup.DescriptionProperty, "Description");
			result.Field(ComponentsFileGroup.VersionProperty, "Version");

			// Each group holds its files from the Files section as a nested collection.
			result.Collection(ComponentsFileGroup.FilesProperty, ComponentsCard.Files.ID);

			// Security is mapped to the group row's own access control.
			result.Security(ComponentsFileGroup.SecurityProperty, ObjectAccessControlType.None);

			return result;
        }

		/// <summary>
		/// Возвращает новый экземпляр объекта, который поступает на вход.
		/// </summary>
		/// <param name="data">Полное состояние объекта.</param>
		/// <returns>Экземпляр <see cref="ComponentsFileGroup"/>.</returns>
		protected override ComponentsFileGroup CreateObject(ObjectInitializationData data)
        {
            return new ComponentsFileGroup(data);
        }
	}
}
