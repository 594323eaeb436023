using System.Xml.Schema;

namespace CalleFen.Platform.Data.Metadata.ViewModel
{
    /// <summary>
    /// Implements <a href="http://en.wikipedia.org/wiki/Visitor_pattern">Visitor Pattern</a>
    /// for base view object model.
    /// </summary>
    public abstract class ViewObjectVisitor
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ViewObjectVisitor"/> class.
        /// </summary>
        protected ViewObjectVisitor()
        {
        }

        /// <summary>
        /// Called before a visitor visits a node,
        /// which is a children of another node (Every node excepting root).
        /// </summary>
        public virtual bool PreVisit(View node)
        {
            // Every typed overload funnels into the ViewObject overload, so a visitor that only
            // overrides PreVisit(ViewObject) still sees every node type. An override of a typed
            // overload that does not call base cuts that node type out of the generic handler.
            return PreVisit((ViewObject)node);
        }

        /// <summary>
        /// Called when a visitor visits a node, which is a children of another node.
        /// </summary>
        public virtual void Visit(View node)
        {
            // Forwards to Visit(ViewObject) so that generic handling applies unless a derived
            // visitor overrides this overload.
            this.Visit((ViewObject)node);
        }

        /// <summary>
        /// Called before a visitor visits a node,
        /// which is a children of another node (Every node excepting root).
        /// </summary>
        public virtual bool PreVisit(ViewObject node)
        {
            // Returning false makes the node's Accept skip both its children and its own Visit
            // call. The default of true walks the whole tree.
            return true;
        }

        /// <summary>
        /// Called when a visitor visits a node, which is a children of another node.
        /// </summary>
        public virtual void Visit(ViewObject node)
        {
        }

        /// <summary>
        /// Called before a visitor visits a node,
        /// which is a children of another node (Every node excepting root).
        /// </summary>
        public virtual bool PreVisit(Aggregation node)
        {
            // Same funnel as the View overload. Each node type below forwards to the ViewObject
            // overload in the same way.
            return this.PreVisit((ViewObject)node);
        }

        /// <summary>
        /// Called when a visitor visits a node, which is a children of another node.
        /// </summary>
        public virtual void Visit(Aggregation node)
        {
            // Container nodes in this file call Visit only after their children have been
            // accepted, so a Visit override runs post-order.
            this.Visit((ViewObject)node);
        }

        /// <summary>
        /// Called before a visitor visits a node,
        /// which is a children of another node (Every node excepting root).
        /// </summary>
        public virtual bool PreVisit(CaseItem node)
        {
            return this.PreVisit((ViewObject)node);
        }

        /// <summary>
        /// Called when a visitor visits a node, which is a children of another node.
        /// </summary>
        public virtual void Visit(CaseItem node)
        {
            this.Visit((ViewObject)node);
        }

        /// <summary>
        /// Called before a visitor visits a node,
        /// which is a children of another node (Every node excepting root).
        /// </summary>
        public virtual bool PreVisit(ComputationGroup node)
        {
            return this.PreVisit((ViewObject)node);
        }

        /// <summary>
        /// Called when a visitor visits a node, which is a children of another node.
        /// </summary>
        public virtual void Visit(ComputationGroup node)
        {
            this.Visit((ViewObject)node);
        }

        /// <summary>
        /// Called before a visitor visits a node,
        /// which is a children of another node (Every node excepting root).
        /// </summary>
        public virtual bool PreVisit(ComputationPart node)
        {
            return this.PreVisit((ViewObject)node);
        }

        /// <summary>
        /// Called when a visitor visits a node, which is a children of another node.
        /// </summary>
        public virtual void Visit(ComputationPart node)
        {
            this.Visit((ViewObject)node);
        }

        /// <summary>
        /// Called before a visitor visits a node,
        /// which is a children of another node (Every node excepting root).
        /// </summary>
        public virtual bool PreVisit(ComputedField node)
        {
            return this.PreVisit((ViewObject)node);
        }

        /// <summary>
        /// Called when a visitor visits a node, which is a children of another node.
        /// </summary>
        public virtual void Visit(ComputedField node)
        {
            this.Visit((ViewObject)node);
        }

        /// <summary>
        /// Called before a visitor visits a node,
        /// which is a children of another node (Every node excepting root).
        /// </summary>
        public virtual bool PreVisit(DataCondition node)
        {
            return this.PreVisit((ViewObject)node);
        }

        /// <summary>
        /// Called when a visitor visits a node, which is a children of another node.
        /// </summary>
        public virtual void Visit(DataCondition node)
        {
            this.Visit((ViewObject)node);
        }

        /// <summary>
        /// Called before a visitor visits a node,
        /// which is a children of another node (Every node excepting root).
        /// </summary>
        public virtual bool PreVisit(DataConditionGroup node)
        {
            return this.PreVisit((ViewObject)node);
        }

        /// <summary>
        /// Called when a visitor visits a node, which is a children of another node.
        /// </summary>
        public virtual void Visit(DataConditionGroup node)
        {
            this.Visit((ViewObject)node);
        }

        /// <summary>
        /// Called before a visitor visits a node,
        /// which is a children of another node (Every node excepting root).
        /// </summary>
        public virtual bool PreVisit(DataConditionItem node)
        {
            return this.PreVisit((ViewObject)node);
        }

        /// <summary>
        /// Called when a visitor visits a node, which is a children of another node.
        /// </summary>
        public virtual void Visit(DataConditionItem node)
        {
            this.Visit((ViewObject)node);
        }

        /// <summary>
        /// Called before a visitor visits a node,
        /// which is a children of another node (Every node excepting root).
        /// </summary>
        public virtual bool PreVisit(DataItem node)
        {
            return this.PreVisit((ViewObject)node);
        }

        /// <summary>
        /// Called when a visitor visits a node, which is a children of another node.
        /// </summary>
        public virtual void Visit(DataItem node)
        {
            this.Visit((ViewObject)node);
        }

        /// <summary>
        /// Called before a visitor visits a node,
        /// which is a children of another node (Every node excepting root).
        /// </summary>
        public virtual bool PreVisit(DataItemParameter node)
        {
            return this.PreVisit((ViewObject)node);
        }

        /// <summary>
        /// Called when a visitor visits a node, which is a children of another node.
        /// </summary>
        public virtual void Visit(DataItemParameter node)
        {
            this.Visit((ViewObject)node);
        }

        /// <summary>
        /// Called before a visitor visits a node,
        /// which is a children of another node (Every node excepting root).
        /// </summary>
        public virtual bool PreVisit(JoinDef node)
        {
            return this.PreVisit((ViewObject)node);
        }

        /// <summary>
        /// Called when a visitor visits a node, which is a children of another node.
        /// </summary>
        public virtual void Visit(JoinDef node)
        {
            this.Visit((ViewObject)node);
        }

        /// <summary>
        /// Called before a visitor visits a node,
        /// which is a children of another node (Every node excepting root).
        /// </summary>
        public virtual bool PreVisit(ViewParameter node)
        {
            return this.PreVisit((ViewObject)node);
        }

        /// <summary>
        /// Called when a visitor visits a node, which is a children of another node.
        /// </summary>
        public virtual void Visit(ViewParameter node)
        {
            this.Visit((ViewObject)node);
        }

        /// <summary>
        /// Called before a visitor visits a node,
        /// which is a children of another node (Every node excepting root).
        /// </summary>
        public virtual bool PreVisit(SectionFieldRef node)
        {
            return this.PreVisit((ViewObject)node);
        }

        /// <summary>
        /// Called when a visitor visits a node, which is a children of another node.
        /// </summary>
        public virtual void Visit(SectionFieldRef node)
        {
            this.Visit((ViewObject)node);
        }

        /// <summary>
        /// Called before a visitor visits a node,
        /// which is a children of another node (Every node excepting root).
        /// </summary>
        public virtual bool PreVisit(TreeInfo node)
        {
            return this.PreVisit((ViewObject)node);
        }

        /// <summary>
        /// Called when a visitor visits a node, which is a children of another node.
        /// </summary>
        public virtual void Visit(TreeInfo node)
        {
            this.Visit((ViewObject)node);
        }

        /// <summary>
        /// Called before a visitor visits a node,
        /// which is a children of another node (Every node excepting root).
        /// </summary>
        public virtual bool PreVisit(ViewColumn node)
        {
            return this.PreVisit((ViewObject)node);
        }

        /// <summary>
        /// Called when a visitor visits a node, which is a children of another node.
        /// </summary>
        public virtual void Visit(ViewColumn node)
        {
            this.Visit((ViewObject)node);
        }

        /// <summary>
        /// Called before a visitor visits a node,
        /// which is a children of another node (Every node excepting root).
        /// </summary>
        public virtual bool PreVisit(ViewDataSorting node)
        {
            return this.PreVisit((ViewObject)node);
        }

        /// <summary>
        /// Called when a visitor visits a node, which is a children of another node.
        /// </summary>
        public virtual void Visit(ViewDataSorting node)
        {
            this.Visit((ViewObject)node);
        }

        /// <summary>
        /// Called before a visitor visits a node,
        /// which is a children of another node (Every node excepting root).
        /// </summary>
        public virtual bool PreVisit(ViewElement node)
        {
            return this.PreVisit((ViewObject)node);
        }

        /// <summary>
        /// Called when a visitor visits a node, which is a children of another node.
        /// </summary>
        public virtual void Visit(ViewElement node)
        {
            this.Visit((ViewObject)node);
        }

        /// <summary>
        /// Called before a visitor visits a node,
        /// which is a children of another node (Every node excepting root).
        /// </summary>
        public virtual bool PreVisit(VirtualField node)
        {
            return this.PreVisit((ViewObject)node);
        }

        /// <summary>
        /// Called when a visitor visits a node, which is a children of another node.
        /// </summary>
        public virtual void Visit(VirtualField node)
        {
            this.Visit((ViewObject)node);
        }
    }
}
