/*
 * Represents a BETWEEN test in the SQL query tree: a tested expression and two bounds, plus a Not
 * flag. Accept lets PreVisit stop the walk. Otherwise it visits the tested expression, the lower
 * bound and the upper bound in that order, skipping null ones, and calls Visit on this node last.
 */
namespace CalleFen.Platform.Data.Scripting.SqlQuery
{
    internal sealed class BetweenExpression : Expression
    {
        public BetweenExpression()
        {
        }
        public BetweenExpression(Expression expr, Expression beginExpr, Expression endExpr)
        {
            this.Expression = expr;
            this.BeginExpression = beginExpr;
            this.EndExpression = endExpr;
        }

        /// <summary>
        /// Not can only be set through this property. Neither constructor takes it, so it starts
        /// false.
        /// </summary>
        public bool Not { get; set; }

        public Expression Expression { get; set; }

        public Expression BeginExpression { get; set; }

        public Expression EndExpression { get; set; }

        public override void Accept(QueryObjectVisitor visitor)
        {
            if (visitor == null)
                throw Error.ArgumentNull("visitor");

            if (visitor.PreVisit(this))
            {
                // visit nodes
                if (this.Expression != null)
                    this.Expression.Accept(visitor);
                if (this.BeginExpression != null)
                    this.BeginExpression.Accept(visitor);
                if (this.EndExpression != null)
                    this.EndExpression.Accept(visitor);

                // call handler
                visitor.Visit(this);
            }
        }
    }
}
