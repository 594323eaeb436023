/*
 * Defines an object with two string values, Name and AlternativeName, which are registered in the
 * static constructor and read and written through GetValue and SetValue.
 */
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
    public class PartnersTitle : ObjectBase
    {
        public static ObjectProperty NameProperty;
        public static ObjectProperty AlternativeNameProperty;
        
		static PartnersTitle()
		{
		 	NameProperty = ObjectProperty.Register(nameof(Name), typeof(string), typeof(PartnersTitle));
		 	AlternativeNameProperty = ObjectProperty.Register(nameof(AlternativeName), typeof(string), typeof(PartnersTitle));
		}

        internal PartnersTitle()
        {
        }

        internal PartnersTitle(ObjectInitializationData data) : base(data)
        {
        }
        public string Name
        {
            get { return (string)GetValue(NameProperty); }
            set { SetValue(NameProperty, value); }
        }
        /// <summary>
        /// Both values are strings, so a null stored value reads back as null rather than throwing.
        /// </summary>
        public string AlternativeName
        {
            get { return (string)GetValue(AlternativeNameProperty); }
            set { SetValue(AlternativeNameProperty, value); }
        }
    }
}
