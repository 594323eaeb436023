/*
 * Maps rows of the RefPartners Positions section onto PartnersPosition objects, which
 * PartnersMapper lists as its Positions collection and PartnersEmployeeMapper references through
 * Position. The static constructor builds one shared ObjectMap, GetObjectMap returns it to the
 * DictionaryRowMapper base, and CreateObject wraps the initialization data. Besides Name and
 * Comments, the map pairs five case-named fields, Genitive through Prepositional, and an
 * AlternativeName.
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
    public class PartnersPositionMapper : DictionaryRowMapper<PartnersPosition>
    {
        
        /// <summary>
        /// Static and filled once, before the first instance exists.
        /// </summary>
        private static ObjectMap map;
        
        static PartnersPositionMapper()
        {
            InitializeObjectMap();
        }
        
        public PartnersPositionMapper(ObjectContext context) : 
                base(context)
        {
        }
        
        protected override ObjectMap GetObjectMap()
        {
            return map;
        }
        
        protected override PartnersPosition CreateObject(ObjectInitializationData data)
        {
            return new PartnersPosition(data);
        }
        
        private static void InitializeObjectMap()
        {
            map = new ObjectMap();
            map.ParentObjectId = CardDefs.RefPartners.ID;
            map.ObjectTypeId = CardDefs.RefPartners.Positions.ID;
            map.Field(PartnersPosition.NameProperty, "Name");
            map.Field(PartnersPosition.CommentsProperty, "Comments");
            // Each case form has its own property and a field of the same name. Adding another
            // form means adding both the property on PartnersPosition and a Field call here.
            map.Field(PartnersPosition.GenitiveProperty, "Genitive");
            map.Field(PartnersPosition.DativeProperty, "Dative");
            map.Field(PartnersPosition.AccusativeProperty, "Accusative");
            map.Field(PartnersPosition.InstrumentalProperty, "Instrumental");
            map.Field(PartnersPosition.PrepositionalProperty, "Prepositional");
            map.Field(PartnersPosition.AlternativeNameProperty, "AlternativeName");
        }
    }
}
