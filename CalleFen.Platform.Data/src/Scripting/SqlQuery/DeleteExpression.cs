/*
 * A DELETE statement node whose clauses the query visitor walks in SQL order: DELETE, FROM, WHERE,
 * then the statement itself. Any clause may be null, both in the constructor and through the
 * setters, and a null clause is skipped.
 */
namespace CalleFen.Platform.Data.Scripting.SqlQuery
{
    /// <summary>
    /// A DELETE statement: the DELETE clause with its optional FROM and WHERE clauses.
    /// </summary>
    internal sealed class DeleteExpression : Expression
    {
        public DeleteExpression(DeleteClause deleteClause, FromClause fromClause, WhereClause whereClause)
        {
            DeleteClause = deleteClause;
            FromClause = fromClause;
            WhereClause = whereClause;
        }

        public DeleteClause DeleteClause { get; set; }

        public FromClause FromClause { get; set; }

        public WhereClause WhereClause { get; set; }

        public override void Accept(QueryObjectVisitor visitor)
        {
            if (visitor == null)
                throw Error.ArgumentNull("visitor");

            // When PreVisit returns false, the whole statement is pruned, clauses included.
            if (visitor.PreVisit(this))
            {
                // A visitor that builds text as it visits gets the clauses in the order the
                // statement is written.
                if (DeleteClause != null)
                    DeleteClause.Accept(visitor);

                if (FromClause != null)
                    FromClause.Accept(visitor);

                if (WhereClause != null)
                    WhereClause.Accept(visitor);

                visitor.Visit(this);
            }
        }
    }
}
