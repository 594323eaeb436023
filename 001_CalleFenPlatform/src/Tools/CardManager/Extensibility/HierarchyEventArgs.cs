using System;
using System.Collections.Generic;

namespace CalleFen.Platform.Tools.CardManager.Extensibility
{
	internal class HierarchyEventArgs : EventArgs
	{
		public HierarchyEventArgs(HierarchyNode node)
		{
			Node = node;
		}

		/// <summary>
		/// The node concerned; null for the top of the hierarchy.
		/// </summary>
		public HierarchyNode Node { get; private set; }
	}

	internal sealed class HierarchyChildrenAddedEventArgs : HierarchyEventArgs
	{
		public HierarchyChildrenAddedEventArgs(HierarchyNode node, IEnumerable<HierarchyNode> children)
			: base(node)
		{
			Children = children;
		}

		public IEnumerable<HierarchyNode> Children { get; private set; }
	}

	internal sealed class HierarchyChildrenRemovedEventArgs : HierarchyEventArgs
	{
		public HierarchyChildrenRemovedEventArgs(HierarchyNode node, IEnumerable<HierarchyNode> children)
			: base(node)
		{
			Children = children;
		}

		public IEnumerable<HierarchyNode> Children { get; private set; }
	}
}
