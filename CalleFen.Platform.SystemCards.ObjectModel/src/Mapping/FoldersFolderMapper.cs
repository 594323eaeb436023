using CalleFen.Platform.Cards.Constants;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;

namespace CalleFen.Platform.SystemCards.ObjectModel.Mapping
{
    /// <summary>
    /// Выполняет загрузку данных о папках из карточки "Виртуальные папки".
    /// </summary>
	/// <pa:LocalizationTable Project="SystemCards.ObjectModel" File="Ext\Mapping\FoldersFolderMapper.cs"/>
    internal sealed class FoldersFolderMapper : DictionaryRowMapper<FoldersFolder>
	{
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="FoldersFolderMapper"/>.
        /// </summary>
        /// <param name="context">Контекст объектов.</param>
        public FoldersFolderMapper(ObjectContext context)
            : base(context)
        {
        }

        /// <summary>
        /// Возвращает информацию о вложенных объектах папок.
		/// </summary>
        protected override ObjectMap GetObjectMap()
        {
			// Rows come from the Folders section of the Folders card.
			ObjectMap result = new ObjectMap
				{
					ParentObjectId = FoldersCard.ID,
					ObjectTypeId = FoldersCard.Folders.ID,
				};

			result.Field(FoldersFolder.NameProperty, "Name");
            result.Field(FoldersFolder.TypeProperty, "Type");
            result.Field(FoldersFolder.FlagsProperty, "Flags");
            result.Field(FoldersFolder.ReferenceProperty, "RefID");
			result.Field(FoldersFolder.CreatedByProperty, "CreatedBy");
			result.Field(FoldersFolder.CreateDateProperty, "CreateDate");
			result.Field(FoldersFolder.ExtTypeIDProperty, "ExtTypeID");
            // DefaultViewID is mapped as a reference to another object, not as a plain field
            // value.
            result.Reference(FoldersFolder.DefaultViewProperty, "DefaultViewID");

			// The collection points back at the same Folders section, so folders nest to any depth
			// through this map.
			result.Collection(FoldersFolder.FoldersProperty, FoldersCard.Folders.ID);

			// Security is mapped to the folder row's own access control.
			result.Security(FoldersFolder.SecurityProperty, ObjectAccessControlType.None);

			return result;
        }

		/// <summary>
		/// Возвращает новый экземпляр объекта, который поступает на вход.
		/// </summary>
		/// <param name="data">Полное состояние объекта.</param>
		/// <returns>Экземпляр <see cref="FoldersFolder"/>.</returns>
		protected override FoldersFolder CreateObject(ObjectInitializationData data)
        {
            return new FoldersFolder(data);
        }
	}
}
