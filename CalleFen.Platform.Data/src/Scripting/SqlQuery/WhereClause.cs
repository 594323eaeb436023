namespace CalleFen.Platform.Data.Scripting.SqlQuery
{
	/// <summary>
	/// Предложение WHERE в SQL-запросе.
	/// </summary>
	internal sealed class WhereClause : QueryObject
	{
		/// <summary>
		/// Создает новый объект WhereClause.
		/// </summary>
		public WhereClause()
		{
		}

		/// <summary>
		/// Создает новый объект WhereClause.
		/// </summary>
		public WhereClause(Expression expression)
		{
			// The expression may be null; Accept then visits only the clause itself.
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

			// The condition is visited before the clause; a false PreVisit skips both.
			if (visitor.PreVisit(this))
			{
				if (Expression != null)
					Expression.Accept(visitor);
				visitor.Visit(this);
			}
		}
	}
}
