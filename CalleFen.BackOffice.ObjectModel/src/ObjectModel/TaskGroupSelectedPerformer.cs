/*
 * Describes one selected performer of a task group as a card section row. The row can point to an
 * employee, a unit, a group or a role, and also stores a search Guid, an ordinal and a collection
 * of presets. Values live in the base object's property store, registered once in the static
 * constructor. Order is read through GetIntProperty, which maps a missing value to 0. Presets adds
 * a default TaskGroupPresets entry when the collection is empty, so callers get an entry even when
 * none was stored.
 */
namespace CalleFen.BackOffice.ObjectModel
{
    using System;
    using CalleFen.Platform.ObjectModel;
    using System.Linq;

    /// <summary>
    /// Исполнители задания
    /// </summary>
    public class TaskGroupSelectedPerformer : BaseCardSectionRow
    {
        /// <summary>
        /// Сотрудник
        /// </summary>
        public static readonly ObjectProperty EmployeeProperty;

        /// <summary>
        /// Подразделение
        /// </summary>
        public static readonly ObjectProperty UnitProperty;

        /// <summary>
        /// Группа
        /// </summary>
        public static readonly ObjectProperty GroupProperty;

        /// <summary>
        /// Роль
        /// </summary>
        public static readonly ObjectProperty RoleProperty;

        /// <summary>
        /// Кодированный для поиска идентификатор выбранной строки
        /// </summary>
        public static readonly ObjectProperty SearchWordProperty;

        /// <summary>
        /// Порядковый номер строки выбранного исполнителя
        /// </summary>
        public static readonly ObjectProperty OrderProperty;

        /// <summary>
        /// Предустановки сотрудника
        /// </summary>
        public static readonly ObjectProperty PresetsProperty;

        /// <summary>
        /// Конструктор
        /// </summary>
        static TaskGroupSelectedPerformer()
        {
            // Employee, Unit, Group and Role are separate reference properties, and this class
            // does nothing to make them mutually exclusive.
            EmployeeProperty = ObjectProperty.Register("Employee", typeof(StaffEmployee), typeof(TaskGroupSelectedPerformer));
            UnitProperty = ObjectProperty.Register("Unit", typeof(StaffUnit), typeof(TaskGroupSelectedPerformer));
            GroupProperty = ObjectProperty.Register("Group", typeof(StaffGroup), typeof(TaskGroupSelectedPerformer));
            RoleProperty = ObjectProperty.Register("Role", typeof(StaffRole), typeof(TaskGroupSelectedPerformer));
            // Registered as Guid, and its getter casts directly, so the store must hold a Guid.
            SearchWordProperty = ObjectProperty.Register("SearchWord", typeof(Guid), typeof(TaskGroupSelectedPerformer));
            // Registered as int but read through GetIntProperty, which tolerates null and other
            // numeric types.
            OrderProperty = ObjectProperty.Register("Order", typeof(int), typeof(TaskGroupSelectedPerformer));
            // Stored as a collection, although the public Presets property exposes only its first
            // element.
            PresetsProperty = ObjectProperty.Register("Presets", typeof(ObjectCollection<TaskGroupPresets>), typeof(TaskGroupSelectedPerformer));
        }

        internal TaskGroupSelectedPerformer()
        {
        }

        internal TaskGroupSelectedPerformer(ObjectInitializationData data)
            : base(data)
        {
        }

        /// <summary>
        /// Сотрудник
        /// </summary>
        public StaffEmployee Employee
        {
            get
            {
                // Reference cast, so an unset employee is returned as null.
                return (StaffEmployee)this.GetValue(EmployeeProperty);
            }

            set
            {
                this.SetValue(EmployeeProperty, value);
            }
        }

        /// <summary>
        /// Подразделение
        /// </summary>
        public StaffUnit Unit
        {
            get
            {
                return (StaffUnit)this.GetValue(UnitProperty);
            }

            set
            {
                this.SetValue(UnitProperty, value);
            }
        }

        /// <summary>
        /// Группа
        /// </summary>
        public StaffGroup Group
        {
            get
            {
                return (StaffGroup)this.GetValue(GroupProperty);
            }

            set
            {
                this.SetValue(GroupProperty, value);
            }
        }

        /// <summary>
        /// Роль
        /// </summary>
        public StaffRole Role
        {
            get
            {
                return (StaffRole)this.GetValue(RoleProperty);
            }

            set
            {
                this.SetValue(RoleProperty, value);
            }
        }

        /// <summary>
        /// Кодированный для поиска идентификатор выбранной строки
        /// </summary>
        public Guid SearchWord
        {
            get
            {
                // Direct cast, so this getter fails if the stored value is not a Guid.
                return (Guid)this.GetValue(SearchWordProperty);
            }

            set
            {
                this.SetValue(SearchWordProperty, value);
            }
        }

        /// <summary>
        /// Порядковый номер строки выбранного исполнителя
        /// </summary>
        public int Order
        {
            get
            {
                // An unset order yields 0 instead of an unboxing error.
                return this.GetIntProperty(OrderProperty);
            }

            set
            {
                this.SetValue(OrderProperty, value);
            }
        }

        /// <summary>
        /// Предустановки сотрудника
        /// </summary>
        public TaskGroupPresets Presets
        {
            get
            {
                // The collection is expected to be non-null, because Count is read from it without
                // a check.
                ObjectCollection<TaskGroupPresets> presets = (ObjectCollection<TaskGroupPresets>)this.GetValue(PresetsProperty);

                // An empty collection is filled in place, so reading Presets changes the row, and
                // later reads return that same added instance.
                if (presets.Count == 0)
                {
                    presets.Add(new TaskGroupPresets());
                }

                // When there are several entries, only the first is exposed.
                return presets.First();
            }
        }

        /// <summary>
        /// Получает целочисленный атрибут полученной строки
        /// </summary>
        /// <param name="property">Свойство строки, целочисленное значение которого необходимо получить</param>
        /// <returns>Целочисленная характеристика</returns>
        private int GetIntProperty(ObjectProperty property)
        {
            // Read as object so that null can be handled before any conversion.
            var value = this.GetValue(property);

            // For example, a stored long 3 gives 3 and a stored null gives 0; a value outside the
            // int range makes Convert.ToInt32 throw OverflowException.
            return value == null ? 0 : Convert.ToInt32(value);
        }
    }
}
