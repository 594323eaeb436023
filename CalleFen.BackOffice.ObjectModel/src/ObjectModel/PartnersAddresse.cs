/*
 * One address row, with an address type and four text parts, each kept under a registered
 * ObjectProperty and read through GetValue. ToString joins the non-empty text parts into one
 * comma-separated line. The address type plays no part in that text.
 */
using System;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Search;

namespace CalleFen.BackOffice.ObjectModel
{
    /// <summary>
    /// ????? ???? "??????" ???????? ???????? ? ????????????
    /// </summary>
    public class PartnersAddresse : ObjectBase
    {
        #region Static properties

        /// <summary>
        /// ???????? "??? ??????"
        /// </summary>
        public static ObjectProperty AddressTypeProperty =
            ObjectProperty.Register("AddressType", typeof(PartnersAddresseAddressType), typeof(PartnersAddresse));

        /// <summary>
        /// ???????? "??????"
        /// </summary>
        public static ObjectProperty ZipCodeProperty =
            ObjectProperty.Register("ZipCode", typeof(String), typeof(PartnersAddresse));

        /// <summary>
        /// ???????? "?????"
        /// </summary>
        public static ObjectProperty CityProperty =
            ObjectProperty.Register("City", typeof(String), typeof(PartnersAddresse));

        /// <summary>
        /// ???????? "?????"
        /// </summary>
        public static ObjectProperty AddressProperty =
            ObjectProperty.Register("Address", typeof(String), typeof(PartnersAddresse));

        /// <summary>
        /// ???????? "??????"
        /// </summary>
        public static ObjectProperty CountryProperty =
            ObjectProperty.Register("Country", typeof(String), typeof(PartnersAddresse));

        #endregion

        #region Constructors

        /// <summary>
        /// ?????????????? ????? ???? "??????" ???????? ???????? ? ????????????
        /// </summary>
        public PartnersAddresse()
            : base()
        {
        }

        /// <summary>
        /// Builds the address from ObjectInitializationData through ObjectBase only.
        /// </summary>
        internal PartnersAddresse(ObjectInitializationData data)
            : base(data)
        {
        }
        #endregion

        #region Properties

        #region AddressType property

        /// <summary>
        /// ???????? "??? ??????"
        /// </summary>
        public PartnersAddresseAddressType AddressType
        {
            // Read with a direct cast to PartnersAddresseAddressType. It is stored alongside the
            // text parts, but ToString ignores it.
            get { return (PartnersAddresseAddressType)GetValue(AddressTypeProperty); }
            set { SetValue(AddressTypeProperty, value); }
        }

        #endregion

        #region ZipCode property

        /// <summary>
        /// ???????? "??????"
        /// </summary>
        public String ZipCode
        {
            // ZipCode is the first part of the ToString line whenever it is non-empty.
            get { return (String)GetValue(ZipCodeProperty); }
            set { SetValue(ZipCodeProperty, value); }
        }

        #endregion

        #region City property

        /// <summary>
        /// ???????? "?????"
        /// </summary>
        public String City
        {
            // City comes second in the ToString line.
            get { return (String)GetValue(CityProperty); }
            set { SetValue(CityProperty, value); }
        }

        #endregion

        #region Address property

        /// <summary>
        /// ???????? "?????"
        /// </summary>
        public String Address
        {
            // Address comes third in the ToString line.
            get { return (String)GetValue(AddressProperty); }
            set { SetValue(AddressProperty, value); }
        }

        #endregion

        #region Country property

        /// <summary>
        /// ???????? "??????"
        /// </summary>
        public String Country
        {
            // Country comes last in the ToString line.
            get { return (String)GetValue(CountryProperty); }
            set { SetValue(CountryProperty, value); }
        }
        #endregion

        #endregion

        /// <summary>
        /// Builds the display line in the fixed order ZipCode, City, Address, Country, skipping any
        /// part that is null or empty.
        /// </summary>
        public override string ToString()
        {
            // Starts as an empty string, so with every part missing the method returns
            // string.Empty rather than null.
            string result = string.Empty;
            // IsNullOrEmpty does not treat whitespace as empty. A part made only of spaces is
            // therefore kept and gets a separator of its own.
            if (!string.IsNullOrEmpty(this.ZipCode))
                result += this.ZipCode;

            if (!string.IsNullOrEmpty(this.City))
            {
                // A separator is added only when result already holds text, so the line never
                // starts with a comma and skipped parts leave no doubled commas. Example: ZipCode
                // "12345", an empty City, Address "Main St 1" and Country "Spain" give "12345,
                // Main St 1, Spain".
                if (!string.IsNullOrEmpty(result)) result += ", ";
                result += this.City;
            }

            // Same check-then-append step as for City, applied to Address.
            if (!string.IsNullOrEmpty(this.Address))
            {
                if (!string.IsNullOrEmpty(result)) result += ", ";
                result += this.Address;
            }

            // Country is handled the same way; if it is the only non-empty part, the result is
            // just the country text with no comma.
            if (!string.IsNullOrEmpty(this.Country))
            {
                if (!string.IsNullOrEmpty(result)) result += ", ";
                result += this.Country;
            }

            // The result is empty, a single part, or parts joined by ", ".
            return result;
        }
    }
}
