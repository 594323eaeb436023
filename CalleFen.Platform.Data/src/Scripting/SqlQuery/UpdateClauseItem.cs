namespace CalleFen.Platform.Data.Scripting.SqlQuery
{
	/// <summary>
	/// Элемент предложения UPDATE в SQL-запросе.
	/// </summary>
	internal sealed class UpdateClauseItem : QueryObject
	{
		/// <summary>
		/// Создает новый объект UpdateClauseItem.
		/// </summary>
		public UpdateClauseItem()
		{
		}

		/// <summary>
		/// Создает новый объект UpdateClauseItem.
		/// </summary>
		public UpdateClauseItem(string name, Expression expression)
		{
			// The column name is stored as given; nothing here checks it.
			Name = name;
			Expression = expression;
		}

		/// <summary>
		/// Имя обновляемой колонки.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Значение колонки.
		/// </summary>
		public Expression Expression { get; set; }

		/// <summary>
		/// Same order as other clauses: the value expression is visited before the item, and only
		/// when PreVisit returns true.
		/// </summary>
		public override void Accept(QueryObjectVisitor visitor)
		{
			if (visitor == null)
				throw Error.ArgumentNull("visitor");

			if (visitor.PreVisit(this))
			{
				if (Expression != null)
					Expression.Accept(visitor);
				visitor.Visit(this);
			}
		}
	}
}
