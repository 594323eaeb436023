/*
 * An EXCEPT of two operands that the query visitor walks left, then right, then the node itself.
 */
namespace CalleFen.Platform.Data.Scripting.SqlQuery
{
    /// <summary>
    /// Rows of the left expression that the right one does not return (EXCEPT).
    /// </summary>
    internal sealed class ExceptExpression : Expression
    {
        public ExceptExpression(Expression left, Expression right)
        {
            // Only the constructor rejects null operands; the setters accept null, which is why
            // Accept checks each operand again.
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
                // Left goes before right because EXCEPT is not symmetric: A EXCEPT B is not the
                // same as B EXCEPT A.
                if (Left != null)
                    Left.Accept(visitor);

                if (Right != null)
                    Right.Accept(visitor);

                visitor.Visit(this);
            }
        }
    }
}
