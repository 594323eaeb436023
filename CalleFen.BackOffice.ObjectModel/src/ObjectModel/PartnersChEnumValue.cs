/*
 * One entry of the list held in PartnersChProperty.ChEnumValues: an integer ValueID paired with a
 * ValueName string, both stored through registered ObjectBase properties.
 */
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
	public class PartnersChEnumValue : ObjectBase
	{
		public static ObjectProperty ValueIDProperty = ObjectProperty.Register("ValueID",                typeof(int),     typeof(PartnersChEnumValue));
		public static ObjectProperty ValueNameProperty = ObjectProperty.Register("ValueName",              typeof(string),  typeof(PartnersChEnumValue));

		internal PartnersChEnumValue() { }

		internal PartnersChEnumValue(ObjectInitializationData data) : base(data) { }
		
		public int ValueID
		{
			// This is an unboxing cast, so the stored value must be a boxed int.
			get { return (int)GetValue(ValueIDProperty); }
			set { SetValue(ValueIDProperty, value); }
		}
		
		public string ValueName
		{
			get { return (string)GetValue(ValueNameProperty); }
			set { SetValue(ValueNameProperty, value); }
		}
	}
}
