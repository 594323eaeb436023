using CalleFen.Workflow.Attributes;
using CalleFen.Workflow.Enums;

namespace CalleFen.BackOffice.ObjectModel.Services
{
	/// <summary>
	/// Управляет свойствами списка значений, который может быть привязан к одному или нескольким полям карточки, для выбора значений с помощью системного справочника категорий..
	/// </summary>
	/// <remarks>Интерфейс предназначен для выполнения системной настройки карточек и не требует большого внимания при
	/// проектировании прикладного решения. Все выполняемые интерфейсом действия используются при настройке карточек через пользовательский интерфейс,
	/// поэтому возникает необходимость выполнения их из кода прикладной задачи.</remarks>
	public interface ICategoryListService
	{
		#region Списки категорий

		/// <summary>
		/// Создает новый список категорий.
		/// </summary>
		CategoryList CreateCategoryList();

		/// <summary>
		/// Добавляет категорию в список.
		/// </summary>
		/// <param name="categoryList">Список категорий.</param>
		/// <param name="category">Категория.</param>
		CategoryListCategory AddCategory(CategoryList categoryList, CategoriesCategory category);
		#endregion
	}
}
