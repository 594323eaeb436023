/*
 * Query tree node for an intersection of two expressions. Accept visits the left side, then the
 * right side, then the node itself.
 */
namespace CalleFen.Platform.Data.Scripting.SqlQuery
{
    internal sealed class IntersectExpression : Expression
    {
        /// <summary>
        /// This constructor and the property setters allow null sides, which is why Accept checks
        /// for them.
        /// </summary>
        public IntersectExpression()
        {
        }

        public IntersectExpression(Expression left, Expression right)
        {
            // The two-argument constructor rejects a null on either side before assigning
            // anything.
            if (left == null)
                throw Error.ArgumentNull("left");

            if (right == null)
                throw Error.ArgumentNull("right");

            Left = left;
            Right = right;
        }

        public Expression Left { get; set; }

        public Expression Right { get; set; }

        public override void Accept(QueryObjectVisitor visitor)
        {
            if (visitor == null)
                throw Error.ArgumentNull("visitor");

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
