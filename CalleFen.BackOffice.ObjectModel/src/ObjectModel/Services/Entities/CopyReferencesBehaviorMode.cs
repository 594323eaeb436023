/*
 * Reference copy modes; DoNotCopy = 0 is the default value.
 */
namespace CalleFen.BackOffice.ObjectModel.Services.Entities
{
	public enum CopyReferencesBehaviorMode
	{
		DoNotCopy = 0,
		CreateResultCopy = 1,
		UseResultLink = 2
	}
}
