/*
 * Maps rows of the RefPartners DepViewFields section onto PartnersDepViewField objects, the items
 * of a company's DepViewFields collection in PartnersCompanyMapper. The layout (Order, FieldName,
 * FirstLetterOnly and SectionId) is the same as in PartnersEmplViewFieldMapper; only the section
 * ID and the object type differ. The static constructor builds the shared map that GetObjectMap
 * returns, and CreateObject wraps the initialization data.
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
    public class PartnersDepViewFieldMapper : DictionaryRowMapper<PartnersDepViewField>
    {
        
        /// <summary>
        /// One ObjectMap for the whole type, ready before the first instance because the static
        /// constructor runs first.
        /// </summary>
        private static ObjectMap map;
        
        static PartnersDepViewFieldMapper()
        {
            InitializeObjectMap();
        }
        
        public PartnersDepViewFieldMapper(ObjectContext context) : 
                base(context)
        {
        }
        
        protected override ObjectMap GetObjectMap()
        {
            return map;
        }
        
        protected override PartnersDepViewField CreateObject(ObjectInitializationData data)
        {
            return new PartnersDepViewField(data);
        }
        
        private static void InitializeObjectMap()
        {
            map = new ObjectMap();
            map.ParentObjectId = CardDefs.RefPartners.ID;
            map.ObjectTypeId = CardDefs.RefPartners.DepViewFields.ID;
            map.Field(PartnersDepViewField.OrderProperty, "Order");
            map.Field(PartnersDepViewField.FieldNameProperty, "FieldName");
            map.Field(PartnersDepViewField.FirstLetterOnlyProperty, "FirstLetterOnly");
            map.Field(PartnersDepViewField.SectionIdProperty, "SectionId");
        }
    }
}
