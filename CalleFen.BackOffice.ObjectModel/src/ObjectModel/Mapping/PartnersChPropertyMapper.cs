/*
 * Describes how rows of the RefPartners ChProperties section become PartnersChProperty objects. A
 * static constructor fills one shared ObjectMap before the type is first used, GetObjectMap
 * returns it to the DictionaryRowMapper base, and CreateObject wraps the initialization data the
 * base supplies. The map pairs fifteen properties with fields of the same name and three with
 * reference fields. It also declares two child collections whose section IDs are the ones
 * PartnersChEnumValueMapper and PartnersChSelectedValueMapper use as their own ObjectTypeId.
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
    public class PartnersChPropertyMapper : DictionaryRowMapper<PartnersChProperty>
    {
        
        /// <summary>
        /// Shared across all instances; assigned only in InitializeObjectMap.
        /// </summary>
        private static ObjectMap map;
        
        static PartnersChPropertyMapper()
        {
            InitializeObjectMap();
        }
        
        public PartnersChPropertyMapper(ObjectContext context) : 
                base(context)
        {
        }
        
        protected override ObjectMap GetObjectMap()
        {
            return map;
        }
        
        protected override PartnersChProperty CreateObject(ObjectInitializationData data)
        {
            return new PartnersChProperty(data);
        }
        
        private static void InitializeObjectMap()
        {
            map = new ObjectMap();
            map.ParentObjectId = CardDefs.RefPartners.ID;
            map.ObjectTypeId = CardDefs.RefPartners.ChProperties.ID;
            map.Field(PartnersChProperty.NameProperty, "Name");
            map.Field(PartnersChProperty.ValueProperty, "Value");
            map.Field(PartnersChProperty.OrderProperty, "Order");
            map.Field(PartnersChProperty.ParamTypeProperty, "ParamType");
            map.Field(PartnersChProperty.ParentFieldNameProperty, "ParentFieldName");
            map.Field(PartnersChProperty.DisplayValueProperty, "DisplayValue");
            map.Field(PartnersChProperty.ReadOnlyProperty, "ReadOnly");
            map.Field(PartnersChProperty.CreationReadOnlyProperty, "CreationReadOnly");
            map.Field(PartnersChProperty.RequiredProperty, "Required");
            map.Field(PartnersChProperty.GateIDProperty, "GateID");
            map.Field(PartnersChProperty.VarTypeIDProperty, "VarTypeID");
            map.Field(PartnersChProperty.HiddenProperty, "Hidden");
            map.Field(PartnersChProperty.IsCollectionProperty, "IsCollection");
            map.Field(PartnersChProperty.ImageProperty, "Image");
            map.Field(PartnersChProperty.TextValueProperty, "TextValue");
            // ItemType, ParentProp and TabSectionID go through Reference rather than Field. Unlike
            // some references in PartnersCompanyMapper, they carry no WithLinkedField pairs.
            map.Reference(PartnersChProperty.ItemTypeProperty, "ItemType");
            map.Reference(PartnersChProperty.ParentPropProperty, "ParentProp");
            map.Reference(PartnersChProperty.TabSectionIDProperty, "TabSectionID");
            // Collections are keyed by a section ID rather than a field name. This ID is the
            // ObjectTypeId of PartnersChEnumValueMapper, and the next line's is the ObjectTypeId
            // of PartnersChSelectedValueMapper.
            map.Collection(PartnersChProperty.ChEnumValuesProperty, CardDefs.RefPartners.ChEnumValues.ID);
            map.Collection(PartnersChProperty.ChSelectedValuesProperty, CardDefs.RefPartners.ChSelectedValues.ID);
        }
    }
}
