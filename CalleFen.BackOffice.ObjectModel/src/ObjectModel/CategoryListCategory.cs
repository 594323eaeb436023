/*
 * Defines a section row of the category list card that points to one CategoriesCategory.
 */
namespace CalleFen.BackOffice.ObjectModel
{
    using System;
    using System.ComponentModel;
    using CalleFen.Platform.ObjectModel;

    [Serializable()]
    public class CategoryListCategory : BaseCardSectionRow
    {
        public static ObjectProperty CategoryProperty;

        static CategoryListCategory()
        {
            CategoryProperty = ObjectProperty.Register("Category", typeof(CategoriesCategory), typeof(CategoryListCategory));
        }
        internal CategoryListCategory()
			: base()
		{
		}

        internal CategoryListCategory(ObjectInitializationData data)
			: base(data)
		{
		}

        public CalleFen.BackOffice.ObjectModel.CategoriesCategory Category
        {
            // Uses as rather than a cast, so a missing value, or one of another type, reads as
            // null instead of throwing.
            get { return GetValue(CategoryProperty) as CategoriesCategory; }
            set { SetValue(CategoryProperty, value); }
        }
    }
}
