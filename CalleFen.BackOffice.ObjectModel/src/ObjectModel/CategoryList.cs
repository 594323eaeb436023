/*
 * Defines a card that holds a list of category references in its Categories section.
 */
namespace CalleFen.BackOffice.ObjectModel
{
    using System;
    using CalleFen.Platform.ObjectModel;

    [Serializable()]
    public class CategoryList : BaseCard
    {
        public static ObjectProperty CategoriesProperty;

        static CategoryList()
        {
            CategoriesProperty = ObjectProperty.Register("Categories", typeof(ObjectCollection<CategoryListCategory>), typeof(CategoryList));
        }
        internal CategoryList()
			: base()
		{
		}

        internal CategoryList(ObjectInitializationData data)
			: base(data)
		{
		}

        public ObjectCollection<CategoryListCategory> Categories
        {
            get { return (ObjectCollection<CategoryListCategory>)GetValue(CategoriesProperty); }
            set { SetValue(CategoriesProperty, value); }
        }

        /// <summary>
        /// Overrides the base card's system info with null, so code that reads SystemInfo on a
        /// general card must handle a null row for this type.
        /// </summary>
        public override BaseCardSystemInfo SystemInfo
        {
            get
            {
				return null;
            }
        }

        /// <summary>
        /// Likewise returns null instead of a process collection.
        /// </summary>
        public override ObjectCollection<BaseCardProcess> Processes
        {
            get
            {
				return null;
            }
        }
    }
}
