/*
 * Defines query tree nodes for an UPDATE statement, a property access, an ORDER BY item and a
 * GROUP BY clause, each walked by a QueryObjectVisitor. Each Accept rejects a null visitor and
 * asks PreVisit whether to enter the node. If so, it passes the visitor to each non-null child in
 * a fixed order and then calls Visit on the node itself, so children are seen before their parent.
 * When PreVisit returns false, neither the children nor the node's own Visit run.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;
using CalleFen.Platform.Data.Metadata.DatabaseModel;
using CalleFen.Platform.Data.Scripting.SqlQuery;

namespace CalleFen.Platform.Data.Scripting.SqlQuery
{
	#region Update expression

	/// <summary>
	/// Represents UPDATE.
	/// </summary>
	internal sealed class UpdateExpression : Expression
	{
		#region Constructors

		/// <summary>
		/// Leaves all three clauses null. Accept skips null clauses, so a partly built statement
		/// can still be walked.
		/// </summary>
		public UpdateExpression()
		{
		}

		public UpdateExpression(UpdateClause updateClause, FromClause fromClause, WhereClause whereClause)
		{
			UpdateClause = updateClause;
			FromClause = fromClause;
			WhereClause = whereClause;
		}

		#endregion


		#region Properties

		/// <summary>
		/// Gets or sets an UpdateClause instance.
		/// </summary>
		public UpdateClause UpdateClause { get; set; }

		/// <summary>
		/// Gets or sets a FromClause instance.
		/// </summary>
		public FromClause FromClause { get; set; }

		/// <summary>
		/// Gets or sets a WhereClause instance.
		/// </summary>
		public WhereClause WhereClause { get; set; }

		#endregion


		#region Methods

		public override void Accept(QueryObjectVisitor visitor)
		{
			if (visitor == null)
				throw Error.ArgumentNull("visitor");

			if (visitor.PreVisit(this))
			{
				// Clauses are visited in the order UPDATE, FROM, WHERE, then the statement itself,
				// so Visit(this) runs after every present clause has been processed.
				if (UpdateClause != null)
					UpdateClause.Accept(visitor);

				if (FromClause != null)
					FromClause.Accept(visitor);

				if (WhereClause != null)
					WhereClause.Accept(visitor);

				visitor.Visit(this);
			}
		}

		#endregion
	}

	#endregion


	#region Property expression

	/// <summary>
	/// Represents a property access expression.
	/// </summary>
	internal sealed class PropertyExpression : Expression
	{
		#region Constructors

		public PropertyExpression()
		{
		}

		public PropertyExpression(Expression source, String name)
		{
			Source = source;
			Name = name;
		}

		#endregion


		#region Properties

		public Expression Source { get; set; }

		public String Name { get; set; }

		#endregion


		#region Methods

		public override void Accept(QueryObjectVisitor visitor)
		{
			if (visitor == null)
				throw Error.ArgumentNull("visitor");

			if (visitor.PreVisit(this))
			{
				// A null Source is skipped, so a property with no source is still visited.
				if (Source != null)
					Source.Accept(visitor);
				visitor.Visit(this);
			}
		}

		#endregion
	}

	#endregion


	#region Order By clause item

	/// <summary>
	/// Represents an item of ORDER BY clause.
	/// </summary>
	internal sealed class OrderByClauseItem : QueryObject
	{
		#region Constructors

		public OrderByClauseItem()
		{
		}

		public OrderByClauseItem(Expression orderExpr, OrderType orderType)
		{
			OrderExpression = orderExpr;
			OrderType = orderType;
		}

		#endregion


		#region Properties

		/// <summary>
		/// Gets or sets an ordering expression.
		/// </summary>
		public Expression OrderExpression { get; set; }

		/// <summary>
		/// Gets or sets an ordering type.
		/// </summary>
		public OrderType OrderType { get; set; }

		#endregion


		#region Methods

		public override void Accept(QueryObjectVisitor visitor)
		{
			if (visitor == null)
				throw Error.ArgumentNull("visitor");

			if (visitor.PreVisit(this))
			{
				// OrderType is a plain value and is not visited; only the ordering expression is
				// passed on.
				if (OrderExpression != null)
					OrderExpression.Accept(visitor);
				visitor.Visit(this);
			}
		}

		#endregion
	}

	#endregion


	#region Group by clause
	internal sealed class GroupByClause : QueryObject
	{
		#region Contructors

		public GroupByClause()
		{
			// The collection is created here and the field is readonly, so Expressions is never
			// null and Accept can use it without a check.
			this.expressions = new QueryObjectCollection<AliasedExpression>();
		}

		public GroupByClause(IEnumerable<AliasedExpression> expressions)
			: this()
		{
			// A null sequence leaves the clause empty instead of being passed on to AddRange.
			if (expressions != null)
				this.expressions.AddRange(expressions);
		}

		#endregion


		#region Methods

		public override void Accept(QueryObjectVisitor visitor)
		{
			if (visitor == null)
				throw Error.ArgumentNull("visitor");

			if (visitor.PreVisit(this))
			{
				// Hands the visitor to the collection before the clause's own Visit.
				this.Expressions.Accept(visitor);
				visitor.Visit(this);
			}
		}

		#endregion


		#region Properties


		public QueryObjectCollection<AliasedExpression> Expressions
		{
			get { return this.expressions; }
		}

		#endregion


		#region Private

		private readonly QueryObjectCollection<AliasedExpression> expressions;

		#endregion
	}
	#endregion
}
