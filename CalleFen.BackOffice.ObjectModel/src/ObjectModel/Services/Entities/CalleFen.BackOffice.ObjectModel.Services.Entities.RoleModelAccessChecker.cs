namespace CalleFen.BackOffice.ObjectModel.Services.Entities
{
	/// <summary>
	/// Служит базовым классом для классов, предоставляющих сведения о праве
	/// пользователя выполнять операции над карточкой в заданном состоянии.
	/// </summary>
	public abstract class RoleModelAccessChecker
	{
		#region Constructors

		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="RoleModelAccessChecker" />.
		/// </summary>
		protected RoleModelAccessChecker()
		{
		}
		#endregion

		#region Properties

		/// <summary>
		/// Получает или задает текущее состояние карточки.
		/// </summary>
		public StatesState State { get; set; }

		/// <summary>
		/// Получает или задает текущий режим работы с карточкой.
		/// </summary>
		public bool EditMode { get; set; }

		#endregion

		#region Methods

		/// <summary>
		/// Определяет, разрешено ли выполнять операцию над карточкой, находящейся в заданном состоянии.
		/// </summary>
		/// <param name="operation">Операция.</param>
		/// <returns>Истина, если операция разрешена; иначе - ложь.</returns>
		public abstract bool IsOperationAllowed(StatesOperation operation);

		/// <summary>
		/// Определяет, выполнялась ли указанная роль.
		/// </summary>
		/// <param name="role">Роль в модели доступа.</param>
		/// <returns>Истина, если роль выполнялась; иначе - ложь.</returns>
		public abstract bool IsRoleExecuted(RoleModelRole role);

		#endregion
	}
}
