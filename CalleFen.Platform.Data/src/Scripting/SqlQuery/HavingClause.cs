namespace CalleFen.Platform.Data.Scripting.SqlQuery
{
	/// <summary>
	/// Предложение HAVING в SQL-запросе.
	/// </summary>
	internal sealed class HavingClause : QueryObject
	{
		/// <summary>
		/// Создает новый объект HavingClause.
		/// </summary>
		public HavingClause()
		{
		}

		/// <summary>
		/// Создает новый объект HavingClause.
		/// </summary>
		public HavingClause(Expression expression)
		{
			// Both constructors leave a usable clause; the expression may stay null, and Accept
			// then visits only the clause itself.
			Expression = expression;
		}

		/// <summary>
		/// Условие для поиска.
		/// </summary>
		public Expression Expression { get; set; }

		public override void Accept(QueryObjectVisitor visitor)
		{
			if (visitor == null)
				throw Error.ArgumentNull("visitor");

			// Children are visited before Visit(this), so the expression is handled first; a false
			// PreVisit skips both.
			if (visitor.PreVisit(this))
			{
				if (Expression != null)
					Expression.Accept(visitor);
				visitor.Visit(this);
			}
		}
	}
}
