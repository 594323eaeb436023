/*
 * Defines the abstract base for FROM clause items and an apply node. The apply node joins two
 * items, either of which may itself be an apply node, and records its ApplyType.
 */
namespace CalleFen.Platform.Data.Scripting.SqlQuery
{
    internal abstract class FromClauseItem : QueryObject
    {
        /// <summary>
        /// The protected constructor lets only derived classes create items.
        /// </summary>
        protected FromClauseItem()
        {
        }
    }

    internal sealed class FromApplyClause : FromClauseItem
    {
        /// <summary>
        /// Leaves Left and Right null, and ApplyType at its default value.
        /// </summary>
        public FromApplyClause()
        {
        }

        public FromApplyClause(FromClauseItem left, FromClauseItem right, ApplyType applyType)
        {
            this.Left = left;
            this.Right = right;
            this.ApplyType = applyType;
        }

        public FromClauseItem Left { get; set; }

        public FromClauseItem Right { get; set; }

        public ApplyType ApplyType { get; set; }

        public override void Accept(QueryObjectVisitor visitor)
        {
            if (visitor == null)
                throw Error.ArgumentNull("visitor");

            // Visits Left, then Right, then the node, and skips null sides.
            if (visitor.PreVisit(this))
            {
                if (Left != null)
                    Left.Accept(visitor);

                if (Right != null)
                    Right.Accept(visitor);

                visitor.Visit(this);
            }
        }
    }
}
