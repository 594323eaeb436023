using System.Collections.Generic;
using CalleFen.BackOffice.ObjectModel.Services.Entities;
using CalleFen.Workflow.Attributes;
using CalleFen.Workflow.Enums;

namespace CalleFen.BackOffice.ObjectModel.Services
{
	/// <summary>
	/// Управляет свойствами системного справочника категорий.
	/// </summary>
	/// <remarks>Интерфейс предназначен для выполнения системной настройки справочника и создания потоков процессов.</remarks>
	public interface ICategoriesService
	{
		#region Категории

		/// <summary>
		/// Добавляет в справочник новую категорию.
		/// </summary>
		/// <param name="parentCategory">Родительская категория.</param>
		CategoriesCategory AddCategory(CategoriesCategory parentCategory);

		/// <summary>
		/// Переименовывает категорию.
		/// </summary>
		/// <param name="category">Переименовываемая категория.</param>
		/// <param name="name">Новое имя категории.</param>
		void RenameCategory(CategoriesCategory category, string name);

		/// <summary>
		/// Удаляет категорию.
		/// </summary>
		/// <param name="category">Удаляемая категория.</param>
		/// <remarks>При удалении категории перестанут работать ссылочные категории и перестанут отображаться карточки документов.</remarks>
		void DeleteCategory(CategoriesCategory category);


		/// <summary>
		/// Удаляет все папки для категорий.
		/// </summary>
		void DeleteAllFolders();

		/// <summary>
		/// Изменяет ссылочные категории.
		/// </summary>
		/// <param name="category">Изменяемая категория.</param>
		/// <param name="addedLinkedCategories">Список добавляемых ссылочных категорий.</param>
		/// <param name="deletedLinkedCategories">Список удаляемых ссылочных категорий.</param>
		void ChangeLinkedCategories(CategoriesCategory category, IEnumerable<CategoriesCategory> addedLinkedCategories, IEnumerable<CategoriesCategory> deletedLinkedCategories);

		/// <summary>
		/// Перестраивает папки категорий.
		/// </summary>
		/// <param name="manager">Менеджер длительных операций.</param>
		void RebuildFolders(ILongProcessManager manager);

		/// <summary>
		/// Вставляет копию заданной категории.
		/// </summary>
		/// <param name="parentCategory">Родительская категория.</param>
		/// <param name="categoryToCopy">Копируемая категория.</param>
		CategoriesCategory PasteCategory(CategoriesCategory parentCategory, CategoriesCategory categoryToCopy);

		/// <summary>
		/// Определяет, можно ли перемещать категорию.
		/// </summary>
		/// <param name="parentCategory">Категория родитель.</param>
		/// <param name="category">Категория.</param>
		bool CanMoveCategory(CategoriesCategory parentCategory, CategoriesCategory category);

		/// <summary>
		/// Перемещает категорию на новое место.
		/// </summary>
		/// <param name="parentCategory">Родительская категория.</param>
		/// <param name="categoryToMove">Перемещаемая категория.</param>
		bool MoveCategory(CategoriesCategory parentCategory, CategoriesCategory categoryToMove);

		/// <summary>
		/// Ищет категорию по имени.
		/// </summary>
		/// <param name="parentCategory">Корневая категория для поиска.</param>
		/// <param name="name">Имя категории.</param>
		CategoriesCategory FindCategoryByName(CategoriesCategory parentCategory, string name);

		/// <summary>
		/// Существует ли категория с таким же именем.
		/// </summary>
		/// <param name="category">Проверяемая категория.</param>
		/// <param name="name">Проверяемое имя категории.</param>
		bool OtherCategoryWithSameNameExists(CategoriesCategory category, string name);

		/// <summary>
		/// Проверяет, занята ли дочерняя категорию заблокированна.
		/// </summary>
		/// <param name="category">Категория.</param>
		bool IsCategoryChildLockedByAnotherUser(CategoriesCategory category);

		/// <summary>
		/// Проверяет, занята ли зависимая категория заблокированна.
		/// </summary>
		/// <param name="category">Категория.</param>
		bool IsDependentCategoryLockedbyAnotherUser(CategoriesCategory category);

		/// <summary>
		/// Устанавливает все ссылки на категорию недоступными.
		/// </summary>
		/// <param name="category"></param>
		void PropagateNotAvailable(CategoriesCategory category);
		#endregion
	}
}
