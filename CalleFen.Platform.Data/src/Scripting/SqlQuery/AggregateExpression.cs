/*
 * Represents an aggregate call node in the SQL query tree, holding the aggregate kind, a DISTINCT
 * flag and one argument expression. Accept walks it in post-order. The visitor's PreVisit decides
 * whether to descend, the argument is visited first when present, and Visit for this node runs
 * last.
 */
namespace CalleFen.Platform.Data.Scripting.SqlQuery
{
    internal sealed class AggregateExpression : Expression
    {
        public AggregateExpression()
        {
        }
        public AggregateExpression(AggregateExpressionKind kind, bool distict, Expression expr)
        {
            this.Kind = kind;
            this.Distinct = distict;
            this.Expression = expr;
        }

        public AggregateExpressionKind Kind { get; set; }

        public bool Distinct { get; set; }

        public Expression Expression { get; set; }

        public override void Accept(QueryObjectVisitor visitor)
        {
            if (visitor == null)
                throw Error.ArgumentNull("visitor");

            if (visitor.PreVisit(this))
            {
                // visit nodes
                if (this.Expression != null)
                    this.Expression.Accept(visitor);

                // call handler
                visitor.Visit(this);
            }
        }
    }
}
