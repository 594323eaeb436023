using System;
using System.Collections.Generic;
using System.Linq;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities
{
	/// <summary>
	/// Представляет класс, предоставляющий сведения
	/// о праве пользователя выполнять операции над карточкой в заданном состоянии.
	/// </summary>
	internal sealed class RoleModelUserAccessChecker : RoleModelAccessChecker
	{
		#region Private fields
		private readonly IEnumerable<RoleModelRole> roles;
		private readonly IEnumerable<RoleModelLink> links;
		#endregion
		#region Constructors

		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="RoleModelUserAccessChecker" />.
		/// </summary>
		/// <param name="roles">Роли в модели доступа.</param>
		/// <param name="links">Права на операции.</param>
		/// <exception cref="ArgumentNullException">
		/// roles - null или links - null.
		/// </exception>
		public RoleModelUserAccessChecker(IEnumerable<RoleModelRole> roles, IEnumerable<RoleModelLink> links)
		{
			if (roles == null)
			{
				throw CalleFen.Platform.Error.ArgumentNull("roles");
			}
			if (links == null)
			{
				throw CalleFen.Platform.Error.ArgumentNull("links");
			}
			// The sequences are kept as passed and enumerated again on each call, so later changes
			// in their source show through.
			this.roles = roles;
			this.links = links;
        }

		#endregion

		#region Methods

		/// <summary>
		/// Определяет, разрешено ли выполнять операцию над карточкой.
		/// </summary>
		/// <param name="operation">Операция.</param>
		/// <returns>Истина, если права на выполнение всех ролей совпадают; иначе - ложь.</returns>
		public override bool IsOperationAllowed(StatesOperation operation)
		{
			if (operation == null)
			{
				throw new ArgumentNullException("operation");
			}
			// With no state, no link can match, so the operation is denied.
			if (this.State == null)
			{
				return false;
			}
			// Edit-only operations are denied outside edit mode before any role is looked at.
			if (this.EditMode == false && operation.EditModeOnly == true)
			{
				return false;
			}
			bool allowed = false;
			// One Denied role vetoes all others, and at least one Allowed is needed, while
			// NotAllowed abstains. With roles A Allowed and B NotAllowed the result is true, and
			// adding C Denied makes it false. An empty role list gives false.
			foreach (RoleModelRole role in this.roles)
			{
				RoleModelOperationStatus status = this.GetOperationStatus(operation, role, this.State);
				if (status == RoleModelOperationStatus.Denied)
				{
					return false;
				}
				else if (status == RoleModelOperationStatus.Allowed)
				{
					allowed = true;
				}
			}
			return allowed;
		}

		/// <summary>
		/// Определяет, выполнялась ли указанная роль.
		/// </summary>
		/// <param name="role">Роль в модели доступа.</param>
		/// <returns>Истина, если роль выполнялась; иначе - ложь.</returns>
		public override bool IsRoleExecuted(RoleModelRole role)
		{
			if (role == null)
			{
				throw new ArgumentNullException("role");
			}
			return this.roles.Contains(role);
		}

		/// <summary>
		/// Возвращает статус операции для текущей роли.
		/// </summary>
		/// <param name="operation">Операция, для которой необходимо получить статус.</param>
		/// <param name="role">Роль, для которой необходимо получить статус.</param>
		/// <param name="state">Состояние карточки, для которого необходимо получить статус.</param>
		/// <returns>Статус операции для текущей роли или NotAllowed, если такого состояния не нашлось.</returns>
		public RoleModelOperationStatus GetOperationStatus(StatesOperation operation, RoleModelRole role, StatesState state)
		{
			// More than one link for the same operation, role and state makes SingleOrDefault
			// throw InvalidOperationException. A missing link counts as NotAllowed.
			RoleModelLink link = this.links.SingleOrDefault(item => item.Operation == operation && item.Role == role && item.State == state);
			if (link == null)
			{
				return RoleModelOperationStatus.NotAllowed;
			}
			return link.Status;
		}
		#endregion
	}
}
