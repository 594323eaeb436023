namespace CalleFen.Platform.Data.Scripting.SqlQuery
{
    using System.Collections.Generic;

    /// <summary>
    /// Represents case expression
    /// </summary>
    internal sealed class CaseExpression : Expression
    {
        /// <summary>
        /// Readonly and created in every constructor, so Items is never null. Callers add to it
        /// rather than replace it.
        /// </summary>
        private readonly QueryObjectCollection<CaseExpressionItem> items;

        /// <summary>
        /// Initializes instance of <see cref="CaseExpression"/>
        /// </summary>
        public CaseExpression()
        {
            items = new QueryObjectCollection<CaseExpressionItem>();
        }

        /// <summary>
        /// Initializes instance of <see cref="CaseExpression"/>
        /// </summary>
        /// <param name="items">Case expression items</param>
        /// <param name="defaultResult">Default result expression</param>
        public CaseExpression(IEnumerable<CaseExpressionItem> items, Expression defaultResult) : this()
        {
            // A null sequence leaves the collection empty, giving a CASE with no WHEN items.
            if (items != null)
                this.items.AddRange(items);

            DefaultResult = defaultResult;
        }

        /// <summary>
        /// Case expression items
        /// </summary>
        public QueryObjectCollection<CaseExpressionItem> Items
        {
            get { return items; }
        }

        /// <summary>
        /// Default result expression
        /// </summary>
        public Expression DefaultResult { get; set; }

        /// <summary>
        /// Input expression
        /// </summary>
        public Expression InputExpression { get; set; }

        #region Overrides of QueryObject

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        /// <param name="visitor"></param>
        public override void Accept(QueryObjectVisitor visitor)
        {
            if (visitor == null)
                throw Error.ArgumentNull("visitor");
            // The walk follows the written order of a SQL CASE: input expression, then the WHEN
            // items in collection order, then the ELSE result, and finally this node. If PreVisit
            // returns false, all of these are skipped.
            if (visitor.PreVisit(this))
            {
                // InputExpression is absent for a searched CASE and is only set through the
                // property, so it is checked for null.
                if (InputExpression != null)
                    InputExpression.Accept(visitor);

                items.Accept(visitor);

                if (DefaultResult != null)
                    DefaultResult.Accept(visitor);

                visitor.Visit(this);
            }
        }

        #endregion
    }
}
