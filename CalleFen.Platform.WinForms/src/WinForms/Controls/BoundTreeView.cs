using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Diagnostics.CodeAnalysis;
using System.Security.Permissions;
using CalleFen.Platform.WinForms.Design;
using CalleFen.Platform.WinForms.Controls.Design;
using CalleFen.Platform.WinForms.Design.Serialization;
using CalleFen.Platform.WinForms.DataSource;

namespace CalleFen.Platform.WinForms.Controls
{
	/// <summary>
	/// Представляет элемент управления, отображающий иерархию объектов в привязанном источнике данных.
	/// </summary>
	[ResDescription("BoundTreeView")]
	[ToolboxItem(true)]
	[ToolboxBitmap(typeof(BoundTreeView), "BoundTreeView.png")]
	[DesignerSerializer(typeof(OwnedComponentCodeDomSerializer<BoundTreeView>), typeof(CodeDomSerializer))]
	public class BoundTreeView : TreeView
	{
		/// <summary>
		/// Имена событий.
		/// </summary>
		private static class ControlEvents
		{
			/// <summary>
			/// Keys are matched by reference in the Events list, so each one needs its own object
			/// instance.
			/// </summary>
			public static readonly object ValueFormatting = new object();
			public static readonly object TreeNodeAdded = new object();
		}

		#region TreeNode classes

		/// <summary>
		/// Представляет узел дерева, который связан с объектами в заданном контейнере данных.
		/// </summary>
		private class BindableTreeNode : ExpandableTreeNode
		{
			/// <summary>
			/// Инициализирует новый экземпляр класса <see cref="BindableTreeNode"/>.
			/// </summary>
			/// <param name="beforeExpand">
			/// Обработчик события перед развертыванием узла дерева, при множественном наследовании должен быть определен только один раз для одного блока узлов.
			/// </param>
			/// <param name="bindingParent">
			/// Контейнер данных, из которого был получен некоторый объект.
			/// </param>
			public BindableTreeNode(TreeViewCancelEventHandler beforeExpand, IHierarchyList bindingParent)
				: base(beforeExpand)
			{
				this.bindingParent = bindingParent;
			}

			/// <summary>
			/// Возвращает контейнер данных, из которого был получен некоторый объект.
			/// </summary>
			public IHierarchyList BindingParent
			{
				get { return bindingParent; }
			}

			/// <summary>
			/// Возвращает или задает объект, представляемый данным узлом.
			/// </summary>
			public object Data { get; set; }

			private IHierarchyList bindingParent;
		}

		/// <summary>
		/// Представляет корневой узел дерева, который связан с объектами в заданном контейнере данных.
		/// </summary>
		private sealed class RootTreeNode : BindableTreeNode
		{
			/// <summary>
			/// Инициализирует новый экземпляр класса <see cref="RootTreeNode"/>.
			/// </summary>
			/// <param name="beforeExpand">
			/// Обработчик события перед развертыванием узла дерева, при множественном наследовании должен быть определен только один раз для одного блока узлов.
			/// </param>
			/// <param name="bindingParent">
			/// Контейнер данных, из которого был получен некоторый объект.
			/// </param>
			public RootTreeNode(TreeViewCancelEventHandler beforeExpand, IHierarchyList bindingParent)
				: base(beforeExpand, bindingParent)
			{
			}

			/// <summary>
			/// Возвращает или задает список объектов, содержащихся в корневом контейнере данных.
			/// </summary>
			public IList RootList { get; set; }
		}

		#endregion

		#region EmptyList class

		/// <summary>
		/// Представляет пустой список объектов.
		/// </summary>
		private sealed class EmptyList : BindingList<object>, ITypedList, IHierarchyList
		{
			/// <summary>
			/// Инициализирует новый экземпляр класса <see cref="EmptyList"/>.
			/// </summary>
			/// <param name="propDescriptors">
			/// Описатели свойств объектов в иерархии.
			/// </param>
			public EmptyList(PropertyDescriptorCollection propDescriptors)
			{
				this.propDescriptors = propDescriptors;
			}

			#region ITypedList Members

			PropertyDescriptorCollection ITypedList.GetItemProperties(PropertyDescriptor[] listAccessors)
			{
				return propDescriptors;
			}

			string ITypedList.GetListName(PropertyDescriptor[] listAccessors)
			{
				return String.Empty;
			}

			#endregion

			#region IHierarchyList Members

			/// <summary>
			/// Items here have no parent and no children, so the root's own container never yields
			/// a hierarchy.
			/// </summary>
			object IHierarchyList.GetParent(object item)
			{
				return null;
			}

			bool IHierarchyList.HasChildren(object item)
			{
				return false;
			}

			IHierarchyList IHierarchyList.GetChildren(object item)
			{
				return null;
			}

			#endregion

			private PropertyDescriptorCollection propDescriptors;
		}

		#endregion

		#region TreeViewHierarchyList class

		/// <summary>
		/// Представляет список объектов в иерархии, связанных с другим списком.
		/// </summary>
		private sealed class TreeViewHierarchyList : IHierarchyList, ITypedList
		{
			/// <summary>
			/// Инициализирует новый экземпляр класса <see cref="TreeViewHierarchyList"/>.
			/// </summary>
			/// <param name="node">
			/// Узел, в котором нужно отображать объекты в списке.
			/// </param>
			/// <param name="list">
			/// Список, объекты из которого нужно отображать в виде дочерних узлов заданного родительского узла.
			/// </param>
			public TreeViewHierarchyList(TreeNode node, IHierarchyList list)
			{
				if (node == null)
				{
					throw Error.ArgumentNull("node");
				}
				if (list == null)
				{
					throw Error.ArgumentNull("list");
				}
				this.node = node;
				this.list = list;
				this.list.ListChanged += OnListChanged;
			}

			/// <summary>
			/// Возвращает узел, в котором данный список отображает объекты.
			/// </summary>
			public TreeNode ListOwner
			{
				get { return node; }
			}

			/// <summary>
			/// Возвращает список обработчиков событий.
			/// </summary>
			private EventHandlerList Events
			{
				get
				{
					if (handlerList == null)
					{
						handlerList = new EventHandlerList();
					}
					return handlerList;
				}
			}

			#region IHierarchyList Members

			public object GetParent(object item)
			{
				return list.GetParent(item);
			}

			public bool HasChildren(object item)
			{
				return list.HasChildren(item);
			}

			public IHierarchyList GetChildren(object item)
			{
				return list.GetChildren(item);
			}

			#endregion

			#region IBindingList Members

			public void AddIndex(PropertyDescriptor property)
			{
				list.AddIndex(property);
			}

			public object AddNew()
			{
				return list.AddNew();
			}

			public bool AllowEdit
			{
				get { return list.AllowEdit; }
			}

			public bool AllowNew
			{
				get { return list.AllowNew; }
			}

			public bool AllowRemove
			{
				get { return list.AllowRemove; }
			}

			public void ApplySort(PropertyDescriptor property, ListSortDirection direction)
			{
				list.ApplySort(property, direction);
			}

			public int Find(PropertyDescriptor property, object key)
			{
				return list.Find(property, key);
			}

			public bool IsSorted
			{
				get { return list.IsSorted; }
			}

			public event ListChangedEventHandler ListChanged
			{
				// Handlers are kept per wrapper. OnListChanged passes the inner list's events on
				// to them with the wrapper as sender.
				add { Events.AddHandler(HierarchyListChanged, value); }
				remove { Events.RemoveHandler(HierarchyListChanged, value); }
			}

			public void RemoveIndex(PropertyDescriptor property)
			{
				list.RemoveIndex(property);
			}

			public void RemoveSort()
			{
				list.RemoveSort();
			}

			public ListSortDirection SortDirection
			{
				get { return list.SortDirection; }
			}

			public PropertyDescriptor SortProperty
			{
				get { return list.SortProperty; }
			}

			public bool SupportsChangeNotification
			{
				get { return list.SupportsChangeNotification; }
			}

			public bool SupportsSearching
			{
				get { return list.SupportsSearching; }
			}

			public bool SupportsSorting
			{
				get { return list.SupportsSorting; }
			}

			#endregion

			#region IList Members

			public int Add(object value)
			{
				return list.Add(value);
			}

			public void Clear()
			{
				list.Clear();
			}

			public bool Contains(object value)
			{
				return list.Contains(value);
			}

			public int IndexOf(object value)
			{
				return list.IndexOf(value);
			}

			public void Insert(int index, object value)
			{
				list.Insert(index, value);
			}

			public bool IsFixedSize
			{
				get { return list.IsFixedSize; }
			}

			public bool IsReadOnly
			{
				get { return list.IsReadOnly; }
			}

			public void Remove(object value)
			{
				list.Remove(value);
			}

			public void RemoveAt(int index)
			{
				list.RemoveAt(index);
			}

			public object this[int index]
			{
				get { return list[index]; }
				set { ((IList)list)[index] = value; }
			}

			#endregion

			#region ICollection Members

			public void CopyTo(Array array, int index)
			{
				list.CopyTo(array, index);
			}

			public int Count
			{
				get { return list.Count; }
			}

			public bool IsSynchronized
			{
				get { return list.IsSynchronized; }
			}

			public object SyncRoot
			{
				get { return list.SyncRoot; }
			}

			#endregion

			#region IEnumerable Members

			public IEnumerator GetEnumerator()
			{
				return list.GetEnumerator();
			}

			#endregion

			private void OnListChanged(object sender, ListChangedEventArgs e)
			{
				ListChangedEventHandler eventHandler = (ListChangedEventHandler)Events[HierarchyListChanged];

				if (eventHandler != null)
				{
					eventHandler(this, e);
				}
			}

			#region ITypedList Members

			PropertyDescriptorCollection ITypedList.GetItemProperties(PropertyDescriptor[] listAccessors)
			{
				// An underlying list without ITypedList reports an empty property set and an empty
				// list name.
				if (!(list is ITypedList))
				{
					return new PropertyDescriptorCollection(null);
				}
				else
				{
					return ((ITypedList)list).GetItemProperties(listAccessors);
				}
			}

			string ITypedList.GetListName(PropertyDescriptor[] listAccessors)
			{
				if (!(list is ITypedList))
				{
					return String.Empty;
				}
				else
				{
					return ((ITypedList)list).GetListName(listAccessors);
				}
			}

			#endregion

			private EventHandlerList handlerList;

			private TreeNode node;
			private IHierarchyList list;
			private static readonly object HierarchyListChanged = new object();
		}

		#endregion

		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="BoundTreeView"/>.
		/// </summary>
		public BoundTreeView()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Возвращает или задает контейнер данных, которым управляет данный объект.
		/// </summary>
		[AttributeProvider(typeof(System.Windows.Forms.BindingSource))]
		[DefaultValue(null)]
		[ResDescription("BoundTreeView_BindingSource")]
		[ResCategory("Data")]
		public System.Windows.Forms.BindingSource BindingSource
		{
			get
			{
				return bindingSource;
			}
			set
			{
				if (bindingSource != value)
				{
					// The old source is unhooked before the swap so it no longer drives this tree.
					if (bindingSource != null)
					{
						((ISupportInitializeNotification)bindingSource).Initialized -= bindingSource_Initialized;
						bindingSource.DataSourceChanged -= bindingSource_DataSourceChanged;
					}

					bindingSource = value;
					listSource = null;

					if (bindingSource != null)
					{
						((ISupportInitializeNotification)bindingSource).Initialized += bindingSource_Initialized;
						bindingSource.DataSourceChanged += bindingSource_DataSourceChanged;
						// A source that has already finished initializing raises no Initialized, so the tree is built now.
						if (((ISupportInitializeNotification)bindingSource).IsInitialized)
							bindingSource_Initialized(bindingSource, EventArgs.Empty);
					}
				}
			}
		}

		/// <summary>
		/// Возвращает или задает объект, который свяжет данный элемент управления с некоторым объектом в источнике данных.
		/// </summary>
		[DefaultValue(null)]
		[Editor(typeof(BoundTreeViewDataMemberEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[ResDescription("BoundTreeView_DataMember")]
		[ResCategory("Data")]
		public string DataMember
		{ get; set; }

		/// <summary>
		/// Возвращает или задает формат отображаемой строки текущего объекта.
		/// </summary>
		[DefaultValue(null)]
		[ResDescription("BoundTreeView_FormatString")]
		[ResCategory("Data")]
		public string FormatString
		{
			get
			{
				return formatString;
			}
			set
			{
				// Null is rejected. An empty string turns formatting off in GetValue. A change
				// reformats existing nodes immediately.
				if (value == null)
				{
					throw Error.ArgumentNull("value");
				}

				if (formatString != value)
				{
					formatString = value;
					UpdateDisplayValues(Nodes);
				}
			}
		}

		/// <summary>
		/// Возвращает или задает текст корневого узла в дереве.
		/// </summary>
		[DefaultValue(null)]
		[ResDescription("BoundTreeView_RootNodeText")]
		[ResCategory("Behavior")]
		public string RootNodeText
		{ get; set; }

		/// <summary>
		/// Возвращает или задает значение, связанное с привязанным объектом, который выбран в данный момент.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Guid Value
		{ get; set; }

		/// <summary>
		/// Возвращает или задает элемент, которому принадлежит текущий элемент управления.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IComponent Owner
		{ get; set; }

		/// <summary>
		/// Происходит в момент форматирования значения объекта данных для отображения.
		/// </summary>
		[ResDescription("BoundTreeView_ValueFormatting")]
		[ResCategory("Behavior")]
		public event EventHandler<DataItemFormattingEventArgs> ValueFormatting
		{
			add { Events.AddHandler(ControlEvents.ValueFormatting, value); }
			remove { Events.RemoveHandler(ControlEvents.ValueFormatting, value); }
		}

		[SecurityPermission(SecurityAction.Demand, UnmanagedCode = true)]
		protected virtual void OnValueFormatting(
			object sender, DataItemFormattingEventArgs e)
		{
			EventHandler<DataItemFormattingEventArgs> handler =
				(EventHandler<DataItemFormattingEventArgs>)Events[ControlEvents.ValueFormatting];
			if (handler != null)
			{
				// The sender argument is not forwarded, so handlers always receive this control.
				handler(this, e);
			}
		}

		/// <summary>
		/// Происходит после добавления нового узла.
		/// </summary>
		[ResDescription("BoundTreeView_TreeNodeAdded")]
		[ResCategory("Behavior")]
		public event EventHandler<TreeViewEventArgs> TreeNodeAdded
		{
			add { Events.AddHandler(ControlEvents.TreeNodeAdded, value); }
			remove { Events.RemoveHandler(ControlEvents.TreeNodeAdded, value); }
		}

		[SecurityPermission(SecurityAction.Demand, UnmanagedCode = true)]
		protected virtual void OnTreeNodeAdded(object sender, TreeViewEventArgs e)
		{
			EventHandler<TreeViewEventArgs> handler =
				(EventHandler<TreeViewEventArgs>)Events[ControlEvents.TreeNodeAdded];
			if (handler != null)
			{
				handler(this, e);
			}
		}

		protected override void OnBeforeExpand(TreeViewCancelEventArgs e)
		{
			base.OnBeforeExpand(e);

			ExpandableTreeNode expandableNode = e.Node as ExpandableTreeNode;
			// Children are created only while the node is collapsed. BeginUpdate suppresses redraw
			// while they are added.
			if (expandableNode != null && !expandableNode.Expanded)
			{
				BeginUpdate();
				try
				{
					expandableNode.BeforeExpand(this, e);
				}
				finally
				{
					EndUpdate();
				}
			}
		}

		protected override void OnBeforeSelect(TreeViewCancelEventArgs e)
		{
			base.OnBeforeSelect(e);

			if (BindingSource != null)
			{
				BindableTreeNode bindableNode = e.Node as BindableTreeNode;
				if (bindableNode != null)
				{
					// Points the BindingSource at the list holding the node's item and moves to
					// that item. The flag keeps the resulting DataSourceChanged from rebuilding
					// the tree in the middle of a selection.
					suspendListChanged = true;
					try
					{
						BindingSource.DataSource = bindableNode.BindingParent;
						// The node's index among its siblings is used as the list position. This
						// holds only while child nodes mirror list order, which
						// OnHierarchyListChanged maintains.
						BindingSource.Position = bindableNode.Index;
					}
					finally
					{
						suspendListChanged = false;
					}
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
					components = null;
				}
				// Unhooked so a BindingSource that outlives the control stops calling into it.
				if (bindingSource != null)
				{
					((ISupportInitializeNotification)bindingSource).Initialized -= bindingSource_Initialized;
					bindingSource.DataSourceChanged -= bindingSource_DataSourceChanged;
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Добавляет дочерний узел к выбранному родительскому узлу.
		/// </summary>
		/// <param name="parentNode">
		/// Родительский узел, к которому нужно добавить дочерний узел.
		/// </param>
		/// <returns>
		/// Индекс нового дочернего узла.
		/// </returns>
		public int AddChildNode(TreeNode parentNode)
		{
			if (BindingSource != null)
			{
				BindableTreeNode bindableNode = parentNode as BindableTreeNode;
				if (bindableNode != null)
				{
					RootTreeNode rootNode = bindableNode as RootTreeNode;
					IHierarchyList parentList = null;
					if (rootNode != null)
					{
						parentList = rootNode.RootList as IHierarchyList;
					}
					else
					{
						parentList = bindableNode.BindingParent.GetChildren(bindableNode.Data);
					}
					IBindingList bindingList = parentList as IBindingList;

					if (bindingList != null)
					{
						object item;
						// Suspended so the ItemAdded notification raised by AddNew does not insert
						// a node. The node is added exactly once, below.
						suspendListChanged = true;
						try
						{
							item = bindingList.AddNew();
						}
						finally
						{
							suspendListChanged = false;
						}

						return parentNode.Nodes.Add(CreateTreeNode(item, parentList));
					}
				}
			}

			// Reached when there is no BindingSource, the node is not a bound node, or the
			// parent's list is not an IBindingList. Nothing is added in that case.
			return -1;
		}

		/// <summary>
		/// Удаляет выбранный узел.
		/// </summary>
		/// <param name="node">
		/// Узел, который нужно удалить.
		/// </param>
		public void DeleteNode(TreeNode node)
		{
			if (BindingSource != null)
			{
				BindableTreeNode bindableNode = node as BindableTreeNode;
				if (bindableNode != null)
				{
					// Suspended so the ItemDeleted notification does not also remove a node by
					// index. The node is removed explicitly afterwards. If Remove throws, the node
					// stays in the tree.
					suspendListChanged = true;
					try
					{
						bindableNode.BindingParent.Remove(bindableNode.Data);
					}
					finally
					{
						suspendListChanged = false;
					}

					node.Remove();
				}
			}
		}

		/// <summary>
		/// Возвращает объект, связанный с указанным узлом.
		/// </summary>
		/// <param name="node">
		/// Узел, связанный с объектом, который нужно вернуть.
		/// </param>
		/// <returns>
		/// Объект, соотвествующий указанному узлу.
		/// </returns>
		public object GetData(TreeNode node)
		{
			// Returns null for nodes not created by this control and for the root, whose Data is
			// never set.
			BindableTreeNode bindableNode = node as BindableTreeNode;
			if (bindableNode != null)
			{
				return bindableNode.Data;
			}

			return null;
		}

		/// <summary>
		/// Обновляет отображение узлов дерева.
		/// </summary>
		public void RefreshTree()
		{
			BeginUpdate();
			try
			{
				Nodes.Clear();

				if (BindingSource != null)
				{
					if (listSource == null)
					{
						// Cached because selecting a node replaces BindingSource.DataSource with
						// the list that holds that node's item, and an EmptyList is not an
						// IListSource. Rereading here would lose the original source. Only
						// DataSourceChanged and a new BindingSource clear the cache.
						listSource = BindingSource.DataSource as IListSource;
					}
					if (listSource != null)
					{
						RootTreeNode rootNode = CreateRootNode();

						Nodes.Add(rootNode);
						// Selecting the root runs OnBeforeSelect, which sets
						// BindingSource.DataSource to the root's EmptyList.
						SelectedNode = rootNode;
					}
				}
			}
			finally
			{
				EndUpdate();
			}
		}

		/// <summary>
		/// Обновляет отображение указанного узла дерева.
		/// </summary>
		/// <param name="node">
		/// Узел, отображение которого нужно обновить.
		/// </param>
		public void RefreshTree(TreeNode node)
		{
			BindableTreeNode bindableNode = node as BindableTreeNode;
			if (bindableNode != null)
			{
				BeginUpdate();
				try
				{
					// Updates only this node's text and leaves its children as they are.
					bindableNode.Text = GetValue(bindableNode.Data, bindableNode.BindingParent);
				}
				finally
				{
					EndUpdate();
				}
			}
		}

		/// <summary>
		/// Создает дочерние узлы корневого узла перед его развертыванием.
		/// </summary>
		/// <param name="sender">
		/// Источник события.
		/// </param>
		/// <param name="e">
		/// Данные события.
		/// </param>
		private void OnBeforeRootExpand(object sender, TreeViewCancelEventArgs e)
		{
			IHierarchyList list = ((RootTreeNode)e.Node).RootList as IHierarchyList;
			if (list != null)
			{
				// The wrapper re-raises the list's notifications with itself as sender, which is
				// how OnHierarchyListChanged finds the parent node to update.
				TreeViewHierarchyList hierarchyList = new TreeViewHierarchyList(e.Node, list);
				hierarchyList.ListChanged += OnHierarchyListChanged;

				foreach (object subitem in hierarchyList)
				{
					e.Node.Nodes.Add(CreateTreeNode(subitem, hierarchyList));
				}
			}
		}

		/// <summary>
		/// Создает дочерние узлы узла дерева перед его развертыванием.
		/// </summary>
		/// <param name="sender">
		/// Источник события.
		/// </param>
		/// <param name="e">
		/// Данные события.
		/// </param>
		private void OnBeforeTreeNodeExpand(object sender, TreeViewCancelEventArgs e)
		{
			BindableTreeNode node = (BindableTreeNode)e.Node;
			// Only nodes whose item has children are expandable (CreateTreeNode), so the list is set.
			IHierarchyList list = node.BindingParent.GetChildren(node.Data);
			TreeViewHierarchyList hierarchyList = new TreeViewHierarchyList(node, list);
			hierarchyList.ListChanged += OnHierarchyListChanged;

			foreach (object subitem in hierarchyList)
			{
				e.Node.Nodes.Add(CreateTreeNode(subitem, hierarchyList));
			}
		}

		private void bindingSource_Initialized(object sender, EventArgs e)
		{
			// The first build happens here, and only after it are outside changes allowed to
			// rebuild the tree.
			RefreshTree();
			suspendListChanged = false;
		}

		private void bindingSource_DataSourceChanged(object sender, EventArgs e)
		{
			// Rebuilds only for outside changes. It is skipped while the BindingSource is still
			// initializing, while this control is writing to it, and when the new source is an
			// EmptyList, which is what selecting the root node assigns.
			if (((ISupportInitializeNotification)BindingSource).IsInitialized && !suspendListChanged && !(BindingSource.DataSource is EmptyList))
			{
				// Drops the cached source so RefreshTree reads the new DataSource.
				listSource = null;
				RefreshTree();
			}
		}

		/// <summary>
		/// Выполняет обновление дерева, когда изменяется список привязанных объектов.
		/// </summary>
		private void OnHierarchyListChanged(object sender, ListChangedEventArgs e)
		{
			if (!suspendListChanged)
			{
				TreeViewHierarchyList hierarchyList = sender as TreeViewHierarchyList;
				if (hierarchyList != null)
				{
					BeginUpdate();
					try
					{
						TreeNode parentNode = hierarchyList.ListOwner;
						switch (e.ListChangedType)
						{
							case ListChangedType.ItemAdded:
								// Inserting at NewIndex keeps child nodes in the same order as the
								// list, which OnBeforeSelect relies on when it sets Position.
								parentNode.Nodes.Insert(e.NewIndex, CreateTreeNode(hierarchyList[e.NewIndex], hierarchyList));
								break;

							case ListChangedType.ItemChanged:
							case ListChangedType.PropertyDescriptorAdded:
							case ListChangedType.PropertyDescriptorDeleted:
							case ListChangedType.PropertyDescriptorChanged:
								// Assumes every child node is a BindableTreeNode at the index the
								// list reports. Only its text is refreshed, not its children.
								BindableTreeNode bindableNode = (BindableTreeNode)parentNode.Nodes[e.NewIndex];
								bindableNode.Text = GetValue(bindableNode.Data, hierarchyList);
								break;

							case ListChangedType.ItemDeleted:
								parentNode.Nodes.RemoveAt(e.NewIndex);
								break;

							case ListChangedType.ItemMoved:
								// The same TreeNode instance is reinserted, so the moved node
								// keeps the children already built under it.
								TreeNode node = parentNode.Nodes[e.OldIndex];
								parentNode.Nodes.RemoveAt(e.OldIndex);
								parentNode.Nodes.Insert(e.NewIndex, node);
								break;

							case ListChangedType.Reset:
								// A reset rebuilds all children from the list, so every node
								// previously built below them is discarded.
								parentNode.Nodes.Clear();
								foreach (object item in hierarchyList)
								{
									parentNode.Nodes.Add(CreateTreeNode(item, hierarchyList));
								}
								break;
						}
					}
					finally
					{
						EndUpdate();
					}
				}
			}
		}

		/// <summary>
		/// Создает корневой узел, который отображает все разрешенные данные в привязанном источнике данных.
		/// </summary>
		private RootTreeNode CreateRootNode()
		{
			IList list = listSource.GetList();
			ITypedList typedList = list as ITypedList;

			PropertyDescriptorCollection propDescriptors =
				typedList != null ? typedList.GetItemProperties(null) : new PropertyDescriptorCollection((PropertyDescriptor[])null);

			// The root's BindingParent is an empty list carrying the root list's item properties.
			// Selecting the root therefore gives the BindingSource the columns but no rows, while
			// the root's items are read from RootList. An untyped list yields an empty property
			// set.
			RootTreeNode node = new RootTreeNode(OnBeforeRootExpand, new EmptyList(propDescriptors));
			node.RootList = list;
			node.Text = RootNodeText;
			node.EnsureExpandable();
			// Raised before the caller adds the node to Nodes, so handlers receive a node not yet
			// attached to this tree.
			OnTreeNodeAdded(this, new TreeViewEventArgs(node));

			return node;
		}

		/// <summary>
		/// Создает дочерний узел, который отображает данные, заданные привязанным объектом в иерархии.
		/// </summary>
		private BindableTreeNode CreateTreeNode(object item, IHierarchyList parent)
		{
			BindableTreeNode node = new BindableTreeNode(OnBeforeTreeNodeExpand, parent);
			node.Text = GetValue(item, parent);
			node.Data = item;
			// Only an item with children can be expanded: a leaf's list of children is null.
			if (parent.HasChildren(item))
				node.EnsureExpandable();
			// As for the root, the event fires before the node is inserted into its parent's
			// collection.
			OnTreeNodeAdded(this, new TreeViewEventArgs(node));

			return node;
		}

		/// <summary>
		/// Text comes from the first available of three sources: non-empty text from a
		/// ValueFormatting handler, FormatString applied with the parent list's properties, or
		/// ToString. A null item shows as empty text.
		/// </summary>
		private string GetValue(object item, IHierarchyList parentList)
		{
			if (item == null)
			{
				return string.Empty;
			}

			DataItemFormattingEventArgs e = new DataItemFormattingEventArgs(item);
			OnValueFormatting(this, e);
			if (!string.IsNullOrEmpty(e.Text))
			{
				return e.Text;
			}

			if (!String.IsNullOrEmpty(FormatString))
			{
				return DispayStringFormatter.GetValue(
					ListBindingHelper.GetListItemProperties(parentList), item, FormatString);
			}

			return item.ToString();
		}

		private void UpdateDisplayValues(TreeNodeCollection nodes)
		{
			foreach (TreeNode node in nodes)
			{
				BindableTreeNode bindableNode = node as BindableTreeNode;
				// The root's own text is skipped because it comes from RootNodeText; its children are not.
				if (bindableNode != null && !(bindableNode is RootTreeNode))
				{
					IHierarchyList parentList = bindableNode.BindingParent;
					bindableNode.Text = GetValue(bindableNode.Data, parentList);
				}
				UpdateDisplayValues(node.Nodes);
			}
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

		private System.Windows.Forms.BindingSource bindingSource;
		private string formatString;
		/// <summary>
		/// Starts true so that neither DataSourceChanged nor list notifications rebuild the tree
		/// before the BindingSource reports Initialized. bindingSource_Initialized clears it after
		/// the first build. After that it is raised only around this control's own writes to the
		/// bound data.
		/// </summary>
		private bool suspendListChanged = true;
		private IListSource listSource;
		private System.ComponentModel.IContainer components;
	}
}
