/*
 * Query tree node for an UPDATE clause: a target expression plus an ordered collection of clause
 * items. The items collection is always created and is read-only, so callers add items to it
 * directly.
 */
using System.Collections.Generic;

namespace CalleFen.Platform.Data.Scripting.SqlQuery
{
    internal sealed class UpdateClause : QueryObject
    {
        public UpdateClause()
        {
            this.items = new QueryObjectCollection<UpdateClauseItem>();
        }

        public UpdateClause(Expression target, IEnumerable<UpdateClauseItem> items)
            : this()
        {
            this.Target = target;

            // A null sequence of items leaves the collection empty.
            if (items != null)
                this.items.AddRange(items);
        }

        public Expression Target { get; set; }

        public QueryObjectCollection<UpdateClauseItem> Items
        {
            get { return this.items; }
        }

        public override void Accept(QueryObjectVisitor visitor)
        {
            if (visitor == null)
                throw Error.ArgumentNull("visitor");

            if (visitor.PreVisit(this))
            {
                // The target is visited before the items, a null target is skipped, and the node
                // itself is visited last.
                if (this.Target != null)
                    this.Target.Accept(visitor);
                this.items.Accept(visitor);
                visitor.Visit(this);
            }
        }

        private readonly QueryObjectCollection<UpdateClauseItem> items;
    }
}
