/*
 * Holds an ordered list of query tree nodes and lets a visitor walk them all in order. Unlike the
 * node classes, Accept here has no PreVisit check and no Visit call of its own; the owning node
 * makes those calls around it.
 */
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;

namespace CalleFen.Platform.Data.Scripting.SqlQuery
{
    /// <summary>
    /// Коллекция объектов запроса.
    /// </summary>
    /// <typeparam name="T">Тип объекта запроса</typeparam>
    internal class QueryObjectCollection<T> : Collection<T> where T : QueryObject
    {
        public QueryObjectCollection()
        {
        }

        public void Accept(QueryObjectVisitor visitor)
        {
            if (visitor == null)
                throw Error.ArgumentNull("visitor");

            foreach (var item in this.Items)
                item.Accept(visitor);
        }

        public void AddRange(IEnumerable<T> items)
        {
          // A null sequence throws instead of adding nothing, so owners such as OrderByClause
          // check for null before calling.
          if (items == null)
            throw Error.ArgumentNull("items");

          foreach (var item in items)
            this.Add(item);
        }
    }
}
