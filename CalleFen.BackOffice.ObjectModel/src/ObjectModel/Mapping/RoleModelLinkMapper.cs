/*
 * Maps the links of a role model, where each link is a row tying a status to a state, an operation
 * and a role. As in the other role-model mappers, one ObjectMap is built in the static constructor
 * and shared by all instances. The parent is the role model section and the object type is its
 * Links section.
 */
using CardDefs = CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.BackOffice.ObjectModel;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
    public class RoleModelLinkMapper : DictionaryRowMapper<RoleModelLink>
    {
        private static ObjectMap map;

        static RoleModelLinkMapper()
        {
            InitializeObjectMap();
        }

        public RoleModelLinkMapper(ObjectContext context) : base(context)
        {
        }

        protected override ObjectMap GetObjectMap()
        {
            return map;
        }

        protected override RoleModelLink CreateObject(ObjectInitializationData data)
        {
            return new RoleModelLink(data);
        }

        private static void InitializeObjectMap()
        {
            map = new ObjectMap();
            map.ParentObjectId = CardDefs.RefRoleModel.ID;
            map.ObjectTypeId = CardDefs.RefRoleModel.Links.ID;
            map.Field(RoleModelLink.StatusProperty, "Status");
            // State, Operation and Role are registered as references; only Status is a plain
            // field.
            map.Reference(RoleModelLink.StateProperty, "State");
            map.Reference(RoleModelLink.OperationProperty, "Operation");
            map.Reference(RoleModelLink.RoleProperty, "Role");
        }
    }
}
