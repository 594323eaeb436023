/*
 * Describes how a row of the RefPartners Employees section maps onto a PartnersEmployee, the items
 * of a company's Employees collection in PartnersCompanyMapper. One ObjectMap is built in the
 * static constructor and shared; GetObjectMap hands it to the DictionaryRowMapper base, and
 * CreateObject wraps the initialization data. Besides plain contact and personal fields, the map
 * declares references with linked name fields, two child collections and a security entry.
 */
using System.Xml.XPath;
using System.Data.SqlTypes;
using CalleFen.Platform;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.StorageServer;
using CalleFen.BackOffice;
using CardDefs = CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.BackOffice.CardLib.CardDefs;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
    public class PartnersEmployeeMapper : DictionaryRowMapper<PartnersEmployee>
    {
        
        /// <summary>
        /// Static and filled once by the static constructor, before the first instance exists.
        /// </summary>
        private static ObjectMap map;
        
        static PartnersEmployeeMapper()
        {
            InitializeObjectMap();
        }
        
        public PartnersEmployeeMapper(ObjectContext context) : 
                base(context)
        {
        }
        
        protected override ObjectMap GetObjectMap()
        {
            return map;
        }
        
        protected override PartnersEmployee CreateObject(ObjectInitializationData data)
        {
            return new PartnersEmployee(data);
        }
        
        private static void InitializeObjectMap()
        {
            map = new ObjectMap();
            map.ParentObjectId = CardDefs.RefPartners.ID;
            map.ObjectTypeId = CardDefs.RefPartners.Employees.ID;
            map.Field(PartnersEmployee.FirstNameProperty, "FirstName");
            map.Field(PartnersEmployee.MiddleNameProperty, "MiddleName");
            map.Field(PartnersEmployee.LastNameProperty, "LastName");
            map.Field(PartnersEmployee.PhoneProperty, "Phone");
            map.Field(PartnersEmployee.FaxProperty, "Fax");
            map.Field(PartnersEmployee.DisplayStringProperty, "DisplayString");
            map.Field(PartnersEmployee.EmailProperty, "Email");
            map.Field(PartnersEmployee.CommentsProperty, "Comments");
            map.Field(PartnersEmployee.SyncTagProperty, "SyncTag");
            map.Field(PartnersEmployee.ZipCodeProperty, "ZipCode");
            map.Field(PartnersEmployee.CityProperty, "City");
            map.Field(PartnersEmployee.AddressProperty, "Address");
            map.Field(PartnersEmployee.NotAvailableProperty, "NotAvailable");
            map.Field(PartnersEmployee.GenderProperty, "Gender");
            map.Field(PartnersEmployee.MobilePhoneProperty, "MobilePhone");
            map.Field(PartnersEmployee.AdditionalPhoneProperty, "AdditionalPhone");
            map.Field(PartnersEmployee.CountryProperty, "Country");
            map.Field(PartnersEmployee.BirthDateProperty, "BirthDate");
            map.Field(PartnersEmployee.CardEmployeeKindSpecifiedProperty, "CardEmployeeKindSpecified");
            // Position and Title each carry one linked-field pair ending in Name. This matches the
            // Name field that PartnersPositionMapper maps for positions.
            map.Reference(PartnersEmployee.PositionProperty, "Position").
                    WithLinkedField("PositionName", "Name");
            map.Reference(PartnersEmployee.TitleProperty, "Title").
                    WithLinkedField("TitleName", "Name");
            // Property CardEmployee is stored under the field name CardEmployeeID, in the same way
            // that Department is stored under CardDepartmentID in PartnersCompanyMapper.
            map.Reference(PartnersEmployee.CardEmployeeProperty, "CardEmployeeID");
            map.Reference(PartnersEmployee.CardEmployeeKindProperty, "CardEmployeeKind");
            // NameCases is the section that PartnersNameCaseMapper maps and ChProperties the one
            // that PartnersChPropertyMapper maps, so those two mappers describe the items of these
            // collections.
            map.Collection(PartnersEmployee.NameCasesProperty, CardDefs.RefPartners.NameCases.ID);
            map.Collection(PartnersEmployee.ChPropertiesProperty, CardDefs.RefPartners.ChProperties.ID);
            // Same CopyToChildren mode as the company and group maps.
            map.Security(PartnersEmployee.SecurityProperty, ObjectAccessControlType.CopyToChildren);
        }
    }
}
