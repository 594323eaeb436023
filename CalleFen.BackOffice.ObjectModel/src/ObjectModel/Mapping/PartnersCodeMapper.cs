/*
 * Maps rows of the RefPartners Codes section, each a Name and a Value, onto PartnersCode objects;
 * PartnersCompanyMapper lists this section as a company's Codes collection. The static constructor
 * builds the single shared ObjectMap, GetObjectMap hands it to the DictionaryRowMapper base, and
 * CreateObject wraps the initialization data into a PartnersCode.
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
    public class PartnersCodeMapper : DictionaryRowMapper<PartnersCode>
    {
        
        /// <summary>
        /// Static, so all PartnersCodeMapper instances read the same map regardless of the
        /// ObjectContext passed in.
        /// </summary>
        private static ObjectMap map;
        
        static PartnersCodeMapper()
        {
            InitializeObjectMap();
        }
        
        public PartnersCodeMapper(ObjectContext context) : 
                base(context)
        {
        }
        
        protected override ObjectMap GetObjectMap()
        {
            return map;
        }
        
        protected override PartnersCode CreateObject(ObjectInitializationData data)
        {
            return new PartnersCode(data);
        }
        
        private static void InitializeObjectMap()
        {
            map = new ObjectMap();
            map.ParentObjectId = CardDefs.RefPartners.ID;
            map.ObjectTypeId = CardDefs.RefPartners.Codes.ID;
            map.Field(PartnersCode.NameProperty, "Name");
            map.Field(PartnersCode.ValueProperty, "Value");
        }
    }
}
