using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectManager.Metadata;

namespace CalleFen.Platform.WinForms.DataSource.Design
{
	/// <summary>
	/// The card types of a session under their libraries (and, with <see cref="ShowSections"/>, their
	/// sections), for the data-source wizards to pick a card type or a section from.
	/// </summary>
	internal sealed class CardsTreeView : TreeView
	{
		private const string RootKey = "CardsRoot", LibraryKey = "CardLibrary", TypeKey = "CardType", SectionKey = "CardSection";

		public CardsTreeView()
		{
			ImageList = new ImageList { ColorDepth = ColorDepth.Depth32Bit, ImageSize = new Size(16, 16) };
			ImageList.Images.Add(RootKey, Resources.Icon_CardsRoot);
			ImageList.Images.Add(LibraryKey, Resources.Icon_CardLibrary);
			ImageList.Images.Add(TypeKey, Resources.Icon_CardType);
			ImageList.Images.Add(SectionKey, Resources.Icon_CardSection);
		}

		/// <summary>Whether the sections (and their subsections) are listed under each card type.</summary>
		public bool ShowSections { get; set; }

		/// <summary>The card type selected, or the type of the section selected; empty otherwise.</summary>
		public Guid CardTypeId
		{
			get
			{
				CardType cardType = SelectedCardType;
				return cardType != null ? cardType.Id : Guid.Empty;
			}
		}

		/// <summary>The section selected; empty when no section is.</summary>
		public Guid SectionTypeId
		{
			get
			{
				Section section = SelectedNode != null ? SelectedNode.Tag as Section : null;
				return section != null ? section.Id : Guid.Empty;
			}
		}

		/// <summary>Whether the card type selected (or the type of the section selected) is a dictionary.</summary>
		public bool DictionarySelected
		{
			get
			{
				CardType cardType = SelectedCardType;
				return cardType != null && (cardType.Flags & CardTypeFlags.Dictionary) == CardTypeFlags.Dictionary;
			}
		}

		private CardType SelectedCardType
		{
			get
			{
				for (TreeNode node = SelectedNode; node != null; node = node.Parent)
				{
					if (node.Tag is CardType)
						return (CardType)node.Tag;
				}
				return null;
			}
		}

		/// <summary>Fills the tree from the session's card libraries; the root and the libraries are expanded.</summary>
		public void Initialize(UserSession session)
		{
			if (session == null)
				throw Error.ArgumentNull("session");

			BeginUpdate();
			try
			{
				Nodes.Clear();
				TreeNode root = AddNode(Nodes, Resources.CardsTreeView_CardsRoot, RootKey, null);
				foreach (CardLibrary library in session.CardManager.CardLibraries)
				{
					TreeNode libraryNode = AddNode(root.Nodes, library.Name, LibraryKey, library);
					foreach (CardType cardType in library.CardTypes)
					{
						TreeNode typeNode = AddNode(libraryNode.Nodes, cardType.Name, TypeKey, cardType);
						if (ShowSections)
							AddSections(typeNode.Nodes, cardType.Sections);
					}
					libraryNode.Expand();
				}
				root.Expand();
			}
			finally
			{
				EndUpdate();
			}
		}

		private static void AddSections(TreeNodeCollection nodes, IEnumerable sections)
		{
			foreach (Section section in sections)
				AddSections(AddNode(nodes, section.Name, SectionKey, section).Nodes, section.Sections);
		}

		private static TreeNode AddNode(TreeNodeCollection nodes, string text, string imageKey, object tag)
		{
			TreeNode node = nodes.Add(text);
			node.ImageKey = node.SelectedImageKey = imageKey;
			node.Tag = tag;
			return node;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && ImageList != null)
			{
				ImageList.Dispose();
				ImageList = null;
			}
			base.Dispose(disposing);
		}
	}
}
