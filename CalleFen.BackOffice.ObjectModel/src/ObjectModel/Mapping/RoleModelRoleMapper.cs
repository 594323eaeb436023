/*
 * Maps the roles of a role model, where each role is a row under the Roles section carrying a name
 * and its condition groups. The static map is built once and shared by every instance.
 * ConditionGroup and ConditionGroups both point at the ConditionGroups section, one declared as a
 * single related object and the other as a collection.
 */
using CardDefs = CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.BackOffice.ObjectModel;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
    public class RoleModelRoleMapper : DictionaryRowMapper<RoleModelRole>
    {
        private static ObjectMap map;

        static RoleModelRoleMapper()
        {
            InitializeObjectMap();
        }

        public RoleModelRoleMapper(ObjectContext context) : base(
                context)
        {
        }

        protected override ObjectMap GetObjectMap()
        {
            return map;
        }

        protected override RoleModelRole CreateObject(ObjectInitializationData data)
        {
            return new RoleModelRole(data);
        }

        private static void InitializeObjectMap()
        {
            map = new ObjectMap();
            map.ParentObjectId = CardDefs.RefRoleModel.ID;
            map.ObjectTypeId = CardDefs.RefRoleModel.Roles.ID;
            map.Field(RoleModelRole.NameProperty, "Name");
            // HasOne here and Collection below are bound to the same section ID.
            map.HasOne(RoleModelRole.ConditionGroupProperty, CardDefs.RefRoleModel.ConditionGroups.ID);
            map.Collection(RoleModelRole.ConditionGroupsProperty, CardDefs.RefRoleModel.ConditionGroups.ID);
        }
    }
}
