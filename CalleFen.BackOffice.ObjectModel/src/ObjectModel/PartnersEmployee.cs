/*
 * Models a partner employee: names, contact and address strings, position, title, gender, birth
 * date, card data, NameCases and ChProperties collections, and security. Each is held in the
 * ObjectBase property store under a key the static constructor registers. FullName and ShortName
 * are built from the three name parts by GetName and cached in two private fields. The name
 * setters clear that cache through ResetCachedProperties, so the next read rebuilds it. Unit,
 * DepartmentName and the position-name properties are derived on each read from the parent company
 * and the assigned PartnersPosition.
 */
using CalleFen.Platform.ObjectModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalleFen.BackOffice.ObjectModel
{
    public class PartnersEmployee : ObjectBase
    {
        #region Constants

        /// <summary>
        /// SYMBOL_SPACE joins the non-empty name parts in GetName, and SYMBOL_DOT follows each
        /// initial in ShortName.
        /// </summary>
        private const string SYMBOL_SPACE = " ";
        private const string SYMBOL_DOT = ".";

        #endregion

        #region Object properties

        /// <summary>
        /// Static keys into the ObjectBase store. Each is assigned once in the static constructor
        /// and shared by all instances.
        /// </summary>
        public static ObjectProperty FirstNameProperty;
        public static ObjectProperty MiddleNameProperty;
        public static ObjectProperty LastNameProperty;
        public static ObjectProperty PositionProperty;
        public static ObjectProperty PhoneProperty;
        public static ObjectProperty FaxProperty;
        public static ObjectProperty DisplayStringProperty;
        public static ObjectProperty EmailProperty;
        public static ObjectProperty CommentsProperty;
        public static ObjectProperty SyncTagProperty;
        public static ObjectProperty ZipCodeProperty;
        public static ObjectProperty CityProperty;
        public static ObjectProperty AddressProperty;
        public static ObjectProperty NotAvailableProperty;
        public static ObjectProperty TitleProperty;
        public static ObjectProperty GenderProperty;
        public static ObjectProperty MobilePhoneProperty;
        public static ObjectProperty AdditionalPhoneProperty;
        public static ObjectProperty CountryProperty;
        public static ObjectProperty BirthDateProperty;
        public static ObjectProperty NameCasesProperty;
        public static ObjectProperty ChPropertiesProperty;
        public static ObjectProperty CardEmployeeProperty;
        public static ObjectProperty CardEmployeeKindProperty;
        public static ObjectProperty CardEmployeeKindSpecifiedProperty;
        public static ObjectProperty SecurityProperty;

        #endregion

        #region Properties

        /// <summary>
        /// Caches for ShortName and FullName. Null or empty means not yet built, and only the name
        /// setters clear them, through ResetCachedProperties.
        /// </summary>
        private string _shortName;
        private string _fullName;

        public string FirstName
        {
            get
            {
                return (string)this.GetValue(FirstNameProperty);
            }
            set
            {
                this.SetValue(FirstNameProperty, value);
                // Clearing the caches after storing the value makes the next FullName or ShortName
                // read rebuild from the new part. Without it, both would keep returning the old
                // name.
                this.ResetCachedProperties();
            }
        }

        public string MiddleName
        {
            get
            {
                return (string)this.GetValue(MiddleNameProperty);
            }
            set
            {
                this.SetValue(MiddleNameProperty, value);
                this.ResetCachedProperties();
            }
        }

        public string LastName
        {
            get
            {
                return (string)this.GetValue(LastNameProperty);
            }
            set
            {
                // LastName leads both built names whenever it is non-empty, so this reset matters
                // for every display that uses them.
                this.SetValue(LastNameProperty, value);
                this.ResetCachedProperties();
            }
        }

        /// <summary>
        /// Setting a position does not touch the name caches. PositionName and ShortPositionName
        /// read it fresh on every access.
        /// </summary>
        public PartnersPosition Position
        {
            get
            {
                return (PartnersPosition)this.GetValue(PositionProperty);
            }
            set
            {
                this.SetValue(PositionProperty, value);
            }
        }

        public string Phone
        {
            get
            {
                return (string)this.GetValue(PhoneProperty);
            }
            set
            {
                this.SetValue(PhoneProperty, value);
            }
        }

        public string DisplayString
        {
            get
            {
                return (string)this.GetValue(DisplayStringProperty);
            }
            set
            {
                this.SetValue(DisplayStringProperty, value);
            }
        }

        public string Fax
        {
            get
            {
                return (string)this.GetValue(FaxProperty);
            }
            set
            {
                this.SetValue(FaxProperty, value);
            }
        }

        public string Email
        {
            get
            {
                return (string)this.GetValue(EmailProperty);
            }
            set
            {
                this.SetValue(EmailProperty, value);
            }
        }

        public string Comments
        {
            get
            {
                return (string)this.GetValue(CommentsProperty);
            }
            set
            {
                this.SetValue(CommentsProperty, value);
            }
        }

        public string SyncTag
        {
            get
            {
                return (string)this.GetValue(SyncTagProperty);
            }
            set
            {
                this.SetValue(SyncTagProperty, value);
            }
        }

        public string ZipCode
        {
            get
            {
                return (string)this.GetValue(ZipCodeProperty);
            }
            set
            {
                this.SetValue(ZipCodeProperty, value);
            }
        }

        public string City
        {
            get
            {
                return (string)this.GetValue(CityProperty);
            }
            set
            {
                this.SetValue(CityProperty, value);
            }
        }

        public string Address
        {
            get
            {
                return (string)this.GetValue(AddressProperty);
            }
            set
            {
                this.SetValue(AddressProperty, value);
            }
        }

        public bool NotAvailable
        {
            get
            {
                return (bool)this.GetValue(NotAvailableProperty);
            }
            set
            {
                this.SetValue(NotAvailableProperty, value);
            }
        }

        public PartnersTitle Title
        {
            get
            {
                return (PartnersTitle)this.GetValue(TitleProperty);
            }
            set
            {
                this.SetValue(TitleProperty, value);
            }
        }

        public PartnersEmployeeGender Gender
        {
            get
            {
                return (PartnersEmployeeGender)this.GetValue(GenderProperty);
            }
            set
            {
                this.SetValue(GenderProperty, value);
            }
        }

        public string MobilePhone
        {
            get
            {
                return (string)this.GetValue(MobilePhoneProperty);
            }
            set
            {
                this.SetValue(MobilePhoneProperty, value);
            }
        }

        public string AdditionalPhone
        {
            get
            {
                return (string)this.GetValue(AdditionalPhoneProperty);
            }
            set
            {
                this.SetValue(AdditionalPhoneProperty, value);
            }
        }

        public string Country
        {
            get
            {
                return (string)this.GetValue(CountryProperty);
            }
            set
            {
                this.SetValue(CountryProperty, value);
            }
        }

        public DateTime? BirthDate
        {
            get
            {
                return (DateTime?)this.GetValue(BirthDateProperty);
            }
            set
            {
                this.SetValue(BirthDateProperty, value);
            }
        }

        /// <summary>
        /// Separate PartnersNameCase entries. FullName and ShortName never read them.
        /// </summary>
        public ObjectCollection<PartnersNameCase> NameCases
        {
            get
            {
                return (ObjectCollection<PartnersNameCase>)this.GetValue(NameCasesProperty);
            }
            set
            {
                this.SetValue(NameCasesProperty, value);
            }
        }

        public ObjectCollection<PartnersChProperty> ChProperties
        {
            get
            {
                return (ObjectCollection<PartnersChProperty>)this.GetValue(ChPropertiesProperty);
            }
            set
            {
                this.SetValue(ChPropertiesProperty, value);
            }
        }

        public string FullName
        {
            get
            {
                // An empty result is never kept as cached. If all three parts are empty, GetName
                // returns an empty string and every read rebuilds it. Example: LastName Doe,
                // FirstName Ann, MiddleName Lee gives Doe Ann Lee; with MiddleName empty it gives
                // Doe Ann.
                if (string.IsNullOrEmpty(this._fullName))
                {
                    this._fullName = this.GetName(this.LastName, this.FirstName, this.MiddleName);
                }
                return this._fullName;
            }
        }

        public string ShortName
        {
            get
            {
                if (string.IsNullOrEmpty(this._shortName))
                {
                    // Each given name is cut to its initial only when non-empty, because
                    // GetInitial takes Substring(0, 1) and needs at least one character. Empty
                    // parts pass as empty strings, and GetName drops them. Example: Doe, Ann, Lee
                    // gives Doe A. L.; with no middle name it gives Doe A.; with only a last name
                    // it gives Doe.
                    this._shortName = this.GetName(this.LastName, string.IsNullOrEmpty(this.FirstName) ? string.Empty : GetInitial(this.FirstName), string.IsNullOrEmpty(this.MiddleName) ? string.Empty : GetInitial(this.MiddleName));
                }
                return this._shortName;
            }
        }

        /// <summary>
        /// Looked up on each read as the PartnersCompany parent via ObjectHelper, not stored.
        /// </summary>
        public PartnersCompany Unit
        {
            get
            {
                return ObjectHelper.GetParent<PartnersCompany>(this);
            }
        }

        public PartnersEmployeeCard CardEmployee
        {
            get
            {
                return (PartnersEmployeeCard)this.GetValue(CardEmployeeProperty);
            }
            set
            {
                this.SetValue(CardEmployeeProperty, value);
            }
        }

        public KindsCardKind CardEmployeeKind
        {
            get
            {
                return (KindsCardKind)this.GetValue(CardEmployeeKindProperty);
            }
            set
            {
                this.SetValue(CardEmployeeKindProperty, value);
            }
        }

        /// <summary>
        /// Stored independently of CardEmployeeKind. Nothing in this class sets or checks one from
        /// the other.
        /// </summary>
        public bool CardEmployeeKindSpecified
        {
            get
            {
                return (bool)this.GetValue(CardEmployeeKindSpecifiedProperty);
            }
            set
            {
                this.SetValue(CardEmployeeKindSpecifiedProperty, value);
            }
        }

        /// <summary>
        /// Read-only here. Its value comes from the store, where the key was registered with a
        /// default built by ObjectBaseSecurity for the Row access control type.
        /// </summary>
        public ObjectBaseSecurity Security
        {
            get
            {
                return (ObjectBaseSecurity)this.GetValue(SecurityProperty);
            }
        }

        /// <summary>
        /// Alias for FullName, so it shares the same cache and rebuild rules.
        /// </summary>
        public string EmplName
        {
            get
            {
                return this.FullName;
            }
        }

        public string DepartmentName
        {
            get
            {
                // Requires the employee to have a PartnersCompany parent, because Unit is
                // dereferenced without a null check.
                return this.Unit.Name;
            }
        }

        public string PositionName
        {
            get
            {
                // Without a position, both PositionName and ShortPositionName return an empty
                // string rather than null.
                if (this.Position != null)
                {
                    return this.Position.Name;
                }
                return string.Empty;
            }
        }

        public string ShortPositionName
        {
            get
            {
                if (this.Position != null)
                {
                    // Uses the position's AlternativeName, not a shortened Name.
                    return this.Position.AlternativeName;
                }
                return string.Empty;
            }
        }

        #endregion

        /// <summary>
        /// Runs once before the first instance or static member use, so every key exists before a
        /// getter or setter passes it to GetValue or SetValue. Each registration pairs a property
        /// name with its value type and this owner type.
        /// </summary>
        static PartnersEmployee()
        {
            FirstNameProperty = ObjectProperty.Register("FirstName", typeof(string), typeof(PartnersEmployee));
            MiddleNameProperty = ObjectProperty.Register("MiddleName", typeof(string), typeof(PartnersEmployee));
            LastNameProperty = ObjectProperty.Register("LastName", typeof(string), typeof(PartnersEmployee));
            PositionProperty = ObjectProperty.Register("Position", typeof(PartnersPosition), typeof(PartnersEmployee));
            PhoneProperty = ObjectProperty.Register("Phone", typeof(string), typeof(PartnersEmployee));
            FaxProperty = ObjectProperty.Register("Fax", typeof(string), typeof(PartnersEmployee));
            DisplayStringProperty = ObjectProperty.Register("DisplayString", typeof(string), typeof(PartnersEmployee));
            EmailProperty = ObjectProperty.Register("Email", typeof(string), typeof(PartnersEmployee));
            CommentsProperty = ObjectProperty.Register("Comments", typeof(string), typeof(PartnersEmployee));
            SyncTagProperty = ObjectProperty.Register("SyncTag", typeof(string), typeof(PartnersEmployee));
            ZipCodeProperty = ObjectProperty.Register("ZipCode", typeof(string), typeof(PartnersEmployee));
            CityProperty = ObjectProperty.Register("City", typeof(string), typeof(PartnersEmployee));
            AddressProperty = ObjectProperty.Register("Address", typeof(string), typeof(PartnersEmployee));
            NotAvailableProperty = ObjectProperty.Register("NotAvailable", typeof(bool), typeof(PartnersEmployee));
            TitleProperty = ObjectProperty.Register("Title", typeof(PartnersTitle), typeof(PartnersEmployee));
            GenderProperty = ObjectProperty.Register("Gender", typeof(PartnersEmployeeGender), typeof(PartnersEmployee));
            MobilePhoneProperty = ObjectProperty.Register("MobilePhone", typeof(string), typeof(PartnersEmployee));
            AdditionalPhoneProperty = ObjectProperty.Register("AdditionalPhone", typeof(string), typeof(PartnersEmployee));
            CountryProperty = ObjectProperty.Register("Country", typeof(string), typeof(PartnersEmployee));
            BirthDateProperty = ObjectProperty.Register("BirthDate", typeof(DateTime), typeof(PartnersEmployee));
            NameCasesProperty = ObjectProperty.Register("NameCases", typeof(ObjectCollection<PartnersNameCase>), typeof(PartnersEmployee));
            ChPropertiesProperty = ObjectProperty.Register("ChProperties", typeof(ObjectCollection<PartnersChProperty>), typeof(PartnersEmployee));
            CardEmployeeProperty = ObjectProperty.Register("CardEmployee", typeof(PartnersEmployeeCard), typeof(PartnersEmployee));
            CardEmployeeKindProperty = ObjectProperty.Register("CardEmployeeKind", typeof(KindsCardKind), typeof(PartnersEmployee));
            CardEmployeeKindSpecifiedProperty = ObjectProperty.Register("CardEmployeeKindSpecified", typeof(bool), typeof(PartnersEmployee));
            // Only Security gets an explicit default value here, built by ObjectBaseSecurity for
            // the Row access control type.
            SecurityProperty = ObjectProperty.Register("Security", typeof(ObjectBaseSecurity), typeof(PartnersEmployee), default(ObjectPropertyOptions), ObjectBaseSecurity.GetDefaultValue(ObjectAccessControlType.Row));
        }

        internal PartnersEmployee() { }

        /// <summary>
        /// Builds the instance from ObjectInitializationData handed to ObjectBase. Neither
        /// constructor fills the name caches, so they start empty and the first read builds them.
        /// </summary>
        internal PartnersEmployee(ObjectInitializationData data) : base(data) { }

        #region Methods

        /// <summary>
        /// Collects the parts in last, first, middle order, skipping null or empty ones, and joins
        /// them with a single space, so missing parts never leave doubled or trailing spaces. All
        /// three empty gives an empty string. FullName passes the full parts and ShortName passes
        /// initials.
        /// </summary>
        private string GetName(string lastName, string firstName, string middleName)
        {
            List<string> nameParts = new List<string>();
            if (!string.IsNullOrEmpty(lastName))
            {
                nameParts.Add(lastName);
            }

            if (!string.IsNullOrEmpty(firstName))
            {
                nameParts.Add(firstName);
            }

            if (!string.IsNullOrEmpty(middleName))
            {
                nameParts.Add(middleName);
            }

            return string.Join(SYMBOL_SPACE, nameParts.ToArray());
        }

        /// <summary>
        /// Takes the first character and appends a dot, so Ann becomes A. Callers check for null or
        /// empty first, since Substring(0, 1) throws on an empty string.
        /// </summary>
        private static string GetInitial(string namePart)
        {
            return namePart.Substring(0, 1) + SYMBOL_DOT;
        }

        /// <summary>
        /// Setting both fields to null makes the IsNullOrEmpty checks in FullName and ShortName
        /// treat them as unbuilt. The next read then recomputes from the current name parts.
        /// </summary>
        private void ResetCachedProperties()
        {
            this._fullName = null;
            this._shortName = null;
        }

        #endregion
    }
}
