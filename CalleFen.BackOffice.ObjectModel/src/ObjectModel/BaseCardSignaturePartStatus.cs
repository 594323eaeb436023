/*
 * Status of a signed card part; Expiring is 5, after Error.
 */
namespace CalleFen.BackOffice.ObjectModel
{
	public enum BaseCardSignaturePartStatus
	{
		Unknown = 0,

		Valid = 1,

		Invalid = 2,

		Expired = 3,

		Error = 4,

		Expiring = 5
	}
}
