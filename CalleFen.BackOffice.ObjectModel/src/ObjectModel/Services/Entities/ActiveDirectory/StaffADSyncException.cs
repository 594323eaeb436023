/*
 * Exception subclass with no members of its own; its three constructors pass the message and inner
 * exception straight to Exception.
 */
namespace CalleFen.BackOffice.ObjectModel.Services.Entities.ActiveDirectory
{
	using System;

	public class StaffADSyncException : Exception
	{
		public StaffADSyncException() : base()
		{
			
		}

		public StaffADSyncException(string message) : base(message) 
		{
			
		}

		public StaffADSyncException(string message, Exception inner) : base(message, inner)
		{
		}
	}
}
