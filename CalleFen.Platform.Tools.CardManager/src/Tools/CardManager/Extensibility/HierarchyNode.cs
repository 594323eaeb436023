using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using CalleFen.Platform.Tools.CardManager.MetadataEditor;

namespace CalleFen.Platform.Tools.CardManager.Extensibility
{
	/// <summary>
	/// A node of the program's hierarchy, found by its Id. Parent and Children are kept by the
	/// hierarchy service as nodes are added and removed. A node that stands for an object gives it
	/// as Content, with the editor for it and the nodes of the objects under it.
	/// </summary>
	internal abstract class HierarchyNode
	{
		private readonly List<HierarchyNode> children = new List<HierarchyNode>();

		protected HierarchyNode(Guid id)
		{
			Id = id;
		}

		public Guid Id { get; private set; }

		public abstract string Caption { get; }

		public object Content { get; protected set; }

		public HierarchyNode Parent { get; internal set; }

		public ReadOnlyCollection<HierarchyNode> Children
		{
			get { return children.AsReadOnly(); }
		}

		internal List<HierarchyNode> ChildList
		{
			get { return children; }
		}

		/// <summary>
		/// The nodes of the objects under Content; the hierarchy service adds them with the node.
		/// </summary>
		public virtual IEnumerable<HierarchyNode> CreateChildNodes()
		{
			return new HierarchyNode[0];
		}

		/// <summary>
		/// The node of an object added under Content (IEditorControlHost.AddNode), or null when
		/// this node holds no such object.
		/// </summary>
		public virtual HierarchyNode CreateChildNode(object content)
		{
			return null;
		}

		/// <summary>
		/// A new editor of Content, or null for a node without one.
		/// </summary>
		public virtual IEditorControl CreateEditor()
		{
			return null;
		}
	}
}
