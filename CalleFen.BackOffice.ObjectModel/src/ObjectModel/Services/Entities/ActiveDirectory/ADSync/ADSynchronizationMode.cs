/*
 * Names the two directions a sync runs between dictionary and AD.
 */
namespace CalleFen.BackOffice.ObjectModel.Services.Entities.ActiveDirectory.ADSync
{
	public enum ADSynchronizationMode
	{
		FromDictionaryToAD,
		FromADToDictionary
	}
}
