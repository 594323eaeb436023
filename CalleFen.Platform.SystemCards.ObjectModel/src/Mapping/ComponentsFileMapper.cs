using CalleFen.Platform.Cards.Constants;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;

namespace CalleFen.Platform.SystemCards.ObjectModel.Mapping
{
    /// <summary>
    /// Выполняет загрузку данных о файлах из карточки "Файлы, входящие в компонент".
    /// </summary>
	/// <pa:LocalizationTable Project="SystemCards.ObjectModel" File="Ext\Mapping\ComponentsFileMapper.cs"/>
    internal sealed class ComponentsFileMapper : DictionaryRowMapper<ComponentsFile>
	{
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="ComponentsFileMapper"/>.
        /// </summary>
        /// <param name="context">Контекст объектов.</param>
        public ComponentsFileMapper(ObjectContext context)
            : base(context)
        {
        }

        /// <summary>
        /// Возвращает информацию о вложенных объектах файлов.
		/// </summary>
        protected override ObjectMap GetObjectMap()
        {
			// Rows come from the Files section of the Components card. This mapper defines no
			// nested collections or security, so each file is a leaf.
			ObjectMap result = new ObjectMap
				{
					ParentObjectId = ComponentsCard.ID,
					ObjectTypeId = ComponentsCard.Files.ID,
				};

			result.Field(ComponentsFile.FileIdProperty, "FileId");
			result.Field(ComponentsFile.VersionProperty, "Version");
			result.Field(ComponentsFile.CreateDateProperty, "CreateDate");
			result.Field(ComponentsFile.ChangeDateProperty, "ChangeDate");
			result.Field(ComponentsFile.FileNameProperty, "FileName");

			return result;
        }

		/// <summary>
		/// Возвращает новый экземпляр объекта, который поступает на вход.
		/// </summary>
		/// <param name="data">Полное состояние объекта.</param>
		/// <returns>Экземпляр <see cref="ComponentsFile"/>.</returns>
		protected override ComponentsFile CreateObject(ObjectInitializationData data)
        {
            return new ComponentsFile(data);
        }
	}
}
