/*
 * Shows card libraries as checkable tree nodes with their card types as child nodes, so a user can
 * mark which card types apply. Initialize rebuilds the tree from the session's card manager. It
 * raises an adding event for each library and each card type, so a subscriber can drop a node or
 * set a type's starting check state. After that, OnAfterCheck keeps parent and children in step.
 * Checking a library sets all of its types, and a library is checked only when every one of its
 * types is checked. The suppressEvents flag is shared by Initialize and the check handlers, and it
 * stops check changes made in code from cascading or reaching subscribers.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CalleFen.Platform.CardHost;
using ConvertHelper = CalleFen.Platform.Interop.ConvertHelper;
using CalleFen.Platform.ObjectManager.Metadata;

namespace CalleFen.Platform.Settings.Navigator.AddIn
{
	#region Private classes

	/// <summary>
	/// Дерево карточек с библиотеками и типами карточек (используется для настройки доступности карточек в навигаторе).
	/// </summary>
	internal sealed class CardsTreeView : TreeView
	{
		#region Private fields

		/// <summary>
		/// While true, BeforeCheck and AfterCheck are not passed on and the parent/child cascade in
		/// OnAfterCheck does not run.
		/// </summary>
		private bool suppressEvents;
		private IContainer components;
		/// <summary>
		/// Holds one icon per library or card type, keyed by the id string from GetImageKey;
		/// InitializeComponent sets it as the tree's ImageList.
		/// </summary>
		private ImageList imageList;

		#endregion

		#region Constructors

		/// <summary>
		/// Конструктор по умолчанию.
		/// </summary>
		/// <remarks>После создания необходимо вызвать метод <see cref="Initialize"/>.</remarks>
		public CardsTreeView()
		{
			InitializeComponent();
		}

		#endregion

		#region Events

		/// <summary>
		/// Raised in Initialize once per library, before its node is created; setting Cancel on the
		/// args skips that library together with all of its card types.
		/// </summary>
		public event EventHandler<CardLibraryTreeNodeAddingEventArgs> CardLibraryTreeNodeAdding
		{
			// Handlers are kept in the control's Events list under the key object from
			// ControlEvents.
			add { Events.AddHandler(ControlEvents.CardLibraryTreeNodeAdding, value); }
			remove { Events.RemoveHandler(ControlEvents.CardLibraryTreeNodeAdding, value); }
		}

		private void OnCardLibraryTreeNodeAdding(CardLibraryTreeNodeAddingEventArgs args)
		{
			var handler = (EventHandler<CardLibraryTreeNodeAddingEventArgs>) Events[ControlEvents.CardLibraryTreeNodeAdding];
			if (handler != null)
				handler(this, args);
		}

		/// <summary>
		/// Raised once per card type, only for libraries that were not cancelled; Cancel skips the
		/// type, and Checked on the args becomes the node's starting check state.
		/// </summary>
		public event EventHandler<CardTypeTreeNodeAddingEventArgs> CardTypeTreeNodeAdding
		{
			add { Events.AddHandler(ControlEvents.CardTypeTreeNodeAdding, value); }
			remove { Events.RemoveHandler(ControlEvents.CardTypeTreeNodeAdding, value); }
		}

		private void OnCardTypeTreeNodeAdding(CardTypeTreeNodeAddingEventArgs args)
		{
			var handler = (EventHandler<CardTypeTreeNodeAddingEventArgs>) Events[ControlEvents.CardTypeTreeNodeAdding];
			if (handler != null)
				handler(this, args);
		}

		#endregion

		#region TreeView events

		/// <summary>
		/// Вызывается перед изменением флажка выбора элемента дерева.
		/// </summary>
		/// <param name="e">Параметры события <see cref="TreeView.OnBeforeCheck"/>.</param>
		protected override void OnBeforeCheck(TreeViewCancelEventArgs e)
		{
			if (!suppressEvents)
				base.OnBeforeCheck(e);
		}

		/// <summary>
		/// Вызывается после изменения флажка выбора элемента дерева.
		/// </summary>
		/// <param name="e">Параметры события <see cref="TreeView.OnAfterCheck"/>.</param>
		protected override void OnAfterCheck(TreeViewEventArgs e)
		{
			if (!suppressEvents)
			{
				// Set before touching other nodes, so the nested AfterCheck calls that those
				// changes cause return at once instead of cascading again.
				suppressEvents = true;

				try
				{
					// For a library node, its check state is copied to every child card type node.
					if (e.Node.Tag is CardLibrary)
					{
						foreach (TreeNode childNode in e.Node.Nodes)
							childNode.Checked = e.Node.Checked;
					}
					else if (e.Node.Tag is CardType)
					{
						// For a card type node, the library ends up checked only if all of its
						// children are checked; for example, checking the last unchecked of three
						// types checks the library, and unchecking any one type unchecks it.
						var libraryChecked = e.Node.Checked;

						if (e.Node.Checked)
							foreach (TreeNode cardNode in e.Node.Parent.Nodes)
								if (!cardNode.Checked)
								{
									libraryChecked = false;
									break;
								}

						e.Node.Parent.Checked = libraryChecked;
					}
				}
				finally
				{
					// Reset in finally, so an exception during the cascade does not leave the tree
					// ignoring check events.
					suppressEvents = false;
				}

				// Subscribers get AfterCheck only for the node that was actually changed, and only
				// after its parent or children are updated.
				base.OnAfterCheck(e);
			}
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Инициализирует список библиотек и карточек.
		/// </summary>
		/// <param name="session">Сессия пользователя.</param>
		public void Initialize(ObjectManager.UserSession session)
		{
			if (session == null)
				throw Error.ArgumentNull("session");

			// Suppressed while building, so setting Checked on the new nodes neither cascades nor
			// raises check events; BeginUpdate stops redrawing until EndUpdate.
			suppressEvents = true;
			BeginUpdate();

			try
			{
				// Each call rebuilds every node, but icons already in imageList stay cached.
				Nodes.Clear();

				foreach (CardLibrary cardLibrary in session.CardManager.CardLibraries)
				{
					var addingCardLibraryTreeNodeArgs = new CardLibraryTreeNodeAddingEventArgs(cardLibrary);
					OnCardLibraryTreeNodeAdding(addingCardLibraryTreeNodeArgs);

					if (!addingCardLibraryTreeNodeArgs.Cancel)
					{
						var libraryNode = AddCardLibraryTreeNode(Nodes, cardLibrary);
						// Starts true and becomes false at the first added type that is unchecked,
						// so a library with no added types ends up checked.
						var libraryChecked = true;

						foreach (CardType cardType in cardLibrary.CardTypes)
						{
							var addingCardTypeTreeNodeArgs = new CardTypeTreeNodeAddingEventArgs(cardType);
							OnCardTypeTreeNodeAdding(addingCardTypeTreeNodeArgs);

							if (!addingCardTypeTreeNodeArgs.Cancel)
							{
								AddCardTypeTreeNode(libraryNode.Nodes, cardType).Checked = addingCardTypeTreeNodeArgs.Checked;

								if (!addingCardTypeTreeNodeArgs.Checked)
									libraryChecked = false;
							}
						}

						// Set here directly, because the OnAfterCheck cascade is off during the
						// build.
						libraryNode.Checked = libraryChecked;
						libraryNode.Expand();
					}
				}
			}
			finally
			{
				EndUpdate();
				suppressEvents = false;
			}
		}

		private TreeNode AddCardLibraryTreeNode(TreeNodeCollection nodes, CardLibrary cardLibrary)
		{
			Icon icon = null;

			try
			{
				// If reading Icon throws, the exception is swallowed and the default library icon
				// is used, just as when the property returns null.
				icon = cardLibrary.Icon;
			}
			catch
			{
			}

			if (icon == null)
				icon = Resources.Icon_CardLibrary;

			var node = nodes.Add(cardLibrary.Name);
			// The same key is used for the normal and the selected image, so selecting a node
			// keeps its picture.
			node.ImageKey = node.SelectedImageKey = GetImageKey(icon, cardLibrary.Id);
			node.Tag = cardLibrary;
			return node;
		}

		private TreeNode AddCardTypeTreeNode(TreeNodeCollection nodes, CardType cardType)
		{
			Icon icon = null;

			try
			{
				icon = cardType.Icon;
			}
			catch
			{
			}

			if (icon == null)
				icon = Resources.Icon_CardType;

			var node = nodes.Add(cardType.Name);
			node.ImageKey = node.SelectedImageKey = GetImageKey(icon, cardType.Id);
			node.Tag = cardType;
			return node;
		}

		private string GetImageKey(Icon icon, Guid objectId)
		{
			// The key is the object id as a string, so an icon is added only the first time an id
			// is seen; later calls reuse the cached image and ignore the icon passed in.
			var imageKey = ConvertHelper.GuidToString(objectId);

			if (!imageList.Images.ContainsKey(imageKey))
				imageList.Images.Add(imageKey, icon);

			return imageKey;
		}

		#endregion

		#region Private classes

		private static class ControlEvents
		{
			/// <summary>
			/// Plain object instances used only as keys in the Events list.
			/// </summary>
			public static readonly object CardLibraryTreeNodeAdding = new object();
			public static readonly object CardTypeTreeNodeAdding = new object();
		}

		#endregion

		#region Component designer generated code

		/// <summary>
		/// Освобождает все используемые ресурсы.
		/// </summary>
		/// <param name="disposing">Значение <b>true</b>, если управляемые ресурсы должны быть удалены; иначе - <b>false</b></param>
		protected override void Dispose(bool disposing)
		{
			// components owns imageList, so disposing it also releases the cached icons.
			if (disposing && (components != null))
				components.Dispose();

			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			this.imageList = new ImageList(this.components);
			this.SuspendLayout();
			// 
			// imageList
			// 
			this.imageList.ColorDepth = ColorDepth.Depth32Bit;
			this.imageList.ImageSize = new Size(16, 16);
			this.imageList.TransparentColor = Color.Transparent;
			// 
			// CardsTreeView
			// 
			this.CheckBoxes = true;
			this.ImageIndex = 0;
			this.ImageList = this.imageList;
			this.SelectedImageIndex = 0;
			this.ResumeLayout(false);
		}

		#endregion
	}

	#endregion
}
