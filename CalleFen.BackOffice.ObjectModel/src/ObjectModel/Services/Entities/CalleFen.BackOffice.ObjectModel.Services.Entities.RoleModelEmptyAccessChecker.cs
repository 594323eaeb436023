namespace CalleFen.BackOffice.ObjectModel.Services.Entities
{
	/// <summary>
	/// Представляет класс, предоставляющий сведения о праве пользователя выполнять операции над карточкой
	/// в заданном состоянии, когда таких прав нет.
	/// </summary>
	internal sealed class RoleModelEmptyAccessChecker : RoleModelAccessChecker
	{
		#region Private constructors

		/// <summary>
		/// Instance is the only object of this type. State and EditMode set on it are shared by
		/// every caller, but neither affects the results below.
		/// </summary>
		private RoleModelEmptyAccessChecker()
		{
		}
		#endregion

		#region Singleton

		/// <summary>
		/// Получает одиночный экземпляр класса <see cref="RoleModelEmptyAccessChecker" />.
		/// </summary>
		public static readonly RoleModelEmptyAccessChecker Instance = new RoleModelEmptyAccessChecker();

		#endregion

		#region Methods

		/// <summary>
		/// Определяет, разрешено ли выполнять операцию над карточкой.
		/// </summary>
		/// <param name="operation">Операция.</param>
		/// <returns>Всегда ложь.</returns>
		public override bool IsOperationAllowed(StatesOperation operation)
		{
			// Every operation is denied, whatever State and EditMode hold.
			return false;
		}

		/// <summary>
		/// Определяет, выполнялась ли указанная роль.
		/// </summary>
		/// <param name="role">Роль в модели доступа.</param>
		/// <returns>Всегда ложь.</returns>
		public override bool IsRoleExecuted(RoleModelRole role)
		{
			return false;
		}

		#endregion
	}
}
