/*
 * Two recall enums; Delete and DoNothing have swapped numeric values.
 */
namespace CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting
{
	public enum RecallChildrenMode
	{
		Delete = 0,
		Recall = 1,
		DoNothing = 2
	}

	public enum RecallChildrenTaskGroupsMode
	{
		DoNothing = 0,
		Recall = 1,
		Delete = 2
	}
}
