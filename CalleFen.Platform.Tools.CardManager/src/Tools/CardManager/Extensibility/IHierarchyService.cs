/*
 * Holds the selected HierarchyNode, finds nodes by Guid, and can select, expand, refresh or remove
 * a node or add children under it; it also offers events for selection, property changes,
 * expansion and for children being added or removed.
 */
using System;
using System.Collections.Generic;

namespace CalleFen.Platform.Tools.CardManager.Extensibility
{
	internal interface IHierarchyService
	{
		HierarchyNode Selection { get; }

		event EventHandler<HierarchyEventArgs> SelectionChanged;
		event EventHandler<HierarchyEventArgs> PropertyChanged;
		event EventHandler<HierarchyEventArgs> Expanded;
		event EventHandler<HierarchyChildrenAddedEventArgs> ChildrenAdded;
		event EventHandler<HierarchyChildrenRemovedEventArgs> ChildrenRemoved;

		HierarchyNode Find(Guid nodeId);
		void Select(HierarchyNode node);
		void Expand(HierarchyNode node);
		void Refresh(HierarchyNode node);
		void Remove(HierarchyNode node);
		void AddChildren(HierarchyNode node, IEnumerable<HierarchyNode> children);
	}
}
