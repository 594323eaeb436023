/*
 * Tells SourceSection, DestSection and Field tree entries apart; their underlying values are 0, 1
 * and 2.
 */
namespace CalleFen.Platform.Tools.CardManager.MetadataEditor.Controls
{
	internal enum SectionTreeType
	{
		SourceSection,
		DestSection,
		Field
	}
}
