/*
 * Maps rows of the RefPartners Contacts section, with Type, Name and Comments fields, onto
 * PartnersContact objects; PartnersCompanyMapper uses this section for a company's Contacts
 * collection. A static constructor builds the one shared ObjectMap, GetObjectMap supplies it to
 * the DictionaryRowMapper base, and CreateObject wraps the data into a PartnersContact.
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
    public class PartnersContactMapper : DictionaryRowMapper<PartnersContact>
    {
        
        /// <summary>
        /// Static and built once, so any change to it affects every mapper instance at the same
        /// time.
        /// </summary>
        private static ObjectMap map;
        
        static PartnersContactMapper()
        {
            InitializeObjectMap();
        }
        
        public PartnersContactMapper(ObjectContext context) : 
                base(context)
        {
        }
        
        protected override ObjectMap GetObjectMap()
        {
            return map;
        }
        
        protected override PartnersContact CreateObject(ObjectInitializationData data)
        {
            return new PartnersContact(data);
        }
        
        private static void InitializeObjectMap()
        {
            map = new ObjectMap();
            map.ParentObjectId = CardDefs.RefPartners.ID;
            map.ObjectTypeId = CardDefs.RefPartners.Contacts.ID;
            map.Field(PartnersContact.TypeProperty, "Type");
            map.Field(PartnersContact.NameProperty, "Name");
            map.Field(PartnersContact.CommentsProperty, "Comments");
        }
    }
}
