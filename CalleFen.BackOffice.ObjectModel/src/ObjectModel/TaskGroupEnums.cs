using CalleFen.BackOffice.Localization;


namespace CalleFen.BackOffice.ObjectModel
{
	/// <summary>
	/// Порядок исполнения
	/// </summary>
	public enum TaskGroupExecutionType: int
	{
		/// <summary>
		/// Serial is zero and is the default.
		/// </summary>
		Serial = 0,

		Parallel = 1
	}

	/// <summary>
	/// Контроль
	/// </summary>
	public enum TaskGroupPerformanceControl: int
	{
		WithoutControl = 0,

		OnControl = 1
	}

	/// <summary>
	/// Срочность
	/// </summary>
	public enum TaskGroupUrgency
	{
		/// <summary>
		/// Numbering starts at 1, so default(TaskGroupUrgency) is 0, which is not a named value.
		/// </summary>
		Low = 1,

		Normal = 2,

		High = 3
	}
}
