/*
 * Four mail kinds, with implicit values 0 to 3 in declared order.
 */
namespace CalleFen.BackOffice.ObjectModel
{
	internal enum BeautifulMailType
	{
		Completion,

		Rejection,

		Acceptance,

		TaskGroupCompletion
	}
}
