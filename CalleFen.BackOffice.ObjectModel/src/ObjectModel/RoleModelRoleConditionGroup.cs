using System;
using System.Collections.Generic;
using System.Collections;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
  /// <summary>
  /// Предоставляет доступ к данным группы условий ролевой модели.
  /// </summary>
	public class RoleModelRoleConditionGroup: ObjectBase, ICloneable
	{
		#region properties

    /// <summary>
    /// Свойство - тип объекта RoleModelRoleConditionGroupOperation (операция, выполняемая над условиями в группе).
    /// </summary>
		public static ObjectProperty OperationProperty;
    /// <summary>
    /// Объект RoleModelRoleConditionGroupOperation (операция, выполняемая над условиями в группе).
    /// </summary>
		public RoleModelRoleConditionGroupOperation Operation
		{
			get => (RoleModelRoleConditionGroupOperation) GetValue(OperationProperty);
			set => SetValue(OperationProperty, value);
		}

    /// <summary>
    /// Свойство - коллекция объектов RoleModelRoleConditionGroup (внутренние группы условий ролевой модели).
    /// </summary>
		public static ObjectProperty ConditionGroupsProperty;
    /// <summary>
    /// Коллекция, объектов RoleModelRoleConditionGroup (внутренние группы условий ролевой модели).
    /// </summary>
		public ObjectCollection<RoleModelRoleConditionGroup> ConditionGroups
		{
			get => (ObjectCollection<RoleModelRoleConditionGroup>) GetValue(ConditionGroupsProperty);
			set => SetValue(ConditionGroupsProperty, value);
		}
    /// <summary>
    /// Свойство - коллекция объектов RoleModelRoleCondition (условия ролевой модели).
    /// </summary>

		public static ObjectProperty ConditionsProperty;
    /// <summary>
    /// Коллекция, объектов RoleModelRoleCondition (условия ролевой модели).
    /// </summary>
		public ObjectCollection<RoleModelRoleCondition> Conditions
		{
			get => (ObjectCollection<RoleModelRoleCondition>) GetValue(ConditionsProperty);
			set => SetValue(ConditionsProperty, value);
		}
		#endregion

    /// <summary>
    /// Объект родительской роли ролевой модели.
    /// </summary>
		public RoleModelRole Role => ObjectHelper.GetParent<RoleModelRole>(this);

		/// <summary>
		/// This is null for the root group, and Ungroup relies on that to refuse ungrouping the
		/// root.
		/// </summary>
		public RoleModelRoleConditionGroup Parent => ObjectHelper.GetParent<RoleModelRoleConditionGroup>(this);

    static RoleModelRoleConditionGroup()
		{
			OperationProperty = ObjectProperty.Register(nameof(Operation), typeof(RoleModelRoleConditionGroupOperation), typeof(RoleModelRoleConditionGroup));
			ConditionGroupsProperty = ObjectProperty.Register(nameof(ConditionGroups), typeof(ObjectCollection<RoleModelRoleConditionGroup>), typeof(RoleModelRoleConditionGroup));
			ConditionsProperty = ObjectProperty.Register(nameof(Conditions), typeof(ObjectCollection<RoleModelRoleCondition>), typeof(RoleModelRoleConditionGroup));
		}

    /// <summary>
    /// Инициализирует новый экземпляр класса <see cref="RoleModelRoleConditionGroup"/>.
    /// </summary>
		internal RoleModelRoleConditionGroup() {}
    /// <summary>
    /// Инициализирует новый экземпляр класса <see cref="RoleModelRoleConditionGroup"/>.
    /// </summary>
		internal RoleModelRoleConditionGroup(ObjectInitializationData data) : base(data) {}

    /// <summary>
    /// Извлекает условия, указанные в первом параметре в новую группу условий
    /// </summary>
    /// <param name="rules">Коллекция объектов типа <see cref="RoleModelRoleCondition"/> и <see cref="RoleModelRoleConditionGroup"/>,
    /// условия которых будут процесированы.</param>
    /// <returns>Группа условий.</returns>
		public RoleModelRoleConditionGroup Extract(IEnumerable rules)
		{
			// The new group takes this group's AND/OR operation, so the moved items are still
			// combined the same way.
			RoleModelRoleConditionGroup newConditionGroup = new RoleModelRoleConditionGroup();
			newConditionGroup.Operation = this.Operation;

			// Items of any other type are silently skipped. An empty sequence still adds an empty
			// child group.
			List<object> items = new List<object>();
			foreach (object obj in rules)
			{
				if (obj is RoleModelRoleCondition && (items.Contains(obj) || !this.Conditions.Contains(obj as RoleModelRoleCondition)))
					throw new Exception(Resources.ConditionGroup_ErrorExtractConditions);
				if (obj is RoleModelRoleConditionGroup && (items.Contains(obj) || !this.ConditionGroups.Contains(obj as RoleModelRoleConditionGroup)))
					throw new Exception(Resources.ConditionGroup_ErrorExtractConditionGroups);
				items.Add(obj);
			}

			foreach (object obj in items)
			{
				if (obj is RoleModelRoleCondition)
				{
					ProcessCondition(newConditionGroup, obj as RoleModelRoleCondition);
				}
				else if (obj is RoleModelRoleConditionGroup)
				{
					ProcessConditionGroup(newConditionGroup, obj as RoleModelRoleConditionGroup);
				}
			}
			// The new group is attached only after every item has been moved. Every item is checked
			// to be a direct child before any item is moved, so nothing is moved if one is not.
			ConditionGroups.Add(newConditionGroup);

			return newConditionGroup;
		}

    /// <summary>
    /// Снимает выделение группы.
    /// </summary>
    /// <returns>Группа условий</returns>
		public RoleModelRoleConditionGroup Ungroup()
		{
			// Children are copied up into the parent as clones, and then this group is removed
			// from it. The parent's operation is kept, and this group's own operation is lost.
			RoleModelRoleConditionGroup parent = Parent;
			if (parent == null)
				throw new Exception(Resources.ConditionGroup_ErrorUngroupRootConditionGroup);

			foreach (RoleModelRoleConditionGroup item in ConditionGroups)
			{
				RoleModelRoleConditionGroup newCondition = item.Clone();
				parent.ConditionGroups.Add(newCondition);
			}

			foreach (RoleModelRoleCondition item in Conditions)
			{
				RoleModelRoleCondition newCondition = item.Clone();
				parent.Conditions.Add(newCondition);
			}

			parent.ConditionGroups.Remove(this);

			return parent;
		}

    /// <summary>
    /// Возвращает описание объекта RoleModelRoleConditionGroupOperation (операция, выполняемая над условиями в группе).
    /// </summary>
    /// <returns>Описание объекта RoleModelRoleConditionGroupOperation.</returns>
    public string GetOperationDescription()
		{
			return GetOperationDescription(Operation);
		}

    /// <summary>
    /// Возвращает описание объекта RoleModelRoleConditionGroupOperation (операция, выполняемая над условиями в группе).
    /// </summary>
    /// <param name="operation">Объект RoleModelRoleConditionGroupOperation.</param>
    /// <returns>Описание объекта RoleModelRoleConditionGroupOperation.</returns>
		 public static string GetOperationDescription(RoleModelRoleConditionGroupOperation operation)
		 {
			 string result = string.Empty;

			 switch (operation)
			 {
				 case RoleModelRoleConditionGroupOperation.And:
					 result = Resources.RoleModelService_ConditionGroupOperationAnd;
					 break;
				 case RoleModelRoleConditionGroupOperation.Or:
					 result = Resources.RoleModelService_ConditionGroupOperationOr;
					 break;
				 default:
					 result = operation.ToString();
					 break;
			 }

			 return result;
		 }

    /// <summary>
    /// Проверяет условия группы и возвращает результат проверки.
    /// </summary>
    /// <param name="isRoleCommon">Является ли роль общей.</param>
    /// <param name="reasons">Причины по которым условия не соблюдены.</param>
    /// <returns>Результат проверки условий.</returns>
    internal bool ValidateConditions(bool isRoleCommon, out List<string> reasons)
    {
      // Validation does not stop at the first failure, so reasons collects every failing condition
      // in this group and in all nested groups, depth first.
      reasons = new List<string>();
      bool result = true;
      foreach (RoleModelRoleCondition condition in this.Conditions)
      {
        string reason = string.Empty;
        if (!condition.Validate(isRoleCommon, out reason))
        {
          reasons.Add(reason);
          result = false;
        }
      }

      foreach (RoleModelRoleConditionGroup nestedGroup in this.ConditionGroups)
      {
        List<string> nestedReasons = new List<string>();
        if (!nestedGroup.ValidateConditions(isRoleCommon, out nestedReasons))
        {
          reasons.AddRange(nestedReasons);
          result = false;
        }
      }

      return result;
    }


    /// <summary>
    /// The condition must be a direct child of this group. A clone is added to the new group and
    /// the original is removed, so the moved item is a new instance.
    /// </summary>
    private void ProcessCondition(RoleModelRoleConditionGroup newConditionGroup, RoleModelRoleCondition selectedCondition)
    {
      if (!this.Conditions.Contains(selectedCondition))
        throw new Exception(Resources.ConditionGroup_ErrorExtractConditions);

      RoleModelRoleCondition newCondition = selectedCondition.Clone();
      newConditionGroup.Conditions.Add(newCondition);
      Conditions.Remove(selectedCondition);
    }

    private void ProcessConditionGroup(RoleModelRoleConditionGroup newConditionGroup, RoleModelRoleConditionGroup selectedConditionGroup)
    {
      if (!this.ConditionGroups.Contains(selectedConditionGroup))
        throw new Exception(Resources.ConditionGroup_ErrorExtractConditionGroups);

      // The cloned subtree is detached from the source, and the original group is removed from
      // this group.
      RoleModelRoleConditionGroup newCondition = selectedConditionGroup.Clone();
      newConditionGroup.ConditionGroups.Add(newCondition);
      ConditionGroups.Remove(selectedConditionGroup);
    }

    #region ICloneable Members

    /// <summary>
    /// Создает копию данного экземпляра объекта <see cref="RoleModelRoleConditionGroup"/>.
    /// </summary>
    /// <returns> Копия данного экземпляра объекта <see cref="RoleModelRoleConditionGroup"/>.</returns>
    object ICloneable.Clone()
    {
      return Clone();
    }

    /// <summary>
    /// Создает копию данного экземпляра объекта <see cref="RoleModelRoleConditionGroup"/>.
    /// </summary>
    /// <returns>Копия данного экземпляра объекта <see cref="RoleModelRoleConditionGroup"/>.</returns>
    public RoleModelRoleConditionGroup Clone()
    {
      // This is a deep copy: nested groups and conditions are cloned recursively, so editing the
      // copy leaves this tree unchanged.
      RoleModelRoleConditionGroup result = new RoleModelRoleConditionGroup();
      result.Operation = this.Operation;

      foreach (RoleModelRoleConditionGroup conditionGroup in this.ConditionGroups)
      {
        result.ConditionGroups.Add(conditionGroup.Clone());
      }

      foreach (RoleModelRoleCondition condition in this.Conditions)
      {
        result.Conditions.Add(condition.Clone());
      }

      return result;
    }

    #endregion
  }
}
