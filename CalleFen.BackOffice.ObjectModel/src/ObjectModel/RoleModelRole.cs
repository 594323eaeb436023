using System.Collections.Generic;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
	#region Entities
	/// <summary>
	/// Сущность "Роль в маршруте".
	/// </summary>
	public class RoleModelRole : ObjectBase
	{
		#region Fields

		static RoleModelRole()
		{
			NameProperty = ObjectProperty.Register("Name", typeof(string), typeof(RoleModelRole));
			ConditionGroupProperty = ObjectProperty.Register("ConditionGroup", typeof(RoleModelRoleConditionGroup), typeof(RoleModelRole));
			// ConditionGroups is registered and exposed as internal, so outside code reaches it
			// only through ConditionGroup and AddConditionGroup.
			ConditionGroupsProperty = ObjectProperty.Register("ConditionGroups", typeof(ObjectCollection<RoleModelRoleConditionGroup>), typeof(RoleModelRole));
		}
		
		/// <summary>
		/// Встроенное или пользовательское имя роли.
		/// </summary>
		public static ObjectProperty NameProperty;
		/// <summary>
		/// Группа условий.
		/// </summary>
		public static ObjectProperty ConditionGroupProperty;
		/// <summary>
		/// Коллекция групп условий.
		/// </summary>
		internal static ObjectProperty ConditionGroupsProperty;
		#endregion

		#region Constructors

		internal RoleModelRole()
		{
		}

		internal RoleModelRole(ObjectInitializationData data)
			: base(data)
		{
		}
		#endregion

		#region Properties

		/// <summary>
		/// Встроенное или пользовательское имя роли.
		/// </summary>
		public string Name
		{
			get { return (string) this.GetValue(NameProperty); }
			set { this.SetValue(NameProperty, value); }
		}

		/// <summary>
		/// Признак общей роли.
		/// </summary>
		public bool IsCommon
		{
			get
			{
				// The role counts as common only when its parent is a card kind role setting that
				// marks itself as holding common roles; a role with no such parent returns false.
				RoleModelCardKindRoleSetting cardKindRoleSetting = ObjectHelper.GetParent<RoleModelCardKindRoleSetting>(this);
				if (cardKindRoleSetting == null)
				{
					return false;
				}

				return cardKindRoleSetting.CommonRolesContainer;
			}
		}

		/// <summary>
		/// Группа условий.
		/// </summary>
		public RoleModelRoleConditionGroup ConditionGroup
		{
			get { return (RoleModelRoleConditionGroup) this.GetValue(ConditionGroupProperty); }
			set { this.SetValue(ConditionGroupProperty, value); }
		}

		/// <summary>
		/// Коллекция групп условий.
		/// </summary>
		internal ObjectCollection<RoleModelRoleConditionGroup> ConditionGroups
		{
			get { return (ObjectCollection<RoleModelRoleConditionGroup>) this.GetValue(ConditionGroupsProperty); }
			set { this.SetValue(ConditionGroupsProperty, value); }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Добавляет группу условий.
		/// </summary>
		/// <param name="conditionGroup">Добавляемая группа.</param>
		public void AddConditionGroup(RoleModelRoleConditionGroup conditionGroup)
		{
			// A null group is ignored silently rather than added to the collection or rejected
			// with an exception.
			if (conditionGroup == null)
			{
				return;
			}

			// This line assumes the ConditionGroups collection is already present, because nothing
			// here creates it.
			this.ConditionGroups.Add(conditionGroup);
		}

		/// <summary>
		/// Проверяет роль на корректность заполнения условий.
		/// </summary>
		/// <param name="isRoleCommon">Признак общей роли.</param>
		/// <param name="reasons">Будет содержать список причин некорректного заполнения условий.</param>
		/// <returns>True, если все корректно.</returns>
		public bool Validate(bool isRoleCommon, out List<string> reasons)
		{
			// Validation is delegated entirely to ConditionGroup; if no group is set, the call
			// throws a NullReferenceException instead of returning false.
			return this.ConditionGroup.ValidateConditions(isRoleCommon, out reasons);
		}
		
		#endregion
	}
	#endregion
}
