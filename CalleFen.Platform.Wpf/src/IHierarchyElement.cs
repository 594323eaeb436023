/*
 * Declares read-only name, description and display text for hierarchy nodes.
 */
namespace CalleFen.Platform.Wpf
{
	public interface IHierarchyElement
	{
		string Name { get; }
		string Description { get; }

		string DisplayName { get; }
	}
}
