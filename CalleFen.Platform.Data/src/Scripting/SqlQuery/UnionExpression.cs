namespace CalleFen.Platform.Data.Scripting.SqlQuery
{
    internal sealed class UnionExpression : Expression
    {
        public UnionExpression()
        {
        }
        /// <summary>
        /// This constructor requires both sides to be non-null, but the property setters and the
        /// parameterless constructor allow null.
        /// </summary>
        public UnionExpression(Expression left, Expression right, bool all)
        {
            if (left == null)
                throw Error.ArgumentNull("left");
            if (right == null)
                throw Error.ArgumentNull("right");

            this.Left = left;
            this.Right = right;
            this.All = all;
        }

        /// <summary>
        /// Левая сторона выражения
        /// </summary>
        public Expression Left { get; set; }

        /// <summary>
        /// Правая сторона выражения
        /// </summary>
        public Expression Right { get; set; }

        /// <summary>
        /// Включать дублирующиеся записи (UNION ALL)
        /// </summary>
        public bool All { get; set; }

        /// <summary>
        /// Выполнить посетителя для текущего выражения
        /// </summary>
        /// <param name="visitor">Посетитель для обхода выражения</param>
        public override void Accept(QueryObjectVisitor visitor)
        {
            if (visitor == null)
                throw Error.ArgumentNull("visitor");

            // The left side is visited before the right, and the union handler runs last; a null
            // side is skipped.
            if (visitor.PreVisit(this))
            {
                // visit nodes
                if (this.Left != null)
                    this.Left.Accept(visitor);
                if (this.Right != null)
                    this.Right.Accept(visitor);

                // call handler
                visitor.Visit(this);
            }
        }
    }
}
