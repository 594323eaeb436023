/*
 * Manages roles per card kind: role settings, roles, nested condition groups and conditions, card
 * fields used by conditions, and custom operations and parameters. AddLink ties a role, a state
 * and an operation to an operation status within a role setting, and GetOperationStatus reads such
 * a status back for a kind, a set of roles, a state and an operation. Description methods turn
 * condition values, dates, times, weekdays and work statuses into strings.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using CalleFen.Platform.ObjectManager;

namespace CalleFen.BackOffice.ObjectModel.Services
{
	/// <summary>Provides methods for working with with roles, conditions and condition values.</summary>
	public interface IRoleModelService
	{
		RoleModel RolesDictionary { get; }

		/// <summary>
		/// Of the three lookups, only this one's name says it creates; GetPreferredCardKindSetting
		/// below has the same signature.
		/// </summary>
		RoleModelCardKindRoleSetting GetOrCreatePreferredCardKindSetting(KindsCardKind cardKind);

		RoleModelCardKindRoleSetting GetKindRoleSettings(KindsCardKind cardKind);

		RoleModelCardKindRoleSetting GetPreferredCardKindSetting(KindsCardKind cardKind);

		RoleModelCardKindRoleSetting CreateKindRoleSettings(KindsCardKind cardKind);

		RoleModelRole CreateRole(RoleModelCardKindRoleSetting kindRoleSettings);

		void DeleteRole(RoleModelRole role);

		IList<RoleModelRole> GetRoles(KindsCardKind cardKind);

		RoleModelCardKindRoleSetting FindKindCommonRoleSettings();

		/// <summary>
		/// Conditions nest: a root group hangs on a role, subgroups on a parent group, and
		/// conditions on a group.
		/// </summary>
		RoleModelRoleConditionGroup AddRootConditionGroup(RoleModelRole role);

		RoleModelRoleConditionGroup AddConditionGroup(RoleModelRoleConditionGroup parentConditionGroup);

		RoleModelRoleCondition AddCondition(RoleModelRoleConditionGroup conditionGroup);

		/// <summary>
		/// A card field comes either from a stored procedure name or from a section id and field
		/// alias with an optional referenced section and alias; refSectionId is nullable.
		/// </summary>
		RoleModelCardField CreateCardField(string storedProcedure);

		RoleModelCardField CreateCardField(Guid sectionId, string fieldAlias, Guid? refSectionId, string refFieldAlias);

		RoleModelConditionDayWorkStatus CreateDayWorkStatus(RoleModelConditionValueDayWorkStatus status, Guid businessCalendarId);

		RoleModelConditionTimeWorkStatus CreateTimeWorkStatus(RoleModelConditionValueTimeWorkStatus status, Guid businessCalendarId);

		RoleModelCustomOperation AddCustomOperation(string name, string alias);

		RoleModelCustomParameter AddCustomParameter(string name, RoleModelCustomParameterType paramType);

		RoleModelLink AddLink(
			RoleModelCardKindRoleSetting roleSetting,
			StatesOperation operation,
			RoleModelRole role,
			StatesState state,
			RoleModelOperationStatus newLinkStatus);

		void MakeRoleCommon(RoleModelRole role);

		/// <summary>
		/// Unlike MakeRoleCommon, this needs the card kind the role belongs to afterwards.
		/// </summary>
		void MakeRoleNotCommon(RoleModelRole role, KindsCardKind cardKind);

		string GetConditionValueDescription(RoleModelRoleCondition condition);

		/// <summary>
		/// Date and time values are passed as object, so callers can hand in any boxed value.
		/// </summary>
		string GetDateValueDescription(object value);

		string GetTimeValueDescription(object value);

		string GetDayOfWeekDescription(DayOfWeek dayOfWeek);

		string GetDayStatusDescription(RoleModelConditionValueDayWorkStatus dayType);

		string GetTimeStatusDescription(RoleModelConditionValueTimeWorkStatus timeType);

		IEnumerable<RoleModelLink> GetLinks(Guid cardId);

		IEnumerable<RoleModelLink> GetLinks(BaseCard card);

		bool RemoveCardKindRoleSetting(KindsCardKind cardKind);

		/// <summary>
		/// The attribute only quiets a code-analysis naming warning and has no run-time effect.
		/// </summary>
		[SuppressMessage(
			"Microsoft.Naming", 
			"CA1716:IdentifiersShouldNotMatchKeywords", 
			MessageId = "Return", 
			Justification = "Invalid StyleCop rule")]
		RoleModelOperationStatus GetOperationStatus(
			KindsCardKind kind, IEnumerable<RoleModelRole> roles, StatesState state, StatesOperation operation);

		IEnumerable<RoleModelRoleCondition> GetConditionsByCardType(Guid cardTypeId);

		/// <summary>
		/// Returns a bool and hands back the reasons as a list of strings.
		/// </summary>
		bool ValidateRoles(KindsCardKind kind, out IList<string> reasons);
	}
}
