using System;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel;
using System.Globalization;

namespace CalleFen.BackOffice.ObjectModel
{
  /// <summary>
  /// Предоставляет доступ к данным условий ролевой модели.
  /// </summary>
	public class RoleModelRoleCondition: ObjectBase, ICloneable
	{
		#region properties

    /// <summary>
    /// Свойство - тип объекта RoleModelRoleConditionParameter (тип параметра проверяемого при вычислении условия).
    /// </summary>
		public static ObjectProperty ParameterProperty;
    /// <summary>
    /// Объект RoleModelRoleConditionParameter (тип параметра проверяемого при вычислении условия).
    /// </summary>
		public RoleModelRoleConditionParameter Parameter
		{
			get => (RoleModelRoleConditionParameter) GetValue(ParameterProperty);
			set => SetValue(ParameterProperty, value);
		}

    /// <summary>
    /// Свойство - тип объекта RoleModelRoleConditionOperation (операция выполняемая при вычислении условия).
    /// </summary>
		public static ObjectProperty OperationProperty;
    /// <summary>
    /// Объект RoleModelRoleConditionOperation (операция выполняемая при вычислении условия).
    /// </summary>
		public RoleModelRoleConditionOperation Operation
		{
			get => (RoleModelRoleConditionOperation) GetValue(OperationProperty);
			set => SetValue(OperationProperty, value);
		}

    /// <summary>
    /// Свойство - тип объекта RoleModelCustomParameter (имя триггера (скрипта) для вычисления Parameter, если его значение = RoleModelRoleConditionParameter.CustomTriggerProperty).
    /// </summary>
		public static ObjectProperty ParameterCustomProperty;
    /// <summary>
    /// Имя триггера, если Parameter = RoleModelRoleConditionParameter.CustomTriggerProperty или Parameter = RoleModelRoleConditionParameter.CustomTriggerProcess, объект RoleModelCustomParameter (имя триггера (скрипта) для вычисления Parameter).
    /// </summary>
		public RoleModelCustomParameter ParameterCustom
		{
			get => (RoleModelCustomParameter) GetValue(ParameterCustomProperty);
			set => SetValue(ParameterCustomProperty, value);
		}

    /// <summary>
    /// Свойство - тип объекта RoleModelCustomOperation (имя триггера (скрипта) для выполнения Operation, если его значение = RoleModelRoleConditionOperation.CustomTrigger).
    /// </summary>
		public static ObjectProperty OperationCustomProperty;
    /// <summary>
    /// Имя триггера, если Operation = RoleModelRoleConditionOperation.CustomTrigger, объект RoleModelCustomOperation (имя триггера (скрипта) для выполнения Operation).
    /// </summary>
		public RoleModelCustomOperation OperationCustom
		{
			get => (RoleModelCustomOperation) GetValue(OperationCustomProperty);
			set => SetValue(OperationCustomProperty, value);
		}


    /// <summary>
    /// Свойство - описание значения, с которым проверялось выполнение условия.
    /// </summary>
		public static ObjectProperty ValueDescriptionProperty;
    /// <summary>
    /// Описание значения, с которым проверялось выполнение условия.
    /// </summary>
		public string ValueDescription
		{
			get => (string) GetValue(ValueDescriptionProperty);
			set => SetValue(ValueDescriptionProperty, value);
		}

    /// <summary>
    ///  Возвращает родительскую управляющую группу условий.
    /// </summary>
		public RoleModelRoleConditionGroup ConditionGroup => ObjectHelper.GetParent<RoleModelRoleConditionGroup>(this);

    /// <summary>
    /// Возвращает или задает дополнительный параметр условия. 
    /// Данное свойство предназначено для хранения вспомогательной информации, 
    /// используемой при вычислении условия. 
    /// Например, вычисление даты создания задачи, выдачи поручения.
    /// </summary>
		public object ExtendedParameter {get; set;}

    /// <summary>
    /// Возвращает или задает дополнительное описание параметра условия, 
    /// устанавливаемого  для свойства <see cref="ExtendedParameter"/>. 
    /// Данное свойство предназначено для хранения вспомогательной информации, 
    /// используемой при вычислении условия.
    /// </summary>
		public string ExtendedParameterDescription {get; set;}

    /// <summary>
    /// Свойство - значение условий, с которым проверялось выполнение условия.
    /// </summary>
		public static ObjectProperty ValueProperty;
    /// <summary>
    /// Значение условий, с которым проверялось выполнение условия.
    /// </summary>
		public object Value
		{
			get => GetValue(ValueProperty);
			set => SetValue(ValueProperty, value);
		}

		#endregion

		/// <summary>
		/// Each property is registered once per type, before any instance can read or write it; the
		/// static getters and setters depend on these handles being assigned.
		/// </summary>
		static RoleModelRoleCondition()
		{
			ParameterProperty = ObjectProperty.Register(nameof(Parameter), typeof(RoleModelRoleConditionParameter), typeof(RoleModelRoleCondition));
			OperationProperty = ObjectProperty.Register(nameof(Operation), typeof(RoleModelRoleConditionOperation), typeof(RoleModelRoleCondition));
			ParameterCustomProperty = ObjectProperty.Register(nameof(ParameterCustom), typeof(RoleModelCustomParameter), typeof(RoleModelRoleCondition));
			OperationCustomProperty = ObjectProperty.Register(nameof(OperationCustom), typeof(RoleModelCustomOperation), typeof(RoleModelRoleCondition));
			ValueDescriptionProperty = ObjectProperty.Register(nameof(ValueDescription), typeof(string), typeof(RoleModelRoleCondition));
			ValueProperty = ObjectProperty.Register(nameof(Value), typeof(object), typeof(RoleModelRoleCondition));
		}

    /// <summary>
    /// Инициализирует новый экземпляр класса <see cref="RoleModelRoleCondition"/>.
    /// </summary>
		internal RoleModelRoleCondition() {}
		internal RoleModelRoleCondition(ObjectInitializationData data) : base(data) {}
		
    /// <summary>
    /// Возвращает описание объекта RoleModelRoleConditionParameter (тип параметра проверяемого при вычислении условия).
    /// </summary>
    /// <returns>Описание объекта RoleModelRoleConditionParameter.</returns> 
		public string GetParameterDescription()
		{
			// Field conditions describe themselves through ExtendedParameterDescription rather
			// than the enum name, so that text must be set before a Field condition is shown.
			if (Parameter == RoleModelRoleConditionParameter.Field)
				return ExtendedParameterDescription;

			// Every other parameter goes to the static lookup, which falls back to the enum name
			// for values without a resource.
			return GetParameterDescription(Parameter);
		}

    /// <summary>
    /// Возвращает описание объекта RoleModelRoleConditionOperation (операция выполняемая при вычислении условия).
    /// </summary>
    /// <returns>Описание объекта RoleModelRoleConditionOperation.</returns>
		public string GetOperationDescription()
		{
			return GetOperationDescription(Operation);
		}

    /// <summary>
    /// Возвращает описание объекта RoleModelRoleConditionParameter (тип параметра проверяемого при вычислении условия).
    /// </summary>
    /// <param name="parameter">Объект RoleModelRoleConditionParameter.</param>
    /// <returns>Описание объекта RoleModelRoleConditionParameter.</returns>
		public static string GetParameterDescription(RoleModelRoleConditionParameter parameter)
		{
			// The default branch always overwrites this, so the empty string is never what the
			// method returns.
			string result = string.Empty;

			switch (parameter)
			{
				case RoleModelRoleConditionParameter.I:
					result = Resources.RoleModelService_ConditionParameterI;
					break;
				case RoleModelRoleConditionParameter.Manager:
					result = Resources.RoleModelService_ConditionParameterManager;
					break;
				case RoleModelRoleConditionParameter.Subordinates:
					result = Resources.RoleModelService_ConditionParameterSubordinates;
					break;
				case RoleModelRoleConditionParameter.SubordinatesAll:
					result = Resources.RoleModelService_ConditionParameterSubordinatesAll;
					break;
				case RoleModelRoleConditionParameter.SubordinatesTempDeputy:
					result = Resources.RoleModelService_ConditionParameterSubordinatesTempDeputies;
					break;
				case RoleModelRoleConditionParameter.SubordinatesPermDeputy:
					result = Resources.RoleModelService_ConditionParameterSubordinatesPermDeputies;
					break;
				case RoleModelRoleConditionParameter.Deputy:
					result = Resources.RoleModelService_ConditionParameterDeputy;
					break;
				case RoleModelRoleConditionParameter.Deputized:
					result = Resources.RoleModelService_ConditionParameterDeputized;
					break;
				case RoleModelRoleConditionParameter.FirstActiveDeputy:
					result = Resources.RoleModelService_ConditionParameterFirstActiveDeputy;
					break;
				case RoleModelRoleConditionParameter.FirstActiveDeputyByPerf:
					result = Resources.RoleModelService_ConditionParameterFirstActiveDeputyByPerf;
					break;
				case RoleModelRoleConditionParameter.FirstActiveDeputyOfTheResponsiblePerformer:
					result = Resources.RoleModelService_ConditionParameterFirstActiveDeputyOfTheResponsiblePerformer;
					break;
				case RoleModelRoleConditionParameter.FirstActivePermanentDeputy:
					result = Resources.RoleModelService_ConditionParameterFirstActivePermanentDeputy;
					break;
				case RoleModelRoleConditionParameter.FirstActiveTempDeputy:
					result = Resources.RoleModelService_ConditionParameterFirstActiveTempDeputy;
					break;
				case RoleModelRoleConditionParameter.FirstActiveDeputyBySignature:
					result = Resources.RoleModelService_ConditionParameterFirstActiveDeputyBySignature;
					break;
				case RoleModelRoleConditionParameter.MeIsFirstPermanent:
					result = Resources.RoleModelService_ConditionParameterMeIsFirstPermanent;
					break;
				case RoleModelRoleConditionParameter.InactiveMeIsFirstActive:
					result = Resources.RoleModelService_ConditionParameterInactiveMeIsFirstActive;
					break;
				case RoleModelRoleConditionParameter.DeputyForSign:
					result = Resources.RoleModelService_ConditionParameterDeputyForSign;
					break;
				case RoleModelRoleConditionParameter.Today:
					result = Resources.RoleModelService_ConditionParameterToday;
					break;
				case RoleModelRoleConditionParameter.Now:
					result = Resources.RoleModelService_ConditionParameterNow;
					break;
				case RoleModelRoleConditionParameter.Everyone:
					result = Resources.RoleModelService__RoleEveryone;
					break;

				default:
					// Enum values without a localized resource, including Card, Employee,
					// Department, Function and Field, come back as their raw enum name.
					result = parameter.ToString();
					break;
			}

			return result;
		}

    /// <summary>
    /// Возвращает описание объекта RoleModelRoleConditionOperation (операция выполняемая при вычислении условия).
    /// </summary>
    /// <param name="operation">Объект RoleModelRoleConditionOperation.</param>
    /// <returns>Описание объекта RoleModelRoleConditionOperation.</returns>
		public static string GetOperationDescription(RoleModelRoleConditionOperation operation)
		{
			string result = string.Empty;

			switch (operation)
			{
				case RoleModelRoleConditionOperation.Equals:
					result = Resources.RoleModelService_ConditionOperationEquals;
					break;
				case RoleModelRoleConditionOperation.Greater:
					result = Resources.RoleModelService_ConditionOperationGreater;
					break;
				case RoleModelRoleConditionOperation.GreaterOrEquals:
					result = Resources.RoleModelService_ConditionOperationGreaterOrEquals;
					break;
				case RoleModelRoleConditionOperation.Less:
					result = Resources.RoleModelService_ConditionOperationLess;
					break;
				case RoleModelRoleConditionOperation.LessOrEquals:
					result = Resources.RoleModelService_ConditionOperationLessOrEquals;
					break;
				case RoleModelRoleConditionOperation.NotEquals:
					result = Resources.RoleModelService_ConditionOperationNotEquals;
					break;
				case RoleModelRoleConditionOperation.IsManager:
					result = Resources.RoleModelService_ConditionOperationIsManager;
					break;
				case RoleModelRoleConditionOperation.HoldsPosition:
					result = Resources.RoleModelService_ConditionOperationHoldsPosition;
					break;
				case RoleModelRoleConditionOperation.SameDepartment:
					result = Resources.RoleModelService_ConditionOperationSameDepartment;
					break;
				case RoleModelRoleConditionOperation.InGroup:
					result = Resources.RoleModelService_ConditionOperationInGroup;
					break;
				case RoleModelRoleConditionOperation.NotInGroup:
					result = Resources.RoleModelService_ConditionOperationNotInGroup;
					break;
				case RoleModelRoleConditionOperation.InDepartment:
					result = Resources.RoleModelService_ConditionOperationInDepartment;
					break;
				case RoleModelRoleConditionOperation.NotInDepartment:
					result = Resources.RoleModelService_ConditionOperationNotInDepartment;
					break;
				case RoleModelRoleConditionOperation.Contains:
					result = Resources.RoleModelService_ConditionOperationContains;
					break;
				case RoleModelRoleConditionOperation.StartsWith:
					result = Resources.RoleModelService_ConditionOperationStartsWith;
					break;
				case RoleModelRoleConditionOperation.InGroupFromCardField:
					result = Resources.RoleModelService_ConditionOperationInGroupFromCardField;
					break;
				case RoleModelRoleConditionOperation.InDepartmentFromCardField:
					result = Resources.RoleModelService_ConditionOperationInDepartmentFromCardField;
					break;
				case RoleModelRoleConditionOperation.InDepartmentFromCardFieldShallow:
					result = Resources.RoleModelService_ConditionOperationInDepartmentFromCardFieldShallow;
					break;
				case RoleModelRoleConditionOperation.InGroupFromCardFieldShallow:
					result = Resources.RoleModelService_ConditionOperationInGroupFromCardFieldShallow;
					break;
				case RoleModelRoleConditionOperation.ValueIsNull:
					result = Resources.RoleModelService_ValueIsNull;
					break;
				case RoleModelRoleConditionOperation.ValueIsNotNull:
					result = Resources.RoleModelService_ValueIsNotNull;
					break;
				default:
					// Unlisted operations, such as a custom trigger, are shown by enum name
					// instead of a localized text.
					result = operation.ToString();
					break;
			}

			return result;
		}

		#region ICloneable Members

    /// <summary>
    /// Создает копию данного экземпляра объекта <see cref="RoleModelRoleCondition"/>.
    /// </summary>
    /// <returns> Копия данного экземпляра объекта <see cref="RoleModelRoleCondition"/>.</returns>
		object ICloneable.Clone()
		{
			return Clone();
		}

    /// <summary>
    /// Создает копию данного экземпляра объекта <see cref="RoleModelRoleCondition"/>.
    /// </summary>
    /// <returns>Копия данного экземпляра объекта <see cref="RoleModelRoleCondition"/>.</returns>
		public RoleModelRoleCondition Clone()
		{
			// Parameter, Operation, Value and the extended parameter are copied by reference,
			// while the custom parameter and custom operation are cloned, so only those two are
			// detached from the source.
			RoleModelRoleCondition result = new RoleModelRoleCondition();
			result.Parameter = this.Parameter;
			result.Operation = this.Operation;
      if (this.ParameterCustom != null)
        result.ParameterCustom = ParameterCustom.Clone();
      if (this.OperationCustom != null)
        result.OperationCustom = OperationCustom.Clone();
			// ExtendedParameter and ExtendedParameterDescription are plain fields and not
			// registered properties, so they are copied by hand here.
			result.ExtendedParameter = this.ExtendedParameter;
			result.ExtendedParameterDescription = this.ExtendedParameterDescription;
			result.Value = this.Value;
			result.ValueDescription = this.ValueDescription;
			return result;
		}

		#endregion

		/// <summary>
		/// Returns true when the condition is usable; otherwise reason holds a formatted message
		/// naming the role, the parameter and the operation.
		/// </summary>
		internal bool Validate(bool isRoleCommon, out string reason)
		{
			bool result = false;
			reason = string.Empty;

			// An Everyone condition needs no value and passes for common roles too, so it skips
			// both checks below.
			if (Parameter == RoleModelRoleConditionParameter.Everyone)
				return true;

			// Проверяем задано ли для операции значение. Оно должно быть задано.
			if (!CheckManagerCondition())
			{
				// ConditionGroup.Role must be reachable here, so a condition checked outside a
				// group attached to a role cannot build this message.
				reason = string.Format(CultureInfo.InvariantCulture, Resources.RoleModelRoleCondition_ConditionValueNotSet,
					ConditionGroup.Role.Name,
					this.GetParameterDescription(),
					this.GetOperationDescription());
				return false;
			}

			// From here on the value check has passed; only the common-role restriction can still
			// fail the condition.
			result = true;
			// Если роль общая (для всех типов документов, то надо проверить, что она удовлетворяет общим требованиям,
			// на параметр и операцию которых не должно быть ограничений - наличие параметра должности или поля, 
			// требуют сравнения со значением подразделение или группа, учитывающие состояния),
			// дополнительно сконфигурированного типа документа и функции
			if (isRoleCommon && !CheckCommonRoleCondition())
			{
				reason = string.Format(CultureInfo.InvariantCulture, Resources.RoleModelRoleCondition_CommonRoleSettings,
					ConditionGroup.Role.Name,
					this.GetParameterDescription(),
					this.GetOperationDescription());
				return false;
			}

			return result;
		}

		/// <summary>
		/// IsManager must have no value, ValueIsNull and ValueIsNotNull need none, and every other
		/// operation must have one. For example,
		/// IsManager with Value null passes, and Equals with Value null fails.
		/// </summary>
		private bool CheckManagerCondition()
		{
			return ((Operation == RoleModelRoleConditionOperation.IsManager) && (Value == null)) ||
				(Operation == RoleModelRoleConditionOperation.ValueIsNull) ||
				(Operation == RoleModelRoleConditionOperation.ValueIsNotNull) ||
				((Operation != RoleModelRoleConditionOperation.IsManager) && (Value != null));
		}

		/// <summary>
		/// A common role rejects parameters bound to a specific card, employee, department,
		/// function or field, and operations that compare text or read positions or card fields.
		/// Anything else is allowed.
		/// </summary>
		private bool CheckCommonRoleCondition()
		{
			switch (Parameter)
			{
				case RoleModelRoleConditionParameter.Card:
				case RoleModelRoleConditionParameter.Employee:
				case RoleModelRoleConditionParameter.Department:
				case RoleModelRoleConditionParameter.Function:
				case RoleModelRoleConditionParameter.Field:
					return false;
			}

			switch (Operation)
			{
				case RoleModelRoleConditionOperation.StartsWith:
				case RoleModelRoleConditionOperation.Contains:
				case RoleModelRoleConditionOperation.HoldsPosition:
				case RoleModelRoleConditionOperation.SameDepartment:
				case RoleModelRoleConditionOperation.InDepartmentFromCardFieldShallow:
				case RoleModelRoleConditionOperation.InDepartmentFromCardField:
				case RoleModelRoleConditionOperation.InGroupFromCardField:
				case RoleModelRoleConditionOperation.InGroupFromCardFieldShallow:
					return false;
			}

			return true;
		}
	}
}
