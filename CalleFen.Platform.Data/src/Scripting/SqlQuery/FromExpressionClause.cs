namespace CalleFen.Platform.Data.Scripting.SqlQuery
{
    /// <summary>
    /// Clause in FROM expression list
    /// </summary>
    internal sealed class FromExpressionClause : FromClauseItem
    {
        public FromExpressionClause()
        {
        }
        /// <summary>
        /// Wraps a single aliased data source for use in the FROM list.
        /// </summary>
        public FromExpressionClause(AliasedExpression source)
        {
            this.Source = source;
        }

        /// <summary>
        /// Источник данных для фразы FROM
        /// </summary>
        public AliasedExpression Source { get; set; }

        public override void Accept(QueryObjectVisitor visitor)
        {
            if (visitor == null)
                throw Error.ArgumentNull("visitor");

            // A false PreVisit suppresses both visiting the source and the Visit handler; a null
            // source is simply skipped.
            if (visitor.PreVisit(this))
            {
                // visit nodes
                if (this.Source != null)
                    this.Source.Accept(visitor);

                // call handler
                visitor.Visit(this);
            }
        }
    }
}
