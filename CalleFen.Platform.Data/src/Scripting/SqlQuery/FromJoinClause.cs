/*
 * Represents a join of two FROM items in the SQL query tree. Left and Right are FromClauseItem, so
 * joins can nest into a tree of joins and plain sources. Accept visits the left side, then the
 * right side, then the join condition, skipping nulls, and calls Visit on the join last. If
 * PreVisit returns false, the whole subtree is skipped.
 */
namespace CalleFen.Platform.Data.Scripting.SqlQuery
{
    /// <summary>
    /// Clause that joins two FROM expression lists
    /// </summary>
    internal sealed class FromJoinClause : FromClauseItem
    {
        public FromJoinClause()
        {
        }
        public FromJoinClause(JoinType joinType, FromClauseItem left, FromClauseItem right, Expression joinExpr)
        {
            this.JoinType = joinType;
            this.Left = left;
            this.Right = right;
            // The join condition may be null; Accept then visits only the two sides.
            this.Expression = joinExpr;
        }

        public JoinType JoinType { get; set; }

        public FromClauseItem Left { get; set; }

        public FromClauseItem Right { get; set; }

        public Expression Expression { get; set; }

        public override void Accept(QueryObjectVisitor visitor)
        {
            if (visitor == null)
                throw Error.ArgumentNull("visitor");

            if (visitor.PreVisit(this))
            {
                // visit nodes
                if (this.Left != null)
                    this.Left.Accept(visitor);
                if (this.Right != null)
                    this.Right.Accept(visitor);
                if (this.Expression != null)
                    this.Expression.Accept(visitor);

                // call handler
                visitor.Visit(this);
            }
        }
    }
}
