/*
 * Maps rows of the RefPartners ChEnumValues section onto PartnersChEnumValue objects. The static
 * constructor builds one ObjectMap for the whole type. Every mapper instance, created for an
 * ObjectContext, hands that shared map to the DictionaryRowMapper base through GetObjectMap and
 * turns initialization data into objects through CreateObject.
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
    public class PartnersChEnumValueMapper : DictionaryRowMapper<PartnersChEnumValue>
    {
        
        /// <summary>
        /// Built once by the static constructor and shared by every instance, whatever its
        /// ObjectContext; nothing in this class changes it afterwards.
        /// </summary>
        private static ObjectMap map;
        
        static PartnersChEnumValueMapper()
        {
            InitializeObjectMap();
        }
        
        public PartnersChEnumValueMapper(ObjectContext context) : 
                base(context)
        {
        }
        
        protected override ObjectMap GetObjectMap()
        {
            return map;
        }
        
        protected override PartnersChEnumValue CreateObject(ObjectInitializationData data)
        {
            return new PartnersChEnumValue(data);
        }
        
        private static void InitializeObjectMap()
        {
            map = new ObjectMap();
            map.ParentObjectId = CardDefs.RefPartners.ID;
            // PartnersChPropertyMapper passes this same ID to its ChEnumValues collection.
            map.ObjectTypeId = CardDefs.RefPartners.ChEnumValues.ID;
            map.Field(PartnersChEnumValue.ValueIDProperty, "ValueID");
            map.Field(PartnersChEnumValue.ValueNameProperty, "ValueName");
        }
    }
}
