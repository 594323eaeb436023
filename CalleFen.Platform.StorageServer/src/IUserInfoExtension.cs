namespace CalleFen.Platform.StorageServer
{
	/// <summary>Представляет контракт для получения информации о сотрудниках.</summary>
    public interface IUserInfoExtension
    {
        /// <summary>
        /// Returns the information on the current employee.
        /// </summary>
        EmployeeInfo GetEmployeeInfo();
    }
}
