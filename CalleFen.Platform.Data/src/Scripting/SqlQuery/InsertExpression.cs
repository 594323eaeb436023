namespace CalleFen.Platform.Data.Scripting.SqlQuery
{
    /// <summary>
    /// Represents insert expression in SQL query
    /// </summary>
    internal sealed class InsertExpression : Expression
    {
        /// <summary>
        /// Initializes instance of <see cref="InsertExpression"/>
        /// </summary>
        public InsertExpression()
        {
        }

        /// <summary>
        /// Creates new instance of <see cref="InsertExpression"/>
        /// </summary>
        /// <param name="insertClause">Insert clause</param>
        /// <param name="valueExpression">Value expression</param>
        public InsertExpression(InsertClause insertClause, Expression valueExpression)
        {
            InsertClause = insertClause;
            ValueExpression = valueExpression;
        }

        /// <summary>
        /// Insert clause
        /// </summary>
        public InsertClause InsertClause { get; set; }

        /// <summary>
        /// Value expression
        /// </summary>
        public Expression ValueExpression { get; set; }

        #region Overrides of QueryObject

        /// <summary>
        /// Children are visited before Visit(this), so a visitor sees the insert clause and then
        /// the value before this node. If PreVisit returns false, the whole subtree and this node's
        /// Visit are skipped.
        /// </summary>
        public override void Accept(QueryObjectVisitor visitor)
        {
            if (visitor == null)
                throw Error.ArgumentNull("visitor");

            if (visitor.PreVisit(this))
            {
                // Either part may be unset, e.g. after the parameterless constructor. Missing
                // parts are skipped rather than visited.
                if (InsertClause != null)
                    InsertClause.Accept(visitor);

                if (ValueExpression != null)
                    ValueExpression.Accept(visitor);

                visitor.Visit(this);
            }
        }

        #endregion
    }
}
