/*
 * Holds two settable strings, the user computer and the computer address.
 */
namespace CalleFen.BackOffice.ObjectModel.Services
{
	public interface ILogServiceCustom
	{
		string UserComputer { get; set; }
		
		string ComputerAddress { get; set; }
	}
}
