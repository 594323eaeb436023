/*
 * Maps rows of the RefPartners OrgTypes section, which have a single Name field, onto
 * PartnersOrgType objects. PartnersMapper lists this section as its OrgTypes collection, and
 * PartnersCompanyMapper references an OrgType with an OrgTypeName pair ending in Name. A static
 * constructor builds the shared ObjectMap, GetObjectMap returns it, and CreateObject wraps the
 * initialization data.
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
    public class PartnersOrgTypeMapper : DictionaryRowMapper<PartnersOrgType>
    {
        
        /// <summary>
        /// One map per type, shared by every instance.
        /// </summary>
        private static ObjectMap map;
        
        static PartnersOrgTypeMapper()
        {
            InitializeObjectMap();
        }
        
        public PartnersOrgTypeMapper(ObjectContext context) : 
                base(context)
        {
        }
        
        protected override ObjectMap GetObjectMap()
        {
            return map;
        }
        
        protected override PartnersOrgType CreateObject(ObjectInitializationData data)
        {
            return new PartnersOrgType(data);
        }
        
        private static void InitializeObjectMap()
        {
            map = new ObjectMap();
            map.ParentObjectId = CardDefs.RefPartners.ID;
            map.ObjectTypeId = CardDefs.RefPartners.OrgTypes.ID;
            map.Field(PartnersOrgType.NameProperty, "Name");
        }
    }
}
