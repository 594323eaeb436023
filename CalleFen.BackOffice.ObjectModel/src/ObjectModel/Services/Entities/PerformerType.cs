/*
 * Kinds of performer; None = 0 is the default value.
 */
namespace CalleFen.BackOffice.ObjectModel.Services.Entities
{
	public enum PerformerType
	{
		None = 0,
		Employee = 1,
		Unit = 2,
		Group = 3,
		Role = 4,
		SearchWord = 5
	}
}
