namespace CalleFen.Platform.Data.Scripting.SqlQuery
{
    /// <summary>
    /// Represent datepart expression
    /// </summary>
    internal sealed class DatePartExpression : Expression
    {
        /// <summary>
        /// Initializes instance of <see cref="DatePartExpression"/>
        /// </summary>
        public DatePartExpression()
        {
        }

        /// <summary>
        /// Initializes instance of <see cref="DatePartExpression"/>
        /// </summary>
        /// <param name="datepart">Datepart</param>
        /// <param name="date">Datepart parameter</param>
        public DatePartExpression(DatePart datepart, Expression date)
        {
            if (date == null)
                Error.ArgumentNull("date");

            Datepart = datepart;
            Date = date;
        }

        /// <summary>
        /// Datepart
        /// </summary>
        public DatePart Datepart { get; set; }

        /// <summary>
        /// Datepart parameter
        /// </summary>
        public Expression Date { get; set; }

        #region Overrides of QueryObject

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        /// <param name="visitor"></param>
        public override void Accept(QueryObjectVisitor visitor)
        {
            if (visitor == null)
                throw Error.ArgumentNull("visitor");

            // If PreVisit returns false, the date operand is never walked and Visit(this) is not
            // called.
            if (visitor.PreVisit(this))
            {
                // Datepart is a value and has no node to visit. Only the date operand is walked,
                // and only when set.
                if (Date != null)
                    Date.Accept(visitor);

                // Visit runs after the operand, so output for the operand exists before this node
                // is handled.
                visitor.Visit(this);
            }
        }

        #endregion
    }
}
