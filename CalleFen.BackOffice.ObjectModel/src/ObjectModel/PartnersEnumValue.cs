/*
 * Holds a numeric ID and its display name as a pair. Both are stored through ObjectProperty keys
 * registered once in the static constructor and read back with casts to int and string.
 */
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
	public class PartnersEnumValue : ObjectBase
	{
		public static ObjectProperty ValueIDProperty;
		public static ObjectProperty ValueNameProperty;

		static PartnersEnumValue()
		{
			ValueIDProperty = ObjectProperty.Register("ValueID", typeof(int), typeof(PartnersEnumValue));
			ValueNameProperty = ObjectProperty.Register("ValueName", typeof(string), typeof(PartnersEnumValue));
		}

		internal PartnersEnumValue()
		{
		}

		internal PartnersEnumValue(ObjectInitializationData data) : base(data)
		{
		}

		public int ValueID
		{
			get
			{
				// Cast back to int, so the stored value must be a boxed int.
				return (int)this.GetValue(ValueIDProperty);
			}
			set
			{
				this.SetValue(ValueIDProperty, value);
			}
		}

		public string ValueName
		{
			get
			{
				return (string)this.GetValue(ValueNameProperty);
			}
			set
			{
				this.SetValue(ValueNameProperty, value);
			}
		}
	}
}
