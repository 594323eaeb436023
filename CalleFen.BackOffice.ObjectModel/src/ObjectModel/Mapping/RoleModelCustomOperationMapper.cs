/*
 * Describes how the custom operations of a role model are stored. It is a row mapper that builds
 * RoleModelCustomOperation objects from initialization data and binds each of their properties to
 * a named column. The column map is built once, in the static constructor, and GetObjectMap hands
 * the same instance to every mapper created with an ObjectContext, so it must not be changed per
 * instance. Its ObjectTypeId matches the section ID that RoleModelMapper uses for its
 * CustomOperations collection, which ties these rows to their parent role model.
 */
using CalleFen.BackOffice.CardLib;
using CalleFen.BackOffice.ObjectModel;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;
using CalleFen.Platform.ObjectModel.Persistence;
using System;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
    public class RoleModelCustomOperationMapper : DictionaryRowMapper<RoleModelCustomOperation>
    {
        private static ObjectMap map;

        static RoleModelCustomOperationMapper()
        {
            InitializeObjectMap();
        }

        public RoleModelCustomOperationMapper(ObjectContext context) : base(context)
        {
        }

        protected override ObjectMap GetObjectMap()
        {
            return map;
        }

        protected override RoleModelCustomOperation CreateObject(ObjectInitializationData data)
        {
            return new RoleModelCustomOperation(data);
        }

        private static void InitializeObjectMap()
        {
            map = new ObjectMap();
            map.ParentObjectId = CardLib.CardDefs.RefRoleModel.ID;
            map.ObjectTypeId = CardLib.CardDefs.RefRoleModel.CustomOperations.ID;
            map.Field(RoleModelCustomOperation.NameProperty, "Name");
            map.Field(RoleModelCustomOperation.OperationAliasProperty, "OperationAlias");
            map.Field(RoleModelCustomOperation.AssemblyNameProperty, "AssemblyName");
            map.Field(RoleModelCustomOperation.ClassNameProperty, "ClassName");
            map.Field(RoleModelCustomOperation.ValueTypeProperty, "ValueType");
            map.Field(RoleModelCustomOperation.ValueReferenceCardTypeIdProperty, "ValueReferenceCardTypeId");
            map.Field(RoleModelCustomOperation.ValueReferenceSectionIdProperty, "ValueReferenceSectionId");
            map.Field(RoleModelCustomOperation.ValueCustomAssemblyNameProperty, "ValueCustomAssemblyName");
            map.Field(RoleModelCustomOperation.ValueCustomClassNameProperty, "ValueCustomClassName");
            map.Field(RoleModelCustomOperation.ParameterProperty, "Parameter");
            // Script and CustomParameter are registered with Reference rather than Field, unlike
            // the plain value columns above.
            map.Reference(RoleModelCustomOperation.ScriptProperty, "Script");
            map.Reference(RoleModelCustomOperation.CustomParameterProperty, "CustomParameter");
        }
    }
}
