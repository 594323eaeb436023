/*
 * Defines the single main row of the categories card, which holds the Guid of the root folder.
 */
namespace CalleFen.BackOffice.ObjectModel
{
    using System;
    using System.ComponentModel;
    using CalleFen.Platform.ObjectModel;

    [Serializable()]
    public class CategoriesMain : ObjectBase
    {
        public static ObjectProperty RootFolderRefProperty;

        static CategoriesMain()
        {
            RootFolderRefProperty = ObjectProperty.Register("RootFolderRef", typeof(Guid), typeof(CategoriesMain));
        }
        internal CategoriesMain()
			: base()
		{
		}

        internal CategoriesMain(ObjectInitializationData data)
			: base(data)
		{
		}

        /// <summary>
        /// Hidden from designers and property grids by Browsable(false), but still read and written
        /// like the other properties.
        /// </summary>
        [Browsable(false)]
        public System.Guid RootFolderRef
        {
            get { return (System.Guid)GetValue(RootFolderRefProperty); }
            set { SetValue(RootFolderRefProperty, value); }
        }
    }
}
