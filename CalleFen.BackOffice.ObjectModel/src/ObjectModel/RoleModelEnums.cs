using System;
using CalleFen.BackOffice.Localization;

namespace CalleFen.BackOffice.ObjectModel
{
	public enum RoleModelConditionValueDayOfWeek: int
	{
		/// <summary>
		/// Monday is 0 here, whereas System.DayOfWeek has Sunday = 0. A direct cast shifts every
		/// day by one.
		/// </summary>
		Monday = 0,

		Tuesday = 1,

		Wednesday = 2,

		Thursday = 3,

		Friday = 4,

		Saturday = 5,

		Sunday = 6
	}

	public enum RoleModelConditionValueDayWorkStatus: int
	{
		Workday = 0,

		Holiday = 1
	}

	public enum RoleModelConditionValueTimeWorkStatus: int
	{
		WorkTime = 0,

		FreeTime = 1
	}

	public enum RoleModelCustomOperationParameter: int
	{
		User = 0,

		Date = 1,

		Time = 2,

		/// <summary>
		/// Custom = 99 leaves room for new built-in parameters below it.
		/// </summary>
		Custom = 99
	}

	public enum RoleModelCustomOperationValueType: int
	{
		Integer = 0,

		Float = 1,

		String = 2,

		Boolean = 3,

		Reference = 4,

		/// <summary>
		/// Custom = 99 leaves room for new built-in value types below it.
		/// </summary>
		Custom = 99
	}

	/// <summary>
	/// Типы пользовательских параметров
	/// </summary>
	public enum RoleModelCustomParameterType: int
	{
		Script = 0,

		Assembly = 1
	}

	/// <summary>
	/// Возможные статусы результата выполения операции
	/// </summary>
	public enum RoleModelOperationStatus: int
	{
		/// <summary>
		/// Операция не разрешена
		/// </summary>
		NotAllowed = 0,

		/// <summary>
		/// Allowed and Denied share the values 1 and 2 with AccessInfoOperationResult.
		/// </summary>
		Allowed = 1,

		Denied = 2
	}

	public enum RoleModelRoleConditionGroupOperation: int
	{
		And = 0,

		Or = 1
	}

	/// <summary>
	/// Список возможных операторов для проверки
	/// </summary>
	public enum RoleModelRoleConditionOperation: int
	{
		Equals = 0,

		NotEquals = 1,

		IsManager = 2,

		HoldsPosition = 3,

		SameDepartment = 4,

		InGroup = 5,

		NotInGroup = 6,

		InDepartment = 7,

		NotInDepartment = 8,

		Greater = 9,

		GreaterOrEquals = 10,

		Less = 11,

		LessOrEquals = 12,

		Contains = 13,

		StartsWith = 14,

		PerformRole = 15,

		InGroupFromCardField = 16,

		InGroupFromCardFieldShallow = 17,

		InDepartmentFromCardField = 18,

		InDepartmentFromCardFieldShallow = 19,

		/// <summary>
		/// The null checks sit at 98 and 99, apart from the comparison operators, so new operators
		/// can take 20 onward.
		/// </summary>
		ValueIsNull = 98,
		ValueIsNotNull = 99
	}

	/// <summary>
	/// сравниваемый параметр
	/// </summary>
	public enum RoleModelRoleConditionParameter: int
	{
		/// <summary>
		/// Values 0 to 16 are relations to the current user.
		/// </summary>
		I = 0,
		Manager = 1,
		Subordinates = 2,
		SubordinatesAll = 3,
		SubordinatesTempDeputy = 4,
		SubordinatesPermDeputy = 5,
		Deputy = 6,
		Deputized = 7,
		FirstActiveDeputy = 8,
		FirstActivePermanentDeputy = 9,
		FirstActiveTempDeputy = 10,
		FirstActiveDeputyByPerf = 11,
		FirstActiveDeputyOfTheResponsiblePerformer = 12,
		FirstActiveDeputyBySignature = 13,
		InactiveMeIsFirstActive = 14,
		MeIsFirstPermanent = 15,
		DeputyForSign = 16,

		/// <summary>
		/// Staff parameters that RoleModelRoleConditionMapper reads and writes with the staff value
		/// columns, the card-bound parameters that a common role may not use, and Custom, whose
		/// value a trigger computes. They follow the relations to the current user.
		/// </summary>
		Holding = 17,
		Group_Obsolete = 18,
		Department_Obsolete = 19,
		Post_Obsolete = 20,
		InstanceAuthor = 21,
		InstanceInitiator = 22,
		Originator = 23,
		OriginatorGroup = 24,
		OriginatorDepartment = 25,
		OriginatorHolding = 26,
		OriginatorManager = 27,
		Card = 28,
		Employee = 29,
		Department = 30,
		Function = 31,
		Custom = 32,

		/// <summary>
		/// Today, Now and Field take 96 to 98, and Everyone takes 100. The number 99 is not used.
		/// </summary>
		Today = 96,

		Now = 97,

		Field = 98,

		Everyone = 100
	}
}
