/*
 * Maps rows of the RefPartners EmplViewFields section onto PartnersEmplViewField objects, which
 * PartnersCompanyMapper lists as a company's EmplViewFields collection. It keeps the same four
 * fields as PartnersDepViewFieldMapper under a different section ID. The static constructor
 * prepares the single ObjectMap, GetObjectMap returns it to the DictionaryRowMapper base, and
 * CreateObject turns initialization data into the object.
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
    public class PartnersEmplViewFieldMapper : DictionaryRowMapper<PartnersEmplViewField>
    {
        
        /// <summary>
        /// Shared by every instance; assigned only in InitializeObjectMap.
        /// </summary>
        private static ObjectMap map;
        
        static PartnersEmplViewFieldMapper()
        {
            InitializeObjectMap();
        }
        
        public PartnersEmplViewFieldMapper(ObjectContext context) : 
                base(context)
        {
        }
        
        protected override ObjectMap GetObjectMap()
        {
            return map;
        }
        
        protected override PartnersEmplViewField CreateObject(ObjectInitializationData data)
        {
            return new PartnersEmplViewField(data);
        }
        
        private static void InitializeObjectMap()
        {
            map = new ObjectMap();
            map.ParentObjectId = CardDefs.RefPartners.ID;
            // This ID, not the field list, is what tells these rows apart from the department view
            // fields in PartnersDepViewFieldMapper.
            map.ObjectTypeId = CardDefs.RefPartners.EmplViewFields.ID;
            map.Field(PartnersEmplViewField.OrderProperty, "Order");
            map.Field(PartnersEmplViewField.FieldNameProperty, "FieldName");
            map.Field(PartnersEmplViewField.FirstLetterOnlyProperty, "FirstLetterOnly");
            map.Field(PartnersEmplViewField.SectionIdProperty, "SectionId");
        }
    }
}
