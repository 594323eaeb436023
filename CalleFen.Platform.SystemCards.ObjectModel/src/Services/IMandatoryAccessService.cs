namespace CalleFen.Platform.SystemCards.ObjectModel.Services
{
	/// <summary>
	/// Сервис для работы с объектом МАНДАТНЫЙ ДОСТУП КАРТОТЕКИ
	/// </summary>
	public interface IMandatoryAccessService
	{
		/// <summary>
		/// Метод для добавления в МАНДАТНЫЙ ДОСТУП КАРТОТЕКИ нового объекта с переданной информацией
		/// </summary>
		/// <param name="accountName">Имя учётной записи пользователя или роли</param>
		/// <returns>Mandatory OM card object</returns>
		MandatoryAccessEmployeeAccess AddNewEmployeeAccess(string accountName);

		/// <summary>
		/// Метод для поиска нужного объекта в МАНДАТНЫЙ ДОСТУП КАРТОТЕКИ
		/// </summary>
		/// <param name="accountName">Имя учётной записи пользователя или роли</param>
		/// <returns>Mandatory OM card object</returns>
		MandatoryAccessEmployeeAccess FindEmployeeAccess(string accountName);
	}
}
