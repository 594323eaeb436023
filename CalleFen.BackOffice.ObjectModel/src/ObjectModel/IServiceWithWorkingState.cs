namespace CalleFen.BackOffice.ObjectModel
{
	/// <summary>
	/// Интерфейс сервиса, сообщающего о своей готовности к работе.
	/// </summary>
	public interface IServiceWithWorkingState
	{
		/// <summary>
		/// Проверяет, готов ли сервис к работе.
		/// </summary>
		/// <param name="reason">Причина неготовности.</param>
		/// <returns>Признак готовности.</returns>
		bool IsInWorkingState(out string reason);
	}
}
