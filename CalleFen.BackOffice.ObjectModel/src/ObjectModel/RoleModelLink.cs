using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
	#region Entities

	/// <summary>
	/// Сущность "Операции, доступные роли".
	/// </summary>
	public class RoleModelLink : ObjectBase
	{
		#region Fields

		/// <summary>
		/// The link ties a state, an operation, a role and a status together; each is a reference
		/// to another entity, not a copy.
		/// </summary>
		static RoleModelLink()
		{
			StateProperty = ObjectProperty.Register("State", typeof(StatesState), typeof(RoleModelLink));
			OperationProperty = ObjectProperty.Register("Operation", typeof(StatesOperation), typeof(RoleModelLink));
			RoleProperty = ObjectProperty.Register("Role", typeof(RoleModelRole), typeof(RoleModelLink));
			StatusProperty = ObjectProperty.Register("Status", typeof(RoleModelOperationStatus), typeof(RoleModelLink));
		}
		
		/// <summary>
		/// Состояние, из которого выполняется КУ.
		/// </summary>
		public static ObjectProperty StateProperty;
		/// <summary>
		/// Операция, которая выполняется при выполнении КУ.
		/// </summary>
		public static ObjectProperty OperationProperty;
		/// <summary>
		/// Роль.
		/// </summary>
		public static ObjectProperty RoleProperty;
		/// <summary>
		/// Состояние роли.
		/// </summary>
		public static ObjectProperty StatusProperty;
		#endregion

		#region Constructors

		/// <summary>
		/// Both constructors are internal, so links are made only inside this assembly or by the
		/// object manager.
		/// </summary>
		internal RoleModelLink()
		{
		}

		internal RoleModelLink(ObjectInitializationData data)
			: base(data)
		{
		}
		#endregion

		#region Properties

		/// <summary>
		/// Состояние, из которого выполняется КУ.
		/// </summary>
		public StatesState State
		{
			get { return (StatesState) this.GetValue(StateProperty); }
			set { this.SetValue(StateProperty, value); }
		}

		/// <summary>
		/// Операция, которая выполняется при выполнении КУ.
		/// </summary>
		public StatesOperation Operation
		{
			get { return (StatesOperation) this.GetValue(OperationProperty); }
			set { this.SetValue(OperationProperty, value); }
		}

		/// <summary>
		/// Роль.
		/// </summary>
		public RoleModelRole Role
		{
			get { return (RoleModelRole) this.GetValue(RoleProperty); }
			set { this.SetValue(RoleProperty, value); }
		}

		/// <summary>
		/// Состояние роли.
		/// </summary>
		public RoleModelOperationStatus Status
		{
			// The cast assumes a stored status value of the registered enum type is present; a
			// null would fail to unbox here.
			get { return (RoleModelOperationStatus) this.GetValue(StatusProperty); }
			set { this.SetValue(StatusProperty, value); }
		}
		#endregion

	}
	#endregion
}
