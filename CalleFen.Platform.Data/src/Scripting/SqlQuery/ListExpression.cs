/*
 * Query tree node for a list of expressions, such as the values of an IN list. The collection is
 * created in the parameterless constructor and is never replaced.
 */
using System.Collections;
using System.Collections.Generic;

namespace CalleFen.Platform.Data.Scripting.SqlQuery
{
    internal sealed class ListExpression : Expression
    {
        public ListExpression()
        {
            expressions = new QueryObjectCollection<Expression>();
        }

        public ListExpression(IEnumerable<Expression> expressions)
            : this()
        {
            // A null sequence leaves the list empty.
            if (expressions != null)
                this.expressions.AddRange(expressions);
        }

        public QueryObjectCollection<Expression> Expressions
        {
            get { return expressions; }
        }

        public override void Accept(QueryObjectVisitor visitor)
        {
            if (visitor == null)
                throw Error.ArgumentNull("visitor");

            if (visitor.PreVisit(this))
            {
                // Items are visited through the collection before the node itself.
                this.expressions.Accept(visitor);
                visitor.Visit(this);
            }
        }

        private readonly QueryObjectCollection<Expression> expressions;
    }
}
