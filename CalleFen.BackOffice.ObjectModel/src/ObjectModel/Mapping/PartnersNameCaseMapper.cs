/*
 * Maps rows of the RefPartners NameCases section onto PartnersNameCase objects, each holding a
 * first, middle and last name alongside a NameCase value. PartnersEmployeeMapper uses this section
 * for an employee's NameCases collection. The static constructor builds one shared ObjectMap,
 * GetObjectMap returns it, and CreateObject wraps the initialization data.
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
    public class PartnersNameCaseMapper : DictionaryRowMapper<PartnersNameCase>
    {
        
        /// <summary>
        /// Static; all instances share the map built in InitializeObjectMap.
        /// </summary>
        private static ObjectMap map;
        
        static PartnersNameCaseMapper()
        {
            InitializeObjectMap();
        }
        
        public PartnersNameCaseMapper(ObjectContext context) : 
                base(context)
        {
        }
        
        protected override ObjectMap GetObjectMap()
        {
            return map;
        }
        
        protected override PartnersNameCase CreateObject(ObjectInitializationData data)
        {
            return new PartnersNameCase(data);
        }
        
        private static void InitializeObjectMap()
        {
            map = new ObjectMap();
            map.ParentObjectId = CardDefs.RefPartners.ID;
            map.ObjectTypeId = CardDefs.RefPartners.NameCases.ID;
            // FirstName, MiddleName and LastName reuse the field names that PartnersEmployeeMapper
            // maps on the employee row.
            map.Field(PartnersNameCase.NameCaseProperty, "NameCase");
            map.Field(PartnersNameCase.FirstNameProperty, "FirstName");
            map.Field(PartnersNameCase.MiddleNameProperty, "MiddleName");
            map.Field(PartnersNameCase.LastNameProperty, "LastName");
        }
    }
}
