/*
 * Wraps card-library metadata objects in hierarchy nodes: a library node yields card nodes, a card
 * node yields its sections and then its virtual fields, and a section node yields its nested
 * sections and then its fields. Each node keeps the wrapped object as Content and casts it back to
 * its own type for the caption and the children, so it must be built with the matching object. A
 * virtual field node gives the data items of a computed field as children, and each data item node
 * keeps that node as owner for its editor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;

using CalleFen.Platform.Data.Metadata.CardModel;
using CalleFen.Platform.Data.Metadata.ViewModel;
using CalleFen.Platform.Tools.CardManager.Extensibility;
using CalleFen.Platform.Tools.CardManager.MetadataEditor.Controls;

namespace CalleFen.Platform.Tools.CardManager.MetadataEditor
{
	/// <summary>
	/// A hierarchy node of a card-library object. Its node's children are listed in the result
	/// list, where the Open command (the default, also in the item's shortcut menu) selects them.
	/// </summary>
	internal abstract class MetadataNode : HierarchyNode, IResultViewItemProvider, IResultViewItem
	{
		/// <summary>
		/// Subclasses read Content back with a cast. The id is the wrapped object's Id, except for
		/// data items, which get a fresh Guid.
		/// </summary>
		protected MetadataNode(Guid id, object content)
			: base(id)
		{
			Content = content;
		}

		public CommandID ContextMenuID
		{
			get { return MetadataEditorCommands.ResultItemMenu; }
		}

		public CommandID DefaultCommandID
		{
			get { return MetadataEditorCommands.OpenItem; }
		}

		/// <summary>
		/// Lists the given parent's children, not this node's, filtered to result view items; every
		/// MetadataNode qualifies.
		/// </summary>
		public IEnumerable<IResultViewItem> GetResultViewItems(HierarchyNode parentNode)
		{
			return parentNode.Children.OfType<IResultViewItem>();
		}
	}

	internal sealed class LibraryNode : MetadataNode
	{
		public LibraryNode(CardLibrary library)
			: base(library.Id, library)
		{
		}

		public override string Caption
		{
			get { return ((CardLibrary)Content).Name; }
		}

		public override IEnumerable<HierarchyNode> CreateChildNodes()
		{
			return ((CardLibrary)Content).Cards.Select(card => (HierarchyNode)new CardNode(card));
		}

		public override IEditorControl CreateEditor()
		{
			return new LibraryEditorControl();
		}
	}

	internal sealed class CardNode : MetadataNode
	{
		public CardNode(Card card)
			: base(card.Id, card)
		{
		}

		public override string Caption
		{
			get { return ((Card)Content).Name; }
		}

		public override IEnumerable<HierarchyNode> CreateChildNodes()
		{
			Card card = (Card)Content;
			// Sections come first: a card with two sections and one virtual field yields
			// SectionNode, SectionNode, VirtualFieldNode.
			return card.Sections.Select(section => (HierarchyNode)new SectionNode(section))
				.Concat(card.VirtualFields.Select(field => (HierarchyNode)new VirtualFieldNode(field)));
		}

		public override IEditorControl CreateEditor()
		{
			return new CardEditorControl();
		}
	}

	internal sealed class SectionNode : MetadataNode
	{
		public SectionNode(CardSection section)
			: base(section.Id, section)
		{
		}

		public override string Caption
		{
			get { return ((CardSection)Content).Name; }
		}

		public override IEnumerable<HierarchyNode> CreateChildNodes()
		{
			CardSection section = (CardSection)Content;
			// Nested sections come before this section's own fields, as with a card's children.
			return section.Sections.Select(child => (HierarchyNode)new SectionNode(child))
				.Concat(section.Fields.Select(field => (HierarchyNode)new FieldNode(field)));
		}

		/// <summary>
		/// The section editor adds sections and fields under its section.
		/// </summary>
		public override HierarchyNode CreateChildNode(object content)
		{
			// The node type follows the content's runtime type. Null or any other type, such as a
			// CardVirtualField, matches neither test and yields null.
			if (content is CardSection)
				return new SectionNode((CardSection)content);
			if (content is SectionField)
				return new FieldNode((SectionField)content);

			return null;
		}

		public override IEditorControl CreateEditor()
		{
			return new SectionEditorControl();
		}
	}

	internal sealed class FieldNode : MetadataNode
	{
		public FieldNode(SectionField field)
			: base(field.Id, field)
		{
		}

		public override string Caption
		{
			get { return ((SectionField)Content).Name; }
		}
	}

	/// <summary>
	/// A virtual field of a card. Its definition is read once from the card's data; the data items
	/// of a computed field are its children, and their editors write the definition back.
	/// </summary>
	internal sealed class VirtualFieldNode : MetadataNode
	{
		public VirtualFieldNode(CardVirtualField field)
			: base(field.Id, field)
		{
			// The definition may be null; CreateChildNodes checks for that before reading it.
			VirtualField = field.GetVirtualField();
		}

		public VirtualField VirtualField { get; private set; }

		public override string Caption
		{
			get { return ((CardVirtualField)Content).Name; }
		}

		public override IEnumerable<HierarchyNode> CreateChildNodes()
		{
			DataItemCollector collector = new DataItemCollector();
#pragma warning disable 612 // Item, marked obsolete, is the only access to the definition's computed field.
			// A null definition, or one whose item is not a ComputedField, leaves the collector
			// empty, so the node has no children.
			ComputedField computedField = (VirtualField != null) ? VirtualField.Item as ComputedField : null;
#pragma warning restore 612
			if (computedField != null)
				computedField.Accept(collector);

			return collector.Items.Select(item => (HierarchyNode)new DataItemNode(item, this));
		}

		private sealed class DataItemCollector : ViewObjectVisitor
		{
			public readonly List<DataItem> Items = new List<DataItem>();

			/// <summary>
			/// Collects each DataItem the traversal visits, in visit order; an item visited twice
			/// is listed twice.
			/// </summary>
			public override void Visit(DataItem node)
			{
				Items.Add(node);
			}
		}
	}

	internal sealed class DataItemNode : MetadataNode
	{
		private readonly VirtualFieldNode owner;

		/// <summary>
		/// A new Guid is drawn each time, so recreating the children gives the same data items
		/// different ids.
		/// </summary>
		public DataItemNode(DataItem dataItem, VirtualFieldNode owner)
			: base(Guid.NewGuid(), dataItem)
		{
			this.owner = owner;
		}

		public override string Caption
		{
			get { return ViewHelper.GetDescription((DataItem)Content); }
		}

		public override IEditorControl CreateEditor()
		{
			// All data item nodes of one virtual field pass the same VirtualField instance, the
			// one read in the owner's constructor.
			return new DataItemEditorControl((CardVirtualField)owner.Content, owner.VirtualField);
		}
	}
}
