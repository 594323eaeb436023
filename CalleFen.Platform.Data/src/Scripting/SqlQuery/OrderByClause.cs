/*
 * Represents an ORDER BY clause as a collection of items in the SQL query tree. Accept visits
 * every item in collection order and then the clause itself, unless PreVisit returns false.
 */
using System.Collections.Generic;

namespace CalleFen.Platform.Data.Scripting.SqlQuery
{
    internal sealed class OrderByClause : QueryObject
    {
        private readonly QueryObjectCollection<OrderByClauseItem> items;

        public OrderByClause()
        {
            this.items = new QueryObjectCollection<OrderByClauseItem>();
        }
        public OrderByClause(IEnumerable<OrderByClauseItem> items)
            : this()
        {
            // A null sequence gives an empty clause instead of the ArgumentNull that
            // QueryObjectCollection.AddRange would throw.
            if (items != null)
                this.items.AddRange(items);
        }

        public QueryObjectCollection<OrderByClauseItem> Items
        {
            get { return this.items; }
        }

        public override void Accept(QueryObjectVisitor visitor)
        {
            if (visitor == null)
                throw Error.ArgumentNull("visitor");

            if (visitor.PreVisit(this))
            {
                this.items.Accept(visitor);
                visitor.Visit(this);
            }
        }
    }
}
