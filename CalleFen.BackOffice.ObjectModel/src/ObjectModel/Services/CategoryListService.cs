/*
 * Creates category lists registered with the context and links categories into them, wrapping each
 * category in a link object held by the list.
 */
using CalleFen.Platform;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel.Services
{
	[Implementation(typeof(ICategoryListService))]
	[DependsOnServiceAttribute(typeof(CategoryList))]
	[DependsOnServiceAttribute(typeof(CategoryListCategory))]
	internal sealed class CategoryListService : ContextService, ICategoryListService
	{
		#region ICategoryListService Members

		public CategoryList CreateCategoryList()
		{
			CategoryList categoryList = new CategoryList();
			// The list is registered with the context as soon as it is created.
			Context.AddObject(categoryList);

			return categoryList;
		}

		public CategoryListCategory AddCategory(CategoryList categoryList, CategoriesCategory category)
		{
			// Both arguments are checked before the link object is built, so a null argument
			// leaves the list unchanged.
			if (categoryList == null)
				throw Error.ArgumentNull("categoryList");

			if (category == null)
				throw Error.ArgumentNull("category");

			// The link object is not added to the context here; it is only added to the list's
			// collection.
			var categoryListCategory = new CategoryListCategory { Category = category };

			categoryList.Categories.Add(categoryListCategory);

			return categoryListCategory;
		}

		#endregion
	}
}
