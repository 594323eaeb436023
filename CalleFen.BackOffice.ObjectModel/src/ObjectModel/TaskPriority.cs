namespace CalleFen.BackOffice.ObjectModel
{
	/// <summary>
	/// Приоритет задачи маршрута
	/// </summary>
	public enum TaskPriority: int
	{
		/// <summary>
		/// Low is 0 here but 1 in TaskGroupUrgency. Do not cast between them.
		/// </summary>
		Low = 0,

		Normal = 1,

		High = 2
	}
}
