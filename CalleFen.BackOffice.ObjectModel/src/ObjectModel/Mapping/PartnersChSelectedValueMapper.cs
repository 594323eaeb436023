/*
 * Builds the mapping from rows of the RefPartners ChSelectedValues section to
 * PartnersChSelectedValue objects, which PartnersChPropertyMapper exposes through its
 * ChSelectedValues collection. The map is created once in the static constructor and returned
 * unchanged by GetObjectMap for every instance. CreateObject wraps the data the base class
 * supplies.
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
    public class PartnersChSelectedValueMapper : DictionaryRowMapper<PartnersChSelectedValue>
    {
        
        /// <summary>
        /// One map for the whole type, set before any instance exists because the static
        /// constructor runs before first use.
        /// </summary>
        private static ObjectMap map;
        
        static PartnersChSelectedValueMapper()
        {
            InitializeObjectMap();
        }
        
        public PartnersChSelectedValueMapper(ObjectContext context) : 
                base(context)
        {
        }
        
        protected override ObjectMap GetObjectMap()
        {
            return map;
        }
        
        protected override PartnersChSelectedValue CreateObject(ObjectInitializationData data)
        {
            return new PartnersChSelectedValue(data);
        }
        
        private static void InitializeObjectMap()
        {
            map = new ObjectMap();
            map.ParentObjectId = CardDefs.RefPartners.ID;
            map.ObjectTypeId = CardDefs.RefPartners.ChSelectedValues.ID;
            map.Field(PartnersChSelectedValue.SelectedValueProperty, "SelectedValue");
            map.Field(PartnersChSelectedValue.OrderProperty, "Order");
        }
    }
}
