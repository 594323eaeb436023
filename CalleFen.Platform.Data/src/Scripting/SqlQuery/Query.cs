/*
 * Holds an ordered list of statements and walks them as one query object. Accept asks the visitor
 * first and, when it agrees, visits every statement in order before visiting the query itself, so
 * a script generator writes the statements one after another.
 */
#pragma warning disable 0419

using System.Collections.Generic;

namespace CalleFen.Platform.Data.Scripting.SqlQuery
{
    /// <summary>
    /// Запрос, состоящий из последовательности инструкций.
    /// </summary>
    internal sealed class Query : QueryObject
    {
        #region Private Fields

        /// <summary>
        /// Инструкции запроса.
        /// </summary>
        private readonly QueryObjectCollection<QueryStatament> statements;

        #endregion

        #region Constructors and Destructors

        public Query()
        {
            this.statements = new QueryObjectCollection<QueryStatament>();
        }

        public Query(IEnumerable<QueryStatament> statements)
            : this()
        {
            // A null sequence leaves the query empty instead of throwing.
            if (statements != null)
            {
                this.statements.AddRange(statements);
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Возвращает инструкции запроса.
        /// </summary>
        public QueryObjectCollection<QueryStatament> Statements
        {
            get
            {
                return this.statements;
            }
        }

        #endregion

        #region Public Methods and Operators

        public override void Accept(QueryObjectVisitor visitor)
        {
            if (visitor == null)
            {
                throw Error.ArgumentNull("visitor");
            }

            if (visitor.PreVisit(this))
            {
                // Statements are visited in their stored order, and Visit for the query comes only
                // after all of them.
                this.statements.Accept(visitor);
                visitor.Visit(this);
            }
        }

        #endregion
    }
}
