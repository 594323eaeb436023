/*
 * Maps rows of the RefPartners Groups section onto PartnersGroup objects, which Partners exposes
 * through its Groups collection in PartnersMapper. The static constructor builds a single
 * ObjectMap that GetObjectMap returns for every instance, and CreateObject wraps the
 * initialization data. The map has two fields, three child collections and a security entry.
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
    public class PartnersGroupMapper : DictionaryRowMapper<PartnersGroup>
    {
        
        /// <summary>
        /// Shared across instances; only InitializeObjectMap assigns it.
        /// </summary>
        private static ObjectMap map;
        
        static PartnersGroupMapper()
        {
            InitializeObjectMap();
        }
        
        public PartnersGroupMapper(ObjectContext context) : 
                base(context)
        {
        }
        
        protected override ObjectMap GetObjectMap()
        {
            return map;
        }
        
        protected override PartnersGroup CreateObject(ObjectInitializationData data)
        {
            return new PartnersGroup(data);
        }
        
        private static void InitializeObjectMap()
        {
            map = new ObjectMap();
            map.ParentObjectId = CardDefs.RefPartners.ID;
            map.ObjectTypeId = CardDefs.RefPartners.Groups.ID;
            map.Field(PartnersGroup.NameProperty, "Name");
            map.Field(PartnersGroup.CommentsProperty, "Comments");
            // Groups is this map's own ObjectTypeId, so a group's Groups collection holds items of
            // the group section type, which lets groups nest inside groups.
            map.Collection(PartnersGroup.GroupsProperty, CardDefs.RefPartners.Groups.ID);
            map.Collection(PartnersGroup.GroupProperty, CardDefs.RefPartners.Group.ID);
            map.Collection(PartnersGroup.GrpViewFieldsProperty, CardDefs.RefPartners.GrpViewFields.ID);
            // CopyToChildren, as in the company and employee maps.
            map.Security(PartnersGroup.SecurityProperty, ObjectAccessControlType.CopyToChildren);
        }
    }
}
