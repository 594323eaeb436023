/*
 * Maps rows of the RefPartners EnumValues section onto PartnersEnumValue objects, using the same
 * ValueID and ValueName fields as PartnersChEnumValueMapper. The static constructor builds one
 * shared ObjectMap, GetObjectMap returns it to the DictionaryRowMapper base, and CreateObject
 * wraps the initialization data.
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
    public class PartnersEnumValueMapper : DictionaryRowMapper<PartnersEnumValue>
    {
        
        /// <summary>
        /// Built once per type and shared by all instances.
        /// </summary>
        private static ObjectMap map;
        
        static PartnersEnumValueMapper()
        {
            InitializeObjectMap();
        }
        
        public PartnersEnumValueMapper(ObjectContext context) : 
                base(context)
        {
        }
        
        protected override ObjectMap GetObjectMap()
        {
            return map;
        }
        
        protected override PartnersEnumValue CreateObject(ObjectInitializationData data)
        {
            return new PartnersEnumValue(data);
        }
        
        private static void InitializeObjectMap()
        {
            map = new ObjectMap();
            map.ParentObjectId = CardDefs.RefPartners.ID;
            // EnumValues here, against ChEnumValues in PartnersChEnumValueMapper, is the only
            // difference between the two maps apart from the object type.
            map.ObjectTypeId = CardDefs.RefPartners.EnumValues.ID;
            map.Field(PartnersEnumValue.ValueIDProperty, "ValueID");
            map.Field(PartnersEnumValue.ValueNameProperty, "ValueName");
        }
    }
}
