using System.Diagnostics.CodeAnalysis;
using CalleFen.Platform.Data.Scripting.View;

namespace CalleFen.Platform.Data.Scripting.SqlQuery
{
    /// <summary>
    /// Базовый класс для объекта запроса.
    /// </summary>
    internal abstract class QueryObject
    {
      /// <summary>
      /// Each node calls PreVisit, visits its children when that returns true, and then calls
      /// Visit.
      /// </summary>
      public abstract void Accept(QueryObjectVisitor visitor);
    }
}
