/*
 * Defines an object holding a section name, an IsTable flag and two sets of int position values,
 * built on the same ObjectBase pattern. Twelve descriptors are registered in the static
 * constructor with this class as owner. Each accessor passes its descriptor to GetValue or
 * SetValue. The two sets, Left through Page and ChLeft through ChPage, match the ones
 * PartnersProperty carries.
 */
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
    /// <summary>
    /// Register is called here with PartnersTabSection as owner. LeftProperty on this class is
    /// therefore a different static field from PartnersProperty.LeftProperty, even though the names
    /// match.
    /// </summary>
    public class PartnersTabSection : ObjectBase
    {
        public static ObjectProperty SectionNameProperty;
        /// <summary>
        /// SectionName is a string and IsTable is a bool; every other descriptor in this class is
        /// int.
        /// </summary>
        public static ObjectProperty IsTableProperty;
        public static ObjectProperty LeftProperty;
        public static ObjectProperty TopProperty;
        public static ObjectProperty WidthProperty;
        public static ObjectProperty HeightProperty;
        public static ObjectProperty PageProperty;
        public static ObjectProperty ChLeftProperty;
        public static ObjectProperty ChTopProperty;
        public static ObjectProperty ChWidthProperty;
        public static ObjectProperty ChHeightProperty;
        public static ObjectProperty ChPageProperty;
        
		/// <summary>
		/// Runs once, before the type is first used, so all twelve fields are set before any
		/// accessor below reads them.
		/// </summary>
		static PartnersTabSection()
		{
		 	SectionNameProperty = ObjectProperty.Register(nameof(SectionName), typeof(string), typeof(PartnersTabSection));
		 	IsTableProperty = ObjectProperty.Register(nameof(IsTable), typeof(bool), typeof(PartnersTabSection));
		 	LeftProperty = ObjectProperty.Register(nameof(Left), typeof(int), typeof(PartnersTabSection));
		 	TopProperty = ObjectProperty.Register(nameof(Top), typeof(int), typeof(PartnersTabSection));
		 	WidthProperty = ObjectProperty.Register(nameof(Width), typeof(int), typeof(PartnersTabSection));
		 	HeightProperty = ObjectProperty.Register(nameof(Height), typeof(int), typeof(PartnersTabSection));
		 	PageProperty = ObjectProperty.Register(nameof(Page), typeof(int), typeof(PartnersTabSection));
		 	ChLeftProperty = ObjectProperty.Register(nameof(ChLeft), typeof(int), typeof(PartnersTabSection));
		 	ChTopProperty = ObjectProperty.Register(nameof(ChTop), typeof(int), typeof(PartnersTabSection));
		 	ChWidthProperty = ObjectProperty.Register(nameof(ChWidth), typeof(int), typeof(PartnersTabSection));
		 	ChHeightProperty = ObjectProperty.Register(nameof(ChHeight), typeof(int), typeof(PartnersTabSection));
		 	ChPageProperty = ObjectProperty.Register(nameof(ChPage), typeof(int), typeof(PartnersTabSection));
		}

        /// <summary>
        /// Both constructors are internal, and the data overload only forwards its argument to
        /// ObjectBase.
        /// </summary>
        internal PartnersTabSection()
        {
        }

        internal PartnersTabSection(ObjectInitializationData data) : base(data)
        {
        }
        public string SectionName
        {
            get { return (string)GetValue(SectionNameProperty); }
            set { SetValue(SectionNameProperty, value); }
        }
        public bool IsTable
        {
            get { return (bool)GetValue(IsTableProperty); }
            set { SetValue(IsTableProperty, value); }
        }
        /// <summary>
        /// The position accessors unbox to int. A boxed 120 reads back as 120, while a null or
        /// non-int stored value throws.
        /// </summary>
        public int Left
        {
            get { return (int)GetValue(LeftProperty); }
            set { SetValue(LeftProperty, value); }
        }
        public int Top
        {
            get { return (int)GetValue(TopProperty); }
            set { SetValue(TopProperty, value); }
        }
        public int Width
        {
            get { return (int)GetValue(WidthProperty); }
            set { SetValue(WidthProperty, value); }
        }
        public int Height
        {
            get { return (int)GetValue(HeightProperty); }
            set { SetValue(HeightProperty, value); }
        }
        public int Page
        {
            get { return (int)GetValue(PageProperty); }
            set { SetValue(PageProperty, value); }
        }
        /// <summary>
        /// ChLeft through ChPage use their own descriptors and are not computed from Left through
        /// Page.
        /// </summary>
        public int ChLeft
        {
            get { return (int)GetValue(ChLeftProperty); }
            set { SetValue(ChLeftProperty, value); }
        }
        public int ChTop
        {
            get { return (int)GetValue(ChTopProperty); }
            set { SetValue(ChTopProperty, value); }
        }
        public int ChWidth
        {
            get { return (int)GetValue(ChWidthProperty); }
            set { SetValue(ChWidthProperty, value); }
        }
        public int ChHeight
        {
            get { return (int)GetValue(ChHeightProperty); }
            set { SetValue(ChHeightProperty, value); }
        }
        /// <summary>
        /// ChPage is the last descriptor. A new value needs a field, a Register call and an
        /// accessor pair like this one.
        /// </summary>
        public int ChPage
        {
            get { return (int)GetValue(ChPageProperty); }
            set { SetValue(ChPageProperty, value); }
        }
    }
}
