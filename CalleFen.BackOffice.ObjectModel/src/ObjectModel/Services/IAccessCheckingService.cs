using System;
using System.Collections.Generic;
using CalleFen.BackOffice.ObjectModel.Services;
using CalleFen.BackOffice.Localization;
using CalleFen.BackOffice.Attributes;

namespace CalleFen.BackOffice.ObjectModel.Services
{
	/// <summary>
	/// Сервис, содержащий методы для проверки доступности операции для заданного сотрудника.
	/// </summary>
	[ResName("IAccessCheckingService")]
	[ResDescription("IAccessCheckingService")]
	public interface IAccessCheckingService
	{
		/// <summary>
		/// Whether checks run in edit mode. The setter lets callers switch the mode.
		/// </summary>
		bool EditMode { get; set; }

		/// <summary>
		/// Возвращает набор ролей, доступных текущему пользователю в заданной карточке,
		/// или null, если карточка не является карточкой документа.
		/// </summary>
		/// <returns>Набор ролей.</returns>
		[ResName("GetUserRoles")]
		[ResDescription("GetUserRoles")]
		[return: ResName("GetUserRoles_RoleModelRoles")]
		[return: ResDescription("GetUserRoles_RoleModelRoles")]
		IEnumerable<RoleModelRole> GetUserRoles([ResName("GetUserRoles_Card")][ResDescription("GetUserRoles_Card")] BaseCard card);

		/// <summary>
		/// The same as the card overload, but for the given employee instead of the current user.
		/// </summary>
		[ResName("GetUserRoles")]
		[ResDescription("GetUserRoles")]
		[return: ResName("GetUserRoles_RoleModelRoles")]
		[return: ResDescription("GetUserRoles_RoleModelRoles")]
		IEnumerable<RoleModelRole> GetUserRoles([ResName("GetUserRoles_Card")][ResDescription("GetUserRoles_Card")] BaseCard card, [ResName("GetUserRoles_Employee")][ResDescription("GetUserRoles_Employee")] StaffEmployee employee);

		/// <summary>
		/// Identifies the employee by id.
		/// </summary>
		IEnumerable<RoleModelRole> GetUserRoles(BaseCard card, Guid employeeId);

		/// <summary>
		/// Returns the operations available to the employee on the card.
		/// </summary>
		IEnumerable<StatesOperation> GetUserOperations(BaseCard card, StaffEmployee employee);

		/// <summary>
		/// Проверяет доступность заданной операции для текущего пользователя в заданной карточке.
		/// </summary>
		[ResName("IsOperationAllowed")]
		[ResDescription("IsOperationAllowed")]
		[return: ResName("IsOperationAllowed_Boolean")]
		[return: ResDescription("IsOperationAllowed_Boolean")]
		bool IsOperationAllowed([ResName("IsOperationAllowed_Card")][ResDescription("IsOperationAllowed_Card")] BaseCard card, [ResName("IsOperationAllowed_Operation")][ResDescription("IsOperationAllowed_Operation")] StatesOperation operation);

		/// <summary>
		/// An overload for built-in operations.
		/// </summary>
		bool IsOperationAllowed(BaseCard card, BuiltInOperation operation);

		/// <summary>
		/// Инвалидирует кэш доступных ролей для заданной карточки.
		/// </summary>
		[ResName("ResetRolesCache")]
		[ResDescription("ResetRolesCache")]
		void ResetRolesCache([ResName("ResetRolesCache_Card")][ResDescription("ResetRolesCache_Card")] BaseCard card);

		/// <summary>
		/// Resets the cache by card id when no card object is at hand.
		/// </summary>
		[ResName("ResetRolesCache")]
		[ResDescription("ResetRolesCache")]
		void ResetRolesCache(Guid cardId);

		/// <summary>
		/// Without an argument, resets the cached roles for every card.
		/// </summary>
		[ResName("ResetRolesCache")]
		[ResDescription("ResetRolesCache")]
		void ResetRolesCache();

		/// <summary>
		/// Stores the given access info for the card.
		/// </summary>
		void StoreAccessInfo(BaseCard card, AccessInfo accessInfo);
	}
}
