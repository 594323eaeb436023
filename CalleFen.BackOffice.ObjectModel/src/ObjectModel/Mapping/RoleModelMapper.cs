/*
 * Maps the role model itself rather than one of its rows, so it derives from DictionaryMapper and
 * sets no ParentObjectId. Its shared static map declares three collections, each keyed by a child
 * section ID. The CustomOperations ID is the one RoleModelCustomOperationMapper uses as its
 * ObjectTypeId.
 */
using CardDefs = CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.BackOffice.ObjectModel;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
    public class RoleModelMapper : DictionaryMapper<RoleModel>
    {
        private static ObjectMap map;

        static RoleModelMapper()
        {
            InitializeObjectMap();
        }

        public RoleModelMapper(ObjectContext context) : base(context)
        {
        }

        protected override ObjectMap GetObjectMap()
        {
            return map;
        }

        protected override RoleModel CreateObject(ObjectInitializationData data)
        {
            return new RoleModel(data);
        }

        private static void InitializeObjectMap()
        {
            map = new ObjectMap();
            map.ObjectTypeId = CardDefs.RefRoleModel.ID;
            // Each collection is named by the section ID of its rows, not by a column name as the
            // child mappers use.
            map.Collection(RoleModel.CardKindRoleSettingsProperty, CardDefs.RefRoleModel.CardKindRoleSettings.ID);
            map.Collection(RoleModel.CustomParametersProperty, CardDefs.RefRoleModel.CustomParameters.ID);
            map.Collection(RoleModel.CustomOperationsProperty, CardDefs.RefRoleModel.CustomOperations.ID);
        }
    }
}
