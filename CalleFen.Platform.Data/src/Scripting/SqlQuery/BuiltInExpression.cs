/*
 * A call of a built-in SQL function that takes part in the query visitor walk: each argument is
 * visited in list order, and then the call itself.
 */
using System.Collections.Generic;

namespace CalleFen.Platform.Data.Scripting.SqlQuery
{
    /// <summary>
    /// Call of a built-in SQL function with an ordered argument list, which is always non-null.
    /// </summary>
    internal sealed class BuiltInExpression : Expression
    {
        /// <summary>
        /// Created here and readonly, so Arguments is never null; callers change the list itself
        /// instead of replacing it.
        /// </summary>
        private readonly QueryObjectCollection<Expression> arguments = new QueryObjectCollection<Expression>();

        public BuiltInExpression(BuiltInExpressionKind kind, params Expression[] arguments)
        {
            Kind = kind;
            // When null is passed as the params array, the argument list is left empty.
            if (arguments != null)
                this.arguments.AddRange(arguments);
        }

        public BuiltInExpressionKind Kind { get; set; }

        public QueryObjectCollection<Expression> Arguments
        {
            get { return this.arguments; }
        }

        public override void Accept(QueryObjectVisitor visitor)
        {
            if (visitor == null)
                throw Error.ArgumentNull("visitor");

            // When PreVisit returns false, neither the arguments nor this node's Visit run.
            if (visitor.PreVisit(this))
            {
                arguments.Accept(visitor);
                visitor.Visit(this);
            }
        }
    }
}
