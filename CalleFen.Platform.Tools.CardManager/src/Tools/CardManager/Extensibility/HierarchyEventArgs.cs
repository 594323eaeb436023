using System;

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

	/// <summary>
	/// Node is the node that children were added under.
	/// </summary>
	internal sealed class HierarchyChildrenAddedEventArgs : HierarchyEventArgs
	{
		public HierarchyChildrenAddedEventArgs(HierarchyNode node)
			: base(node)
		{
		}
	}

	/// <summary>
	/// Node is the node that children were removed from.
	/// </summary>
	internal sealed class HierarchyChildrenRemovedEventArgs : HierarchyEventArgs
	{
		public HierarchyChildrenRemovedEventArgs(HierarchyNode node)
			: base(node)
		{
		}
	}
}
