/*
 * Describes a node in a layout design tree. Each node combines a node type with a card kind, a
 * role and a state, carries a priority and its own node layouts, and holds its child nodes in
 * ChildDesignTrees. As in the other model types, values sit in the ObjectBase store under handles
 * registered in the static constructor. The parent node is found through ObjectHelper.GetParent
 * when read rather than stored. The XmlArray attributes on the child collection shape how
 * XmlSerializer writes nested nodes, leaving the element out when the collection is null.
 */
using CalleFen.Platform;
using CalleFen.Platform.ObjectModel;
using System.Xml.Serialization;

namespace CalleFen.BackOffice.ObjectModel
{
    public class LayoutsDesignTree : ObjectBase
    {
        #region Поля

        public static readonly ObjectProperty NodeTypeProperty;
        public static readonly ObjectProperty NodeKindProperty;
        public static readonly ObjectProperty NodeRoleProperty;
        public static readonly ObjectProperty NodeStateProperty;
        public static readonly ObjectProperty PriorityProperty;
        public static readonly ObjectProperty ChildDesignTreesProperty;
        public static readonly ObjectProperty NodeLayoutsProperty;

        #endregion //Поля

        #region Конструктор и инициализация

        /// <summary>
        /// Creates an empty node whose values come from the store's unset state.
        /// </summary>
        internal LayoutsDesignTree()
            : base() { }

        /// <summary>
        /// Passes the initialization data to ObjectBase.
        /// </summary>
        internal LayoutsDesignTree(ObjectInitializationData data)
            : base(data) { }

        /// <summary>
        /// Registers the seven handles before any instance uses them. The strings are the storage
        /// keys.
        /// </summary>
        static LayoutsDesignTree()
        {
            NodeTypeProperty = ObjectProperty.Register("NodeType", typeof(LayoutsDesignTreeType), typeof(LayoutsDesignTree));
            // NodeKind, NodeRole and NodeState are registered with other model types
            // (KindsCardKind, RoleModelRole, StatesState) as their value types, which ties this
            // tree to the kinds, role and state models.
            NodeKindProperty = ObjectProperty.Register("NodeKind", typeof(KindsCardKind), typeof(LayoutsDesignTree));
            NodeRoleProperty = ObjectProperty.Register("NodeRole", typeof(RoleModelRole), typeof(LayoutsDesignTree));
            NodeStateProperty = ObjectProperty.Register("NodeState", typeof(StatesState), typeof(LayoutsDesignTree));
            // Priority is a plain int with no range or uniqueness check here.
            PriorityProperty = ObjectProperty.Register("Priority", typeof(int), typeof(LayoutsDesignTree));
            ChildDesignTreesProperty = ObjectProperty.Register("ChildDesignTrees", typeof(ObjectCollection<LayoutsDesignTree>), typeof(LayoutsDesignTree));
            NodeLayoutsProperty = ObjectProperty.Register("NodeLayouts", typeof(ObjectCollection<LayoutsNodeLayout>), typeof(LayoutsDesignTree));
        }

        #endregion //Конструктор и инициализация

        #region Методы свойств

        /// <summary>
        ///	Тип узла
        /// </summary>
        public LayoutsDesignTreeType NodeType
        {
            get { return (LayoutsDesignTreeType)GetValue(NodeTypeProperty); }
            set { SetValue(NodeTypeProperty, value); }
        }

        /// <summary>
        ///	Вид текущего поднабора/подвида карточки
        /// </summary>
        public KindsCardKind NodeKind
        {
            // The cast requires the stored value to be a KindsCardKind or null.
            get { return (KindsCardKind)GetValue(NodeKindProperty); }
            set { SetValue(NodeKindProperty, value); }
        }

        /// <summary>
        ///	Роль текущего набора
        /// </summary>
        public RoleModelRole NodeRole
        {
            get { return (RoleModelRole)GetValue(NodeRoleProperty); }
            set { SetValue(NodeRoleProperty, value); }
        }

        /// <summary>
        ///	Состояние текущего набора
        /// </summary>
        public StatesState NodeState
        {
            get { return (StatesState)GetValue(NodeStateProperty); }
            set { SetValue(NodeStateProperty, value); }
        }

        /// <summary>
        ///	Приоритет
        /// </summary>
        public int Priority
        {
            get { return (int)GetValue(PriorityProperty); }
            set { SetValue(PriorityProperty, value); }
        }

        /// <summary>
        ///	Материнский набор
        /// </summary>
        public LayoutsDesignTree ParentDesignTree => ObjectHelper.GetParent<LayoutsDesignTree>(this);

        /// <summary>
        ///	Дочерние наборы
        /// </summary>
        [XmlArray(IsNullable = false), XmlArrayItem(typeof(LayoutsDesignTree))]
        public ObjectCollection<LayoutsDesignTree> ChildDesignTrees
        {
            // Getter only, so child nodes are added or removed inside the returned collection.
            get { return (ObjectCollection<LayoutsDesignTree>)GetValue(ChildDesignTreesProperty); }
        }

        /// <summary>
        ///	Разметки поднабора карточки
        /// </summary>
        public ObjectCollection<LayoutsNodeLayout> NodeLayouts
        {
            get { return (ObjectCollection<LayoutsNodeLayout>)GetValue(NodeLayoutsProperty); }
            // Unlike ChildDesignTrees, this collection has a setter, so the whole NodeLayouts
            // collection can be replaced, not only its items.
            set { SetValue(NodeLayoutsProperty, value); }
        }

        #endregion //Методы свойств
    }
}
