/*
 * StaffAddresse holds an address type and four text parts: zip code, city, street address and
 * country. All five values are stored through registered properties. ToString joins the non-empty
 * text parts into one line.
 */
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
	public class StaffAddresse : ObjectBase
	{
		public static ObjectProperty AddressTypeProperty;
		public static ObjectProperty ZipCodeProperty;
		public static ObjectProperty CityProperty;
		public static ObjectProperty AddressProperty;
		public static ObjectProperty CountryProperty;
		
		static StaffAddresse()
		{
			// AddressType is registered with the enum type, so its getter casts the stored value
			// back to StaffAddresseAddressType.
			AddressTypeProperty = ObjectProperty.Register("AddressType", typeof(StaffAddresseAddressType), typeof(StaffAddresse));
			ZipCodeProperty = ObjectProperty.Register("ZipCode", typeof(string), typeof(StaffAddresse));
			CityProperty = ObjectProperty.Register("City", typeof(string), typeof(StaffAddresse));
			AddressProperty = ObjectProperty.Register("Address", typeof(string), typeof(StaffAddresse));
			CountryProperty = ObjectProperty.Register("Country", typeof(string), typeof(StaffAddresse));
		}

		internal StaffAddresse()
		{
		}
		
		internal StaffAddresse(ObjectInitializationData data)
			:base(data)
		{
		}

		public StaffAddresseAddressType AddressType
		{
			get { return (StaffAddresseAddressType)GetValue(AddressTypeProperty); }
			set { SetValue(AddressTypeProperty, value); }
		}

		public string ZipCode
		{
			get { return (string)GetValue(ZipCodeProperty); }
			set { SetValue(ZipCodeProperty, value); }
		}

		public string City
		{
			get { return (string)GetValue(CityProperty); }
			set { SetValue(CityProperty, value); }
		}

		public string Address
		{
			get { return (string)GetValue(AddressProperty); }
			set { SetValue(AddressProperty, value); }
		}

		public string Country
		{
			get { return (string)GetValue(CountryProperty); }
			set { SetValue(CountryProperty, value); }
		}

		/// <summary>
		/// The parts are appended in a fixed order: zip code, city, address, country. Null or empty
		/// parts are skipped, and ", " is added only when text is already present, so no separator
		/// leads or doubles. For example, ZipCode "101", empty City, Address "Main 5" and Country
		/// "X" give "101, Main 5, X". If every part is empty, the result is an empty string.
		/// </summary>
		public override string ToString()
		{
			var res = string.Empty;

			if (!string.IsNullOrEmpty(ZipCode))
				res += ZipCode;

			if (!string.IsNullOrEmpty(City))
			{
				if (!string.IsNullOrEmpty(res))
					res += ", ";

				res += City;
			}

			if (!string.IsNullOrEmpty(Address))
			{
				if (!string.IsNullOrEmpty(res))
					res += ", ";

				res += Address;
			}

			if (!string.IsNullOrEmpty(Country))
			{
				if (!string.IsNullOrEmpty(res))
					res += ", ";

				res += Country;
			}
			

			return res;
		}
	}
}
