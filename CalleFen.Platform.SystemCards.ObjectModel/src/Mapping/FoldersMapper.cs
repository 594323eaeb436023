using CalleFen.Platform.Cards.Constants;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;

namespace CalleFen.Platform.SystemCards.ObjectModel.Mapping
{
    /// <summary>
    /// Выполняет загрузку данных о папках из карточки "Виртуальные папки".
    /// </summary>
    internal sealed class FoldersMapper : DictionaryMapper<Folders>
	{
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="FoldersMapper"/>.
        /// </summary>
        /// <param name="context">Контекст объектов.</param>
        public FoldersMapper(ObjectContext context)
            : base(context)
        {
        }

        /// <summary>
        /// Возвращает информацию о вложенных объектах папок.
		/// </summary>
        protected override ObjectMap GetObjectMap()
        {
			// The root has no parent id. Only top-level folders are attached here, and deeper ones
			// come through FoldersFolderMapper.
			ObjectMap result = new ObjectMap
				{
					ObjectTypeId = FoldersCard.ID
				};
				
			result.Collection(Folders.FoldersProperty, FoldersCard.Folders.ID);

			return result;
        }

		/// <summary>
		/// Возвращает новый экземпляр объекта, который поступает на вход.
		/// </summary>
		/// <param name="data">Полное состояние объекта.</param>
		/// <returns>Экземпляр <see cref="Folders"/>.</returns>
		protected override Folders CreateObject(ObjectInitializationData data)
        {
            return new Folders(data);
        }
	}
}
