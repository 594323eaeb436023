/*
 * Defines a dictionary card with two sections: Main, treated as a single row, and a collection of
 * categories.
 */
namespace CalleFen.BackOffice.ObjectModel
{
    using System;
	using System.Linq;
    using CalleFen.Platform.ObjectModel;

    [Serializable()]
    public class Categories : BaseDictionaryCard
    {
        public static ObjectProperty MainProperty;
        public static ObjectProperty CategoriesProperty;

        static Categories()
        {
            MainProperty = ObjectProperty.Register("Main", typeof(ObjectCollection<CategoriesMain>), typeof(Categories));
            CategoriesProperty = ObjectProperty.Register("Categories", typeof(ObjectCollection<CategoriesCategory>), typeof(Categories));
        }
        internal Categories()
			: base()
		{
		}

        internal Categories(ObjectInitializationData data)
			: base(data)
		{
		}

        /// <summary>
        /// Reading Main adds an empty CategoriesMain when the section has none, so this getter can
        /// change the card; when there are several rows, only the first is returned.
        /// </summary>
        public CategoriesMain Main
        {
            get
            {
                if (((ObjectCollection<CategoriesMain>)GetValue(MainProperty)).Count == 0)
                {
                    ((ObjectCollection<CategoriesMain>)GetValue(MainProperty)).Add(new CategoriesMain());
                }
                return ((ObjectCollection<CategoriesMain>)GetValue(MainProperty)).First();
            }
        }

        /// <summary>
        /// Returned as-is from the property store, with no row created when it is empty.
        /// </summary>
        public ObjectCollection<CategoriesCategory> CategoryCollection
        {
            get { return (ObjectCollection<CategoriesCategory>)GetValue(CategoriesProperty); }
        }
    }
}
