/*
 * Defines a row that links a category to another CategoriesCategory through a single reference
 * property.
 */
namespace CalleFen.BackOffice.ObjectModel
{
    using System;
    using System.ComponentModel;
    using CalleFen.Platform.ObjectModel;

    [Serializable()]
    public class CategoriesLinkedCategory : ObjectBase
    {
        public static ObjectProperty CategoryIDProperty;

        static CategoriesLinkedCategory()
        {
            // Registered under the name "Category" although the static field is named
            // CategoryIDProperty; the stored value is the category object itself, not an id.
            CategoryIDProperty = ObjectProperty.Register("Category", typeof(CategoriesCategory), typeof(CategoriesLinkedCategory));
        }
        internal CategoriesLinkedCategory()
			: base()
		{
		}

        internal CategoriesLinkedCategory(ObjectInitializationData data)
			: base(data)
		{
		}

        public CalleFen.BackOffice.ObjectModel.CategoriesCategory Category
        {
            get { return (CalleFen.BackOffice.ObjectModel.CategoriesCategory)GetValue(CategoryIDProperty); }
            set { SetValue(CategoryIDProperty, value); }
        }
    }
}
