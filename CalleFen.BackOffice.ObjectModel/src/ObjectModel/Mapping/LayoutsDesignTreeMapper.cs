/*
 * Binds nodes of the design-tree section of the layouts dictionary to LayoutsDesignTree objects.
 * The static constructor builds the single shared map that GetObjectMap returns, and CreateObject
 * wraps the base class's initialization data. Each node maps two plain fields, three references, a
 * collection of child nodes from the same section and a collection of node layouts.
 */
namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	#region Using directives


	using CalleFen.Platform.ObjectModel;
	using CalleFen.Platform.ObjectModel.Mapping;

    using CalleFen.BackOffice.CardLib.CardDefs;

    #endregion

    /// <summary>
    /// Преобразует узел дерева разметки карточек
    ///   <see cref="LayoutsDesignTree"/>
    /// </summary>
    [ObjectMapper(typeof(RefLayouts.DesignTree))]
    internal sealed class LayoutsDesignTreeMapper : DictionaryRowMapper<LayoutsDesignTree>
    {
        #region Class members

        /// <summary>
        /// Схема преобразования
        /// </summary>
        private static ObjectMap map;

        /// <summary>
        /// Конструктор класса - инициализирует объектную карту по умолчанию
        /// </summary>
        static LayoutsDesignTreeMapper()
        {
            // Runs once before first use, so GetObjectMap never sees a null map.
            InitializeObjectMap();
        }

        #endregion

        #region Constructor

        /// <summary>
        /// <see cref="LayoutsDesignTreeMapper"/>.
        /// </summary>
        public LayoutsDesignTreeMapper(ObjectContext context)
            : base(context)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Возвращает схему объектной модели для динамического отображения
        /// </summary>
        protected override ObjectMap GetObjectMap()
        {
            return map;
        }

        /// <summary>
        /// Создаёт экземпляр типа
        /// </summary>
        protected override LayoutsDesignTree CreateObject(Platform.ObjectModel.ObjectInitializationData data)
        {
            return new LayoutsDesignTree(data);
        }

        /// <summary>
        /// Инициализация схемы 
        /// </summary>
        private static void InitializeObjectMap()
        {
            map = new ObjectMap();
            map.ParentObjectId = RefLayouts.ID;
            map.ObjectTypeId = RefLayouts.DesignTree.ID;

            map.Field(LayoutsDesignTree.NodeTypeProperty, "NodeType");
            map.Field(LayoutsDesignTree.PriorityProperty, "Priority");
            // Kind, role and state are bound through Reference under their stored field names, not
            // through Field.
            map.Reference(LayoutsDesignTree.NodeKindProperty, "NodeKind");
            map.Reference(LayoutsDesignTree.NodeRoleProperty, "NodeRole");
            map.Reference(LayoutsDesignTree.NodeStateProperty, "NodeState");

            // The child collection uses the design-tree section's own id, which makes the
            // structure recursive: a node's children are design-tree rows of the same type.
            map.Collection(LayoutsDesignTree.ChildDesignTreesProperty, RefLayouts.DesignTree.ID);
            map.Collection(LayoutsDesignTree.NodeLayoutsProperty, RefLayouts.NodeLayouts.ID);
        }
        #endregion
    }
}
