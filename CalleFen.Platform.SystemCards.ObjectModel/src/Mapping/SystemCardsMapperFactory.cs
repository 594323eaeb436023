/*
 * Builds a table that pairs each system-card object type with the mapper class that loads it,
 * filling it entirely in the constructor so the base factory can resolve mappers as soon as it
 * exists. Five card families are registered, each as a root card mapper followed by mappers for
 * the rows of its nested collections.
 */
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;

namespace CalleFen.Platform.SystemCards.ObjectModel.Mapping
{
	/// <summary>
	/// Предоставляет реализацию фабрики объектов преобразования для системных карточек.
	/// </summary>
	/// <pa:LocalizationTable Project="SystemCards.ObjectModel" File="Ext\Mapping\SystemCardsMapperFactory.cs"/>
	public sealed class SystemCardsMapperFactory : ObjectMapperFactory
	{
		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="SystemCardsMapperFactory"/>.
		/// </summary>
		/// <param name="context">Контекст объектов, который использует данная фабрика.</param>
		public SystemCardsMapperFactory(ObjectContext context) : base(context)
		{
			// Folder rows hold a collection of folder rows, so this one row mapper serves every
			// depth of the folder tree.
			RegisterObjectMapper(typeof(Folders), typeof(FoldersMapper));
			RegisterObjectMapper(typeof(FoldersFolder), typeof(FoldersFolderMapper));

			// Saved view groups nest groups within groups and hold views, so the group mapper and
			// view mapper together cover the whole tree.
			RegisterObjectMapper(typeof(SavedViews), typeof(SavedViewsMapper));
			RegisterObjectMapper(typeof(SavedViewsGroup), typeof(SavedViewsGroupMapper));
			RegisterObjectMapper(typeof(SavedViewsView), typeof(SavedViewsViewMapper));

			// Saved searches go three levels deep: groups hold queries and queries hold layouts,
			// each level with its own mapper.
			RegisterObjectMapper(typeof(SavedSearches), typeof(SavedSearchesMapper));
			RegisterObjectMapper(typeof(SavedSearchesGroup), typeof(SavedSearchesGroupMapper));
			RegisterObjectMapper(typeof(SavedSearchesQuery), typeof(SavedSearchesQueryMapper));
			RegisterObjectMapper(typeof(SavedSearchesQueryLayout), typeof(SavedSearchesQueryLayoutMapper));

			RegisterObjectMapper(typeof(MandatoryAccess), typeof(MandatoryAccessMapper));
			RegisterObjectMapper(typeof(MandatoryAccessAccessLevel), typeof(MandatoryAccessAccessLevelMapper));
			RegisterObjectMapper(typeof(MandatoryAccessEmployeeAccess), typeof(MandatoryAccessEmployeeAccessMapper));

			RegisterObjectMapper(typeof(Components), typeof(ComponentsMapper));
			RegisterObjectMapper(typeof(ComponentsFileGroup), typeof(ComponentsFileGroupMapper));
			RegisterObjectMapper(typeof(ComponentsFile), typeof(ComponentsFileMapper));
		}
	}
}
