/*
 * Adds an observable collection of child elements, so elements can nest.
 */
using System.Collections.ObjectModel;

namespace CalleFen.Platform.Wpf
{
	public interface IHierarchyGroupElement : IHierarchyElement
	{
		ObservableCollection<IHierarchyElement> Items { get; }
	}
}
