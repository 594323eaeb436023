/*
 * Holds the optional expression of a SQL DELETE clause and passes a query visitor through it.
 */
namespace CalleFen.Platform.Data.Scripting.SqlQuery
{
	/// <summary>
	/// Предложение DELETE в SQL-запросе.
	/// </summary>
	internal sealed class DeleteClause : QueryObject
	{
		public DeleteClause()
		{
		}

		public DeleteClause(Expression expr)
		{
			Expression = expr;
		}

		public Expression Expression { get; set; }

		public override void Accept(QueryObjectVisitor visitor)
		{
			if (visitor == null)
				throw Error.ArgumentNull("visitor");

			// The expression is visited before the clause itself, and PreVisit returning false
			// skips both.
			if (visitor.PreVisit(this))
			{
				if (Expression != null)
					Expression.Accept(visitor);
				visitor.Visit(this);
			}
		}
	}
}
