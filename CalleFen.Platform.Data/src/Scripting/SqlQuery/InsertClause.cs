/*
 * Represents the target of an INSERT in the SQL query tree: a variable expression naming the
 * destination and a list of column names. Accept visits only the target. The column names are
 * plain strings and are never passed to the visitor.
 */
using System.Collections.Generic;

namespace CalleFen.Platform.Data.Scripting.SqlQuery
{
    internal sealed class InsertClause : QueryObject
    {
        private readonly List<string> columns;

        public InsertClause()
        {
            // Every constructor creates this list and nothing replaces it, so Columns is never
            // null and callers add to it directly.
            this.columns = new List<string>();
        }
        public InsertClause(VariableExpression target, IEnumerable<string> columns)
            : this()
        {
            this.Target = target;
            // A null column sequence leaves the list empty.
            if (columns != null)
                this.columns.AddRange(columns);
        }

        public VariableExpression Target { get; set; }

        public List<string> Columns
        {
            get { return this.columns; }
        }

        public override void Accept(QueryObjectVisitor visitor)
        {
            if (visitor == null)
                throw Error.ArgumentNull("visitor");

            if (visitor.PreVisit(this))
            {
                // visit nodes
                if (this.Target != null)
                    this.Target.Accept(visitor);
 
                // call handler
                visitor.Visit(this);                
            }
        }
    }
}
