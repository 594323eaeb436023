/*
 * Maps a StaffChProperty object onto rows of the ChProperties section of the RefStaff card and
 * creates StaffChProperty instances from data read from the database. A static constructor builds
 * one shared ObjectMap when the type is first used. GetObjectMap returns that map to the base
 * mapper, and CreateObject wraps each loaded row. The map combines plain columns, three references
 * and two child collections, whose rows are handled by the StaffChEnumValue and
 * StaffChSelectedValue mappers.
 */
using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.BackOffice.ObjectModel;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;
using System.Linq;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
    /// <summary>
    /// Мэппер объекта <see cref="StaffChProperty"/>
    /// </summary>
    public class StaffChPropertyMapper : DictionaryRowMapper<StaffChProperty>
    {
        /// <summary>
        /// Filled once by the static constructor, so every mapper instance reuses the same
        /// description instead of rebuilding it.
        /// </summary>
        private static ObjectMap map;

        static StaffChPropertyMapper()
        {
            InitializeObjectMap();
        }
        
        /// <summary>
        /// Конструктор мэппера
        /// </summary>
        /// <param name="context">Контекст объекта ObjectContext</param>
        public StaffChPropertyMapper(ObjectContext context)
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
        protected override StaffChProperty CreateObject(ObjectInitializationData data)
        {
            // The mapper does no per-field work here and only passes the ObjectInitializationData
            // on to the StaffChProperty constructor.
            return new StaffChProperty(data);
        }

        private static void InitializeObjectMap()
        {
			map = new ObjectMap();			
			map.ParentObjectId = RefStaff.ID;
            map.ObjectTypeId = RefStaff.ChProperties.ID;

            // Each Field entry binds a property to a column of the same row, from name and value
            // through the flag columns to the image and text value.
            map.Field(StaffChProperty.NameProperty, RefStaff.ChProperties.Name);
            map.Field(StaffChProperty.ValueProperty, RefStaff.ChProperties.Value);
            map.Field(StaffChProperty.OrderProperty, RefStaff.ChProperties.Order);
            map.Field(StaffChProperty.ParamTypeProperty, RefStaff.ChProperties.ParamType);
            map.Field(StaffChProperty.ParentFieldNameProperty, RefStaff.ChProperties.ParentFieldName);
            map.Field(StaffChProperty.DisplayValueProperty, RefStaff.ChProperties.DisplayValue);
            map.Field(StaffChProperty.ReadOnlyProperty, RefStaff.ChProperties.ReadOnly);
            map.Field(StaffChProperty.CreationReadOnlyProperty, RefStaff.ChProperties.CreationReadOnly);
            map.Field(StaffChProperty.RequiredProperty, RefStaff.ChProperties.Required);
            map.Field(StaffChProperty.GateIDProperty, RefStaff.ChProperties.GateID);
            map.Field(StaffChProperty.VarTypeIDProperty, RefStaff.ChProperties.VarTypeID);
            map.Field(StaffChProperty.HiddenProperty, RefStaff.ChProperties.Hidden);
            map.Field(StaffChProperty.IsCollectionProperty, RefStaff.ChProperties.IsCollection);
            map.Field(StaffChProperty.ImageProperty, RefStaff.ChProperties.Image);
            map.Field(StaffChProperty.TextValueProperty, RefStaff.ChProperties.TextValue);
            // These three properties are mapped with Reference rather than Field, so the stored
            // column is treated as a link to another object.
            map.Reference(StaffChProperty.ItemTypeProperty, RefStaff.ChProperties.ItemType);
            map.Reference(StaffChProperty.ParentPropProperty, RefStaff.ChProperties.ParentProp);
            map.Reference(StaffChProperty.TabSectionIDProperty, RefStaff.ChProperties.TabSectionID);

            // Both collections point at other RefStaff sections, whose rows are mapped by
            // StaffChEnumValueMapper and StaffChSelectedValueMapper with RefStaff as their parent.
            map.Collection(StaffChProperty.ChEnumValuesProperty, RefStaff.ChEnumValues.ID);
            map.Collection(StaffChProperty.ChSelectedValuesProperty, RefStaff.ChSelectedValues.ID);
        }
    }
}
