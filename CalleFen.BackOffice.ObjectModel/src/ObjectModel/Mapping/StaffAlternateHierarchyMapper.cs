/*
 * Maps a StaffGroup object to a row of the AlternateHierarchy section of the RefStaff card and
 * builds StaffGroup instances from the loaded data. The static constructor fills one shared
 * ObjectMap before the type is first used. Every mapper instance then hands that same map to its
 * base class through GetObjectMap. The map lists the scalar columns, four child collections and a
 * security entry.
 */
using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.BackOffice.ObjectModel;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;
using System;
using System.Linq;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
    /// <summary>
    /// Мэппер объекта <see cref="StaffGroup"/>
    /// </summary>
    public class StaffAlternateHierarchyMapper : DictionaryRowMapper<StaffGroup>
    {
        /// <summary>
        /// Shared by all instances and written only by InitializeObjectMap during type
        /// initialization, so it is already set when GetObjectMap is first called.
        /// </summary>
        private static ObjectMap map;

        static StaffAlternateHierarchyMapper()
        {
			InitializeObjectMap();
        }
        
        /// <summary>
        /// Конструктор мэппера
        /// </summary>
        /// <param name="context">Контекст объекта ObjectContext</param>
        public StaffAlternateHierarchyMapper(ObjectContext context)
            : base(context)
        {
        }

        /// <summary>
        /// Возвращает объект, содержащий информацию о сопоставлении объекта и его полей структуре таблиц СУБД
        /// </summary>
        /// <returns>Описание структуры</returns>
        protected override ObjectMap GetObjectMap()
        {
            return map;
        }

        /// <summary>
        /// Создает экземпляр сопоставленного объекта на основании результатов выборки из БД.
        /// </summary>
        /// <param name="data">Данные, полученные из БД</param>
        /// <returns>Созданный экземпляр объекта</returns>
        protected override StaffGroup CreateObject(ObjectInitializationData data)
        {
            return new StaffGroup(data);
        }
        
        private static void InitializeObjectMap()
        {
			map = new ObjectMap();			
			// Rows are placed under the RefStaff card as their parent, in its AlternateHierarchy
			// section.
			map.ParentObjectId = RefStaff.ID;
            map.ObjectTypeId = RefStaff.AlternateHierarchy.ID;

            map.Field(StaffGroup.NameProperty, RefStaff.AlternateHierarchy.Name);
            map.Field(StaffGroup.CommentsProperty, RefStaff.AlternateHierarchy.Comments);
            map.Field(StaffGroup.AccountNameProperty, RefStaff.AlternateHierarchy.AccountName);
            map.Field(StaffGroup.RefreshADsGroupProperty, RefStaff.AlternateHierarchy.RefreshADsGroup);
            map.Field(StaffGroup.ADsNotSynchronizeProperty, RefStaff.AlternateHierarchy.ADsNotSynchronize);
            map.Field(StaffGroup.AccountSIDProperty, RefStaff.AlternateHierarchy.AccountSID);
            map.Field(StaffGroup.DefaultGroupLayoutProperty, RefStaff.AlternateHierarchy.DefaultGroupLayout);
            // Each layout column has its own timestamp column, and each is mapped as a separate
            // field.
            map.Field(StaffGroup.DefaultGroupLayoutTimestampProperty, RefStaff.AlternateHierarchy.DefaultGroupLayoutTimestamp);
			map.Field(StaffGroup.GroupLayoutProperty, RefStaff.AlternateHierarchy.GroupLayout);
            map.Field(StaffGroup.GroupLayoutTimestampProperty, RefStaff.AlternateHierarchy.GroupLayoutTimestamp);

			map.Collection(StaffGroup.GroupItemsProperty, RefStaff.Group.ID);
            // Groups points back at the same AlternateHierarchy section that this map describes,
            // so a group's child groups are StaffGroup rows of the same kind, forming a tree.
            map.Collection(StaffGroup.GroupsProperty, RefStaff.AlternateHierarchy.ID);
            map.Collection(StaffGroup.GrpViewFieldsProperty, RefStaff.GrpViewFields.ID);
            map.Collection(StaffGroup.GroupFoldersProperty, RefStaff.GroupFolders.ID);

			// Security is tied to the StaffGroup Security property with
			// ObjectAccessControlType.Single.
			map.Security(StaffGroup.SecurityProperty, ObjectAccessControlType.Single);
		}
    }
}
