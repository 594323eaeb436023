/*
 * Five routing options; ByDefault is zero, making it the default value.
 */
namespace CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting
{
	public enum TaskRoutingType
	{
		ByDefault,
		OnlineTask,
		OutlookTask,
		TaskLink,
		DescriptionLetter
	}
}
