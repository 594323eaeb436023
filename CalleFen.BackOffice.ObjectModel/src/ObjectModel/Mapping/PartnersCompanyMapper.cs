/*
 * Describes how a row of the RefPartners Companies section maps onto a PartnersCompany, the entry
 * with the largest map in these files. As in the other mappers, the static constructor builds one
 * ObjectMap, GetObjectMap returns it to the DictionaryRowMapper base, and CreateObject wraps the
 * initialization data. Beyond plain fields, the map declares references (some carrying
 * linked-field pairs), child collections that point at the sections of the other mappers here, and
 * a security entry.
 */
using System;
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
    public class PartnersCompanyMapper : DictionaryRowMapper<PartnersCompany>
    {
        
        /// <summary>
        /// Filled once in InitializeObjectMap and shared by every instance.
        /// </summary>
        private static ObjectMap map;
        
        static PartnersCompanyMapper()
        {
            InitializeObjectMap();
        }
        
        public PartnersCompanyMapper(ObjectContext context) : 
                base(context)
        {
        }
        
        protected override ObjectMap GetObjectMap()
        {
            return map;
        }
        
        protected override PartnersCompany CreateObject(ObjectInitializationData data)
        {
            return new PartnersCompany(data);
        }
        
        private static void InitializeObjectMap()
        {
            map = new ObjectMap();
            map.ParentObjectId = CardDefs.RefPartners.ID;
            map.ObjectTypeId = CardDefs.RefPartners.Companies.ID;
            map.Field(PartnersCompany.NameProperty, "Name");
            map.Field(PartnersCompany.TypeProperty, "Type");
            map.Field(PartnersCompany.PhoneProperty, "Phone");
            map.Field(PartnersCompany.FaxProperty, "Fax");
            map.Field(PartnersCompany.EmailProperty, "Email");
            map.Field(PartnersCompany.TelexProperty, "Telex");
            map.Field(PartnersCompany.AccountProperty, "Account");
            map.Field(PartnersCompany.CorrespondentAccountProperty, "CorrespondentAccount");
            map.Field(PartnersCompany.BankNameProperty, "BankName");
            map.Field(PartnersCompany.BIKProperty, "BIK");
            map.Field(PartnersCompany.INNProperty, "INN");
            map.Field(PartnersCompany.KPPProperty, "KPP");
            map.Field(PartnersCompany.OKPOProperty, "OKPO");
            map.Field(PartnersCompany.OKONHProperty, "OKONH");
            map.Field(PartnersCompany.CommentsProperty, "Comments");
            map.Field(PartnersCompany.IsVendorProperty, "IsVendor");
            map.Field(PartnersCompany.IsClientProperty, "IsClient");
            map.Field(PartnersCompany.FullNameProperty, "FullName");
            map.Field(PartnersCompany.SyncTagProperty, "SyncTag");
            map.Field(PartnersCompany.NotAvailableProperty, "NotAvailable");
            map.Field(PartnersCompany.URLProperty, "URL");
            map.Field(PartnersCompany.KindSpecifiedProperty, "KindSpecified");
            map.Field(PartnersCompany.EmployeeKindSpecifiedProperty, "EmployeeKindSpecified");
            // Each WithLinkedField call returns an object that accepts the next call, so all three
            // pairs chain onto the one Manager reference. The second names match the FirstName,
            // MiddleName and LastName fields that PartnersEmployeeMapper maps.
            map.Reference(PartnersCompany.ManagerProperty, "Manager").
                    WithLinkedField("Pres_FName", "FirstName").
                    WithLinkedField("Pres_MName", "MiddleName").
                    WithLinkedField("Pres_LName", "LastName");
            // ContactPerson uses the same three second names with its own Contact_ first names;
            // ChiefAccountant below has no linked fields.
            map.Reference(PartnersCompany.ContactPersonProperty, "ContactPerson").
                    WithLinkedField("Contact_FName", "FirstName").
                    WithLinkedField("Contact_MName", "MiddleName").
                    WithLinkedField("Contact_LName", "LastName");
            map.Reference(PartnersCompany.ChiefAccountantProperty, "ChiefAccountant");
            map.Reference(PartnersCompany.OrgTypeProperty, "OrgType").
                    WithLinkedField("OrgTypeName", "Name");
            // The property is Department but the mapped field name is CardDepartmentID, so
            // renaming either side must keep this string in step with the stored field.
            map.Reference(PartnersCompany.DepartmentProperty, "CardDepartmentID");
            map.Reference(PartnersCompany.KindProperty, "Kind");
            map.Reference(PartnersCompany.EmployeeKindProperty, "EmployeeKind");
            // Employees, Contacts, Codes, EmplViewFields and DepViewFields are the same section
            // IDs that the matching mappers in these files use as their ObjectTypeId.
            map.Collection(PartnersCompany.EmployeesProperty, CardDefs.RefPartners.Employees.ID);
            map.Collection(PartnersCompany.EmployeesFormatProperty, CardDefs.RefPartners.EmployeesFormat.ID);
            // Companies is this map's own ObjectTypeId, so a company's Companies collection holds
            // items of the same section type as the company itself.
            map.Collection(PartnersCompany.CompaniesProperty, CardDefs.RefPartners.Companies.ID);
            map.Collection(PartnersCompany.AddressesProperty, CardDefs.RefPartners.Addresses.ID);
            map.Collection(PartnersCompany.ContactsProperty, CardDefs.RefPartners.Contacts.ID);
            map.Collection(PartnersCompany.CodesProperty, CardDefs.RefPartners.Codes.ID);
            map.Collection(PartnersCompany.BankAccountsProperty, CardDefs.RefPartners.BankAccounts.ID);
            map.Collection(PartnersCompany.EmplViewFieldsProperty, CardDefs.RefPartners.EmplViewFields.ID);
            map.Collection(PartnersCompany.DepViewFieldsProperty, CardDefs.RefPartners.DepViewFields.ID);
            map.Collection(PartnersCompany.PropertiesProperty, CardDefs.RefPartners.Properties.ID);
            map.Collection(PartnersCompany.TabSectionsProperty, CardDefs.RefPartners.TabSections.ID);
            // Company, employee and group maps are the only mappers here with a Security entry,
            // and each uses CopyToChildren.
            map.Security(PartnersCompany.SecurityProperty, ObjectAccessControlType.CopyToChildren);
        }
    }
}
