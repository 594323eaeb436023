using System;
using System.Security.Permissions;

namespace CalleFen.Platform.StorageServer
{
	/// <summary>
	/// Class provides information about employee for storage server
	/// </summary>
	public class EmployeeInfo
	{
		/// <summary>
		/// Both values are fixed at construction, so an instance always reports the id and status
		/// it was created with.
		/// </summary>
		private Guid employeeId;
		private EmployeeStatus status;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="employeeId"> Employee id </param>
		/// <param name="status">Employee status</param>
		public EmployeeInfo(Guid employeeId, EmployeeStatus status)
		{
			this.employeeId = employeeId;
			this.status = status;
		}

		/// <summary>
		/// Employee id
		/// </summary>
		public Guid Id
		{
			get { return employeeId; }
		}

		/// <summary>
		/// Employee status
		/// </summary>
		public EmployeeStatus Status
		{
			get { return status; }
		}
	}
}
