/*
 * Defines SQL query tree nodes that a QueryObjectVisitor walks. Each Accept here rejects a null
 * visitor and asks PreVisit whether to enter the node. If it may, Accept visits the non-null
 * children in a fixed order and calls Visit on the node last, so visitors see a post-order walk.
 * When PreVisit returns false, neither the children nor the node itself are visited.
 * SelectExpression visits its clauses in SELECT, FROM, WHERE, GROUP BY, HAVING, ORDER BY order.
 */
namespace CalleFen.Platform.Data.Scripting.SqlQuery {
	using System.Collections.Generic;
	using CalleFen.Platform.Data.Metadata.CardModel;

	internal abstract class QueryObject {
		protected QueryObject() {
		}

		public abstract void Accept(QueryObjectVisitor visitor);
	}

	/// <summary>
	/// Holds the distinct mode, an optional TOP expression and the aliased output expressions.
	/// </summary>
	internal sealed class SelectClause : QueryObject {
		private readonly QueryObjectCollection<AliasedExpression> expressions;

		public SelectClause() {
			this.expressions = new QueryObjectCollection<AliasedExpression>();
		}

		/// <summary>
		/// A null expressions sequence leaves the list empty.
		/// </summary>
		public SelectClause(DistinctType distinctType, Expression topExpr, IEnumerable<AliasedExpression> expressions) : this() {
			this.DistinctType = distinctType;
			this.TopExpression = topExpr;
			if (expressions != null) {
				this.expressions.AddRange(expressions);
			}
		}

		public DistinctType DistinctType { get; set; }

		public Expression TopExpression { get; set; }

		public QueryObjectCollection<AliasedExpression> Expressions => this.expressions;

		public override void Accept(QueryObjectVisitor visitor) {
			if (visitor == null) {
				throw Error.ArgumentNull("visitor");
			}

			if (visitor.PreVisit(this)) {
				// The TOP expression is visited before the output list.
				if (this.TopExpression != null) {
					this.TopExpression.Accept(visitor);
				}

				this.expressions.Accept(visitor);

				visitor.Visit(this);
			}
		}
	}

	/// <summary>
	/// Wraps a single expression as a statement; a null Expression is skipped when visiting.
	/// </summary>
	internal sealed class QueryStatament : QueryObject {
		public QueryStatament() {
		}

		public QueryStatament(Expression expression) {
			this.Expression = expression;
		}

		public Expression Expression { get; set; }

		public override void Accept(QueryObjectVisitor visitor) {
			if (visitor == null) {
				throw Error.ArgumentNull("visitor");
			}

			if (visitor.PreVisit(this)) {
				if (this.Expression != null) {
					this.Expression.Accept(visitor);
				}

				visitor.Visit(this);
			}
		}
	}

	/// <summary>
	/// Applies Operator to a single Operand, which is visited before this node.
	/// </summary>
	internal sealed class UnaryExpression : Expression {
		public UnaryExpression() {
		}

		public UnaryExpression(ExpressionOperator op, Expression operand) {
			this.Operator = op;
			this.Operand = operand;
		}

		public ExpressionOperator Operator { get; set; }

		public Expression Operand { get; set; }

		public override void Accept(QueryObjectVisitor visitor) {
			if (visitor == null) {
				throw Error.ArgumentNull("visitor");
			}

			if (visitor.PreVisit(this)) {
				if (this.Operand != null) {
					this.Operand.Accept(visitor);
				}

				visitor.Visit(this);
			}
		}
	}

	/// <summary>
	/// The FROM sources; SelectExpressionBuilder keeps a single item here and nests its joins
	/// inside that item.
	/// </summary>
	internal sealed class FromClause : QueryObject {
		private readonly QueryObjectCollection<FromClauseItem> items;

		public FromClause() {
			this.items = new QueryObjectCollection<FromClauseItem>();
		}

		public FromClause(IEnumerable<FromClauseItem> items) : this() {
			if (items != null) {
				this.items.AddRange(items);
			}
		}

		public QueryObjectCollection<FromClauseItem> Items => this.items;

		public override void Accept(QueryObjectVisitor visitor) {
			if (visitor == null) {
				throw Error.ArgumentNull("visitor");
			}

			if (visitor.PreVisit(this)) {
				this.items.Accept(visitor);

				visitor.Visit(this);
			}
		}
	}

	/// <summary>
	/// All six clauses are optional and may be null. The parameterless constructor leaves them
	/// null, and SelectExpressionBuilder creates them as needed.
	/// </summary>
	internal sealed class SelectExpression : Expression {
		public SelectExpression() {
		}

		public SelectExpression(SelectClause selectClause, FromClause fromClause, WhereClause whereClause, GroupByClause groupByClause, HavingClause havingClause, OrderByClause orderByClause) {
			this.SelectClause = selectClause;
			this.FromClause = fromClause;
			this.WhereClause = whereClause;
			this.GroupByClause = groupByClause;
			this.HavingClause = havingClause;
			this.OrderByClause = orderByClause;
		}

		public SelectClause SelectClause { get; set; }

		public FromClause FromClause { get; set; }

		public WhereClause WhereClause { get; set; }

		public GroupByClause GroupByClause { get; set; }

		public HavingClause HavingClause { get; set; }

		public OrderByClause OrderByClause { get; set; }

		public override void Accept(QueryObjectVisitor visitor) {
			if (visitor == null) {
				throw Error.ArgumentNull("visitor");
			}

			if (visitor.PreVisit(this)) {
				if (this.SelectClause != null) {
					this.SelectClause.Accept(visitor);
				}

				if (this.FromClause != null) {
					this.FromClause.Accept(visitor);
				}

				if (this.WhereClause != null) {
					this.WhereClause.Accept(visitor);
				}

				if (this.GroupByClause != null) {
					this.GroupByClause.Accept(visitor);
				}

				if (this.HavingClause != null) {
					this.HavingClause.Accept(visitor);
				}

				if (this.OrderByClause != null) {
					this.OrderByClause.Accept(visitor);
				}

				visitor.Visit(this);
			}
		}
	}

	/// <summary>
	/// Pairs an expression with an output name; the alias is a plain string and is not visited.
	/// </summary>
	internal sealed class AliasedExpression : Expression {
		public AliasedExpression() {
		}

		public AliasedExpression(Expression expr, string alias) {
			this.Expression = expr;
			this.Alias = alias;
		}

		public Expression Expression { get; set; }

		public string Alias { get; set; }

		public override void Accept(QueryObjectVisitor visitor) {
			if (visitor == null) {
				throw Error.ArgumentNull("visitor");
			}

			if (visitor.PreVisit(this)) {
				if (this.Expression != null) {
					this.Expression.Accept(visitor);
				}

				visitor.Visit(this);
			}
		}
	}
}
