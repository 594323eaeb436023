/*
 * Maps the RefPartners directory itself onto a Partners object, the top of the object graph that
 * the other mappers in these files describe. Unlike them, it derives from DictionaryMapper rather
 * than DictionaryRowMapper, sets no ParentObjectId, and uses the directory ID as its own
 * ObjectTypeId. Its map holds only collections, each keyed by a section ID. The map is built once
 * by the static constructor, returned by GetObjectMap and paired with CreateObject.
 */
using System.Xml.XPath;
using System.Data.SqlTypes;
using CalleFen.BackOffice.ObjectModel;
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
    public class PartnersMapper : DictionaryMapper<Partners>
    {
        
        /// <summary>
        /// Built once before first use and shared by all instances.
        /// </summary>
        private static ObjectMap map;
        
        static PartnersMapper()
        {
            InitializeObjectMap();
        }
        
        public PartnersMapper(ObjectContext context) : 
                base(context)
        {
        }
        
        protected override ObjectMap GetObjectMap()
        {
            return map;
        }
        
        protected override Partners CreateObject(ObjectInitializationData data)
        {
            return new Partners(data);
        }
        
        private static void InitializeObjectMap()
        {
            map = new ObjectMap();
            map.ObjectTypeId = CardDefs.RefPartners.ID;
            // Companies, OrgTypes, Groups and Positions are the section IDs that
            // PartnersCompanyMapper, PartnersOrgTypeMapper, PartnersGroupMapper and
            // PartnersPositionMapper use as their ObjectTypeId.
            map.Collection(Partners.CompaniesProperty, CardDefs.RefPartners.Companies.ID);
            map.Collection(Partners.TitlesProperty, CardDefs.RefPartners.Titles.ID);
            map.Collection(Partners.OrgTypesProperty, CardDefs.RefPartners.OrgTypes.ID);
            map.Collection(Partners.GroupsProperty, CardDefs.RefPartners.Groups.ID);
            map.Collection(Partners.PositionsProperty, CardDefs.RefPartners.Positions.ID);
            map.Collection(Partners.AllEmplViewFieldsProperty, CardDefs.RefPartners.AllEmplViewFields.ID);
            map.Collection(Partners.AllDepViewFieldsProperty, CardDefs.RefPartners.AllDepViewFields.ID);
            map.Collection(Partners.AllGrpViewFieldsProperty, CardDefs.RefPartners.AllGrpViewFields.ID);
            map.Collection(Partners.UserSettingsProperty, CardDefs.RefPartners.UserSettings.ID);
            map.Collection(Partners.CompanyUniqueAttributesProperty, CardDefs.RefPartners.CompanyUniqueAttributes.ID);
        }
    }
}
