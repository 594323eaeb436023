/*
 * Unique card attributes combine by And, the default, or Or.
 */
namespace CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting
{
	public enum CardUniqueAttributesUnionType
	{
		And = 0,
		Or = 1
	}
}
