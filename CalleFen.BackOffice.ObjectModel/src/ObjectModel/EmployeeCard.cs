/*
 * Employee card type whose MainInfo section is held as a registered collection but exposed as a
 * single row. It also carries a static LockOperation handle for a built-in operation. The static
 * constructor registers the property and creates the operation before the type is first used.
 * EmployeeCardMainInfo is the row type and adds nothing to its base.
 */
using System;
using System.Linq;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
    public class EmployeeCard : BaseCard
    {
        static EmployeeCard()
        {
            MainInfoProperty = ObjectProperty.Register("MainInfo", typeof(ObjectCollection<EmployeeCardMainInfo>), typeof(EmployeeCard));
            // Created once, in the static constructor, so every caller shares the same
            // BuiltInOperation instance with this fixed Guid.
            LockOperation = new BuiltInOperation(new Guid("46F711DC-F8B6-482D-90F6-BC878919AC5E"));
        }
		
        internal EmployeeCard()
        {
        }

        internal EmployeeCard(ObjectInitializationData data) : base(data)
        {
        }

        #region Public members
		public static readonly ObjectProperty MainInfoProperty;

        /// <summary>
        /// Блокирование сотрудника совместно с учетной записью.
        /// Карточку сотрудника необходимо переводить в состояние "Заблокирован" с помощью этой операции.
        /// </summary>
        public static readonly BuiltInOperation LockOperation;

		#endregion

        #region Тестовый код
        public EmployeeCardMainInfo MainInfo
        {
            get 
            {
                // An empty collection gets one new EmployeeCardMainInfo on first read, so merely
                // reading MainInfo can add data to the card. Later reads return that same first
                // row, and any other rows are ignored.
                if (((ObjectCollection<EmployeeCardMainInfo>)GetValue(MainInfoProperty)).Count == 0)
                    ((ObjectCollection<EmployeeCardMainInfo>)GetValue(MainInfoProperty)).Add(new EmployeeCardMainInfo());

                return ((ObjectCollection<EmployeeCardMainInfo>)GetValue(MainInfoProperty)).First();
            }
        }
        #endregion
    }

    public class EmployeeCardMainInfo : BaseCardSectionRow
    {
        static EmployeeCardMainInfo()
        {
        }

        internal EmployeeCardMainInfo()
        {
        }

        internal EmployeeCardMainInfo(ObjectInitializationData data) : base(data)
        {
        }
    }
}
