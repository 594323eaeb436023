/*
 * A BaseDictionaryCard that holds five editable collections (companies, positions, titles, org
 * types and groups), three read-only view-field collections and two single-row sections. The five
 * editable collections have setters, so they can be replaced whole or edited in place.
 * UserSettings and CompanyUniqueAttributes each wrap a collection but expose only its first row.
 * Reading either of them adds a default row when the collection is empty, so a plain read can
 * change the card.
 */
using System.Linq;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Search;

namespace CalleFen.BackOffice.ObjectModel
{
    /// <summary>
    /// ????? ????????? "???????? ? ????????????"
    /// </summary>
    public class Partners : BaseDictionaryCard
    {
        #region Static properties

        /// <summary>
        /// ???????? "?????????"
        /// </summary>
        public static ObjectProperty CompaniesProperty =
         ObjectProperty.Register("Companies", typeof(ObjectCollection<PartnersCompany>), typeof(Partners));

        /// <summary>
        /// ???????? "??????????"
        /// </summary>
        public static ObjectProperty PositionsProperty =
         ObjectProperty.Register("Positions", typeof(ObjectCollection<PartnersPosition>), typeof(Partners));

        /// <summary>
        /// ???????? "?????????"
        /// </summary>
        public static ObjectProperty TitlesProperty =
         ObjectProperty.Register("Titles", typeof(ObjectCollection<PartnersTitle>), typeof(Partners));

        /// <summary>
        /// ???????? "???-??????????? ?????"
        /// </summary>
        public static ObjectProperty OrgTypesProperty =
         ObjectProperty.Register("OrgTypes", typeof(ObjectCollection<PartnersOrgType>), typeof(Partners));

        /// <summary>
        /// ???????? "??????"
        /// </summary>
        public static ObjectProperty GroupsProperty =
         ObjectProperty.Register("Groups", typeof(ObjectCollection<PartnersGroup>), typeof(Partners));

        /// <summary>
        /// ???????? "????????? ?????????????"
        /// </summary>
        public static ObjectProperty UserSettingsProperty =
            ObjectProperty.Register("UserSettings", typeof(ObjectCollection<PartnersUserSetting>), typeof(Partners));

        /// <summary>
        /// ???????? "?????? ??????????"
        /// </summary>
        public static ObjectProperty AllEmplViewFieldsProperty =
         ObjectProperty.Register("AllEmplViewFields", typeof(ObjectCollection<PartnersAllEmplViewField>), typeof(Partners));

        /// <summary>
        /// ???????? "?????? ??????"
        /// </summary>
        public static ObjectProperty AllDepViewFieldsProperty =
         ObjectProperty.Register("AllDepViewFields", typeof(ObjectCollection<PartnersAllDepViewField>), typeof(Partners));

        /// <summary>
        /// ???????? "?????? ?????? ?? ???????????????? ? ???"
        /// </summary>
        public static ObjectProperty AllGrpViewFieldsProperty =
         ObjectProperty.Register("AllGrpViewFields", typeof(ObjectCollection<PartnersAllGrpViewField>), typeof(Partners));

        /// <summary>
        /// ???????? "??????????? ???????? ???? ?????????? ??????????"
        /// </summary>
        public static ObjectProperty CompanyUniqueAttributesProperty =
            ObjectProperty.Register("CompanyUniqueAttributes", typeof(ObjectCollection<PartnersCompanyUniqueAttribute>), typeof(Partners));

        #endregion

        #region Constructors

        /// <summary>
        /// Internal constructors, so only code in this assembly creates Partners cards, either
        /// empty or from ObjectInitializationData passed on to the base class.
        /// </summary>
        internal Partners()
            : base()
        {
        }

        /// <summary>
        /// Delegates all initialization to BaseDictionaryCard.
        /// </summary>
        internal Partners(ObjectInitializationData data)
            : base(data)
        {
        }
        #endregion

        #region Properties

        #region Companies property

        /// <summary>
        /// ???????? "?????????"
        /// </summary>
        public ObjectCollection<PartnersCompany> Companies
        {
            // Unlike the view-field lists further down, Companies has a setter, so the whole
            // collection can be replaced through SetValue as well as edited in place.
            get { return (ObjectCollection<PartnersCompany>)GetValue(CompaniesProperty); }
            set { SetValue(CompaniesProperty, value); }
        }

        #endregion

        #region Positions property

        /// <summary>
        /// ???????? "??????????"
        /// </summary>
        public ObjectCollection<PartnersPosition> Positions
        {
            // Same get-and-set pattern as Companies, for PartnersPosition entries.
            get { return (ObjectCollection<PartnersPosition>)GetValue(PositionsProperty); }
            set { SetValue(PositionsProperty, value); }
        }

        #endregion

        #region Titles property

        /// <summary>
        /// ???????? "?????????"
        /// </summary>
        public ObjectCollection<PartnersTitle> Titles
        {
            // Same pattern, for PartnersTitle entries.
            get { return (ObjectCollection<PartnersTitle>)GetValue(TitlesProperty); }
            set { SetValue(TitlesProperty, value); }
        }

        #endregion

        #region OrgTypes property

        /// <summary>
        /// ???????? "???-??????????? ?????"
        /// </summary>
        public ObjectCollection<PartnersOrgType> OrgTypes
        {
            // Same pattern, for PartnersOrgType entries.
            get { return (ObjectCollection<PartnersOrgType>)GetValue(OrgTypesProperty); }
            set { SetValue(OrgTypesProperty, value); }
        }

        #endregion

        #region Groups property

        /// <summary>
        /// ???????? "??????"
        /// </summary>
        public ObjectCollection<PartnersGroup> Groups
        {
            // Same pattern, for PartnersGroup entries.
            get { return (ObjectCollection<PartnersGroup>)GetValue(GroupsProperty); }
            set { SetValue(GroupsProperty, value); }
        }

        #endregion

        #region UserSettings property

        /// <summary>
        /// ???????? "????????? ?????????????"
        /// </summary>
        public PartnersUserSetting UserSettings
        {
            // Get-or-create accessor. The property exposes a single PartnersUserSetting, although
            // the registered value is a collection of them.
            get
            {
                // When the collection is empty, a new default PartnersUserSetting is added so that
                // First() below has a row to return. The first read therefore changes the card.
                if (((ObjectCollection<PartnersUserSetting>)GetValue(UserSettingsProperty)).Count == 0)
                    ((ObjectCollection<PartnersUserSetting>)GetValue(UserSettingsProperty)).Add(new PartnersUserSetting());

                // Example: with no rows, the first read adds one and returns it. With three rows,
                // the first is returned and the other two are never reached through this property.
                // GetValue is called again at each step instead of being kept in a local.
                return ((ObjectCollection<PartnersUserSetting>)GetValue(UserSettingsProperty)).First();
            }
        }

        #endregion

        #region AllEmplViewFields property

        /// <summary>
        /// ???????? "?????? ??????????"
        /// </summary>
        public ObjectCollection<PartnersAllEmplViewField> AllEmplViewFields
        {
            // Read-only: view-field entries are changed only through the returned collection.
            get { return (ObjectCollection<PartnersAllEmplViewField>)GetValue(AllEmplViewFieldsProperty); }
        }

        #endregion

        #region AllDepViewFields property

        /// <summary>
        /// ???????? "?????? ??????"
        /// </summary>
        public ObjectCollection<PartnersAllDepViewField> AllDepViewFields
        {
            // Same read-only pattern, for PartnersAllDepViewField entries.
            get { return (ObjectCollection<PartnersAllDepViewField>)GetValue(AllDepViewFieldsProperty); }
        }

        #endregion

        #region AllGrpViewFields property

        /// <summary>
        /// ???????? "?????? ?????? ?? ???????????????? ? ???"
        /// </summary>
        public ObjectCollection<PartnersAllGrpViewField> AllGrpViewFields
        {
            // Same read-only pattern, for PartnersAllGrpViewField entries.
            get { return (ObjectCollection<PartnersAllGrpViewField>)GetValue(AllGrpViewFieldsProperty); }
        }

        #endregion

        #region CompanyUniqueAttributes property

        /// <summary>
        /// ???????? "??????????? ???? ?????????? ??????????"
        /// </summary>
        public PartnersCompanyUniqueAttribute CompanyUniqueAttributes
        {
            // Same get-or-create pattern as UserSettings, here for the
            // PartnersCompanyUniqueAttribute row.
            get
            {
                // Adds a default row when the collection is empty, so First() always has something
                // to return. Reading this property therefore changes the card.
                if (((ObjectCollection<PartnersCompanyUniqueAttribute>)GetValue(CompanyUniqueAttributesProperty)).Count == 0)
                    ((ObjectCollection<PartnersCompanyUniqueAttribute>)GetValue(CompanyUniqueAttributesProperty)).Add(new PartnersCompanyUniqueAttribute());

                // Only the first row is ever exposed; any further rows in the collection stay
                // unreachable through this property.
                return ((ObjectCollection<PartnersCompanyUniqueAttribute>)GetValue(CompanyUniqueAttributesProperty)).First();
            }
        }

        #endregion

        #endregion

    }
}
