/*
 * Holds a single Name string in the ObjectBase property store, keyed by NameProperty, which the
 * static constructor registers before any instance exists.
 */
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
	public class PartnersOrgType : ObjectBase
	{
		public static ObjectProperty NameProperty;

		static PartnersOrgType()
		{
			NameProperty = ObjectProperty.Register("Name", typeof(string), typeof(PartnersOrgType));
		}

		/// <summary>
		/// создает новый объект в коллекции
		/// </summary>
		internal PartnersOrgType()
		{
		}

		internal PartnersOrgType(ObjectInitializationData data) : base(data)
		{
		}

		public string Name
		{
			get
			{
				return (string)this.GetValue(NameProperty);
			}
			set
			{
				this.SetValue(NameProperty, value);
			}
		}
	}
}
