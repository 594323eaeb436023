/*
 * Three join section kinds, Regular, Main and Table, with default underlying values 0, 1 and 2.
 */
namespace CalleFen.Platform.Tools.CardManager.MetadataEditor.Controls
{
	internal enum JoinSectionType
	{
		Regular,
		Main,
		Table
	}
}
