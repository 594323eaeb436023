
/*
 * Defines the base visitor that query nodes call back into: the Accept methods of
 * ConvertExpression, LikeExpression and TypeName pass the node to PreVisit and, if that returns
 * true, accept the node's children and then pass the node to Visit. Every overload for a concrete
 * node type casts the node and forwards to the overload for a more general type, ending at
 * QueryObject, where PreVisit returns true and Visit does nothing. A subclass overrides only the
 * levels it needs: a Visit(Expression) override sees every expression kind that has no more
 * specific override, while all other nodes are walked through silently.
 */
namespace CalleFen.Platform.Data.Scripting.SqlQuery
{
	/// <summary>
	/// No member is abstract, so a subclass that overrides nothing walks every node, because each
	/// PreVisit chain ends in true, and does no work, because each Visit chain ends in the empty
	/// QueryObject overload.
	/// </summary>
	internal abstract class QueryObjectVisitor
	{
		protected QueryObjectVisitor()
		{
		}

		#region PreVisitors

		/// <summary>
		/// The cast is what makes the fallback work: overload resolution uses the static type, so
		/// without it PreVisit(node) would pick this same overload and recurse until the stack
		/// overflows. Accept calls PreVisit(this) with this typed as the concrete class, so the
		/// most specific overload is chosen first.
		/// </summary>
		public virtual bool PreVisit (AggregateExpression        node) { return PreVisit((Expression)    node); }
		public virtual bool PreVisit (AliasedExpression          node) { return PreVisit((Expression)    node); }
		public virtual bool PreVisit (BetweenExpression          node) { return PreVisit((Expression)    node); }
		public virtual bool PreVisit (BinaryExpression           node) { return PreVisit((Expression)    node); }
		public virtual bool PreVisit (BuiltInExpression          node) { return PreVisit((Expression)    node); }
		public virtual bool PreVisit (CaseExpression             node) { return PreVisit((Expression)    node); }
		/// <summary>
		/// CaseExpressionItem forwards straight to QueryObject, not to Expression, so a
		/// PreVisit(Expression) override never sees case items; the same holds for the clause
		/// types, OrderByClauseItem, UpdateClauseItem, Query, QueryStatament and TypeName.
		/// </summary>
		public virtual bool PreVisit (CaseExpressionItem         node) { return PreVisit((QueryObject)   node); }
		public virtual bool PreVisit (CastExpression             node) { return PreVisit((Expression)    node); }
		public virtual bool PreVisit (ConvertExpression          node) { return PreVisit((Expression)    node); }
		public virtual bool PreVisit (DateAddExpression          node) { return PreVisit((Expression)    node); }
		public virtual bool PreVisit (DateDiffExpression         node) { return PreVisit((Expression)    node); }
		public virtual bool PreVisit (DatePartExpression         node) { return PreVisit((Expression)    node); }
		public virtual bool PreVisit (DeleteClause               node) { return PreVisit((QueryObject)   node); }
		public virtual bool PreVisit (DeleteExpression           node) { return PreVisit((Expression)    node); }
		public virtual bool PreVisit (ExceptExpression           node) { return PreVisit((Expression)    node); }
		/// <summary>
		/// Middle level of the expression chain: every expression kind forwards here, so overriding
		/// this one method intercepts all expressions. Calling base from such an override moves on
		/// to the QueryObject overload, which is itself virtual.
		/// </summary>
		public virtual bool PreVisit (Expression                 node) { return PreVisit((QueryObject)   node); }
		/// <summary>
		/// FromApplyClause, FromExpressionClause and FromJoinClause go through a three-step chain,
		/// for example PreVisit(FromJoinClause) to PreVisit(FromClauseItem) to
		/// PreVisit(QueryObject), so one FromClauseItem override covers all three.
		/// </summary>
		public virtual bool PreVisit (FromApplyClause            node) { return PreVisit((FromClauseItem)node); }
		public virtual bool PreVisit (FromClause                 node) { return PreVisit((QueryObject)   node); }
		public virtual bool PreVisit (FromClauseItem             node) { return PreVisit((QueryObject)   node); }
		public virtual bool PreVisit (FromExpressionClause       node) { return PreVisit((FromClauseItem)node); }
		public virtual bool PreVisit (FromJoinClause             node) { return PreVisit((FromClauseItem)node); }
		public virtual bool PreVisit (GroupByClause              node) { return PreVisit((QueryObject)   node); }
		public virtual bool PreVisit (HavingClause               node) { return PreVisit((QueryObject)   node); }
		public virtual bool PreVisit (InsertClause               node) { return PreVisit((QueryObject)   node); }
		public virtual bool PreVisit (InsertExpression           node) { return PreVisit((Expression)    node); }
		public virtual bool PreVisit (IntersectExpression        node) { return PreVisit((Expression)    node); }
		public virtual bool PreVisit (InvocationExpression       node) { return PreVisit((Expression)    node); }
		public virtual bool PreVisit (LikeExpression             node) { return PreVisit((Expression)    node); }
		public virtual bool PreVisit (ListExpression             node) { return PreVisit((Expression)    node); }
		public virtual bool PreVisit (LiteralExpression          node) { return PreVisit((Expression)    node); }
		public virtual bool PreVisit (OrderByClause              node) { return PreVisit((QueryObject)   node); }
		public virtual bool PreVisit (OrderByClauseItem          node) { return PreVisit((QueryObject)   node); }
		public virtual bool PreVisit (ParameterExpression        node) { return PreVisit((Expression)    node); }
		public virtual bool PreVisit (PropertyExpression         node) { return PreVisit((Expression)    node); }
		public virtual bool PreVisit (Query                      node) { return PreVisit((QueryObject)   node); }
		/// <summary>
		/// End of every PreVisit chain. Returning true lets Accept descend into the node's children
		/// and then call Visit. An override that returns false makes that node's Accept skip both
		/// its children and its Visit, which prunes the whole subtree.
		/// </summary>
		public virtual bool PreVisit (QueryObject                node) { return true; }
		public virtual bool PreVisit (QueryStatament             node) { return PreVisit((QueryObject)   node); }
		public virtual bool PreVisit (SelectClause               node) { return PreVisit((QueryObject)   node); }
		public virtual bool PreVisit (SelectExpression           node) { return PreVisit((Expression)    node); }
		public virtual bool PreVisit (TypeName                   node) { return PreVisit((QueryObject)   node); }
		public virtual bool PreVisit (UnaryExpression            node) { return PreVisit((Expression)    node); }
		public virtual bool PreVisit (UnionExpression             node) { return PreVisit((Expression)    node); }
		public virtual bool PreVisit (UpdateClause               node) { return PreVisit((QueryObject)   node); }
		public virtual bool PreVisit (UpdateClauseItem           node) { return PreVisit((QueryObject)   node); }
		public virtual bool PreVisit (UpdateExpression           node) { return PreVisit((Expression)    node); }
		public virtual bool PreVisit (VariableExpression         node) { return PreVisit((Expression)    node); }
		public virtual bool PreVisit (WhereClause                node) { return PreVisit((QueryObject)   node); }

		#endregion

		#region Visitors

		/// <summary>
		/// Visit mirrors PreVisit, with the same casts and fallback chain. Accept calls it only
		/// after the children have been accepted, so Visit overrides run bottom-up: by the time
		/// Visit(ConvertExpression) runs, its Expression and TypeName have already been visited.
		/// </summary>
		public virtual void Visit (AggregateExpression        node) { Visit((Expression)    node); }
		public virtual void Visit (AliasedExpression          node) { Visit((Expression)    node); }
		public virtual void Visit (BetweenExpression          node) { Visit((Expression)    node); }
		public virtual void Visit (BinaryExpression           node) { Visit((Expression)    node); }
		public virtual void Visit (BuiltInExpression          node) { Visit((Expression)    node); }
		public virtual void Visit (CaseExpression             node) { Visit((Expression)    node); }
		public virtual void Visit (CaseExpressionItem         node) { Visit((QueryObject)   node); }
		public virtual void Visit (CastExpression             node) { Visit((Expression)    node); }
		public virtual void Visit (ConvertExpression          node) { Visit((Expression)    node); }
		public virtual void Visit (DateAddExpression          node) { Visit((Expression)    node); }
		public virtual void Visit (DateDiffExpression         node) { Visit((Expression)    node); }
		public virtual void Visit (DatePartExpression         node) { Visit((Expression)    node); }
		public virtual void Visit (DeleteClause               node) { Visit((QueryObject)   node); }
		public virtual void Visit (DeleteExpression           node) { Visit((Expression)    node); }
		public virtual void Visit (ExceptExpression           node) { Visit((Expression)    node); }
		public virtual void Visit (Expression                 node) { Visit((QueryObject)   node); }
		public virtual void Visit (FromApplyClause            node) { Visit((FromClauseItem)node); }
		public virtual void Visit (FromClause                 node) { Visit((QueryObject)   node); }
		public virtual void Visit (FromClauseItem             node) { Visit((QueryObject)   node); }
		public virtual void Visit (FromExpressionClause       node) { Visit((FromClauseItem)node); }
		public virtual void Visit (FromJoinClause             node) { Visit((FromClauseItem)node); }
		public virtual void Visit (GroupByClause              node) { Visit((QueryObject)   node); }
		public virtual void Visit (HavingClause               node) { Visit((QueryObject)   node); }
		public virtual void Visit (InsertClause               node) { Visit((QueryObject)   node); }
		public virtual void Visit (InsertExpression           node) { Visit((Expression)    node); }
		public virtual void Visit (IntersectExpression        node) { Visit((Expression)    node); }
		public virtual void Visit (InvocationExpression       node) { Visit((Expression)    node); }
		public virtual void Visit (LikeExpression             node) { Visit((Expression)    node); }
		public virtual void Visit (ListExpression             node) { Visit((Expression)    node); }
		public virtual void Visit (LiteralExpression          node) { Visit((Expression)    node); }
		public virtual void Visit (OrderByClause              node) { Visit((QueryObject)   node); }
		public virtual void Visit (OrderByClauseItem          node) { Visit((QueryObject)   node); }
		public virtual void Visit (ParameterExpression        node) { Visit((Expression)    node); }
		public virtual void Visit (PropertyExpression         node) { Visit((Expression)    node); }
		public virtual void Visit (Query                      node) { Visit((QueryObject)   node); }
		/// <summary>
		/// Empty end of every Visit chain, so a node whose chain reaches here unhandled is passed
		/// over with no effect and no error.
		/// </summary>
		public virtual void Visit (QueryObject                node) { }
		public virtual void Visit (QueryStatament             node) { Visit((QueryObject)   node); }
		public virtual void Visit (SelectClause               node) { Visit((QueryObject)   node); }
		public virtual void Visit (SelectExpression           node) { Visit((Expression)    node); }
		public virtual void Visit (TypeName                   node) { Visit((QueryObject)   node); }
		public virtual void Visit (UnaryExpression            node) { Visit((Expression)    node); }
		public virtual void Visit (UnionExpression            node) { Visit((Expression)    node); }
		public virtual void Visit (UpdateClause               node) { Visit((QueryObject)   node); }
		public virtual void Visit (UpdateClauseItem           node) { Visit((QueryObject)   node); }
		public virtual void Visit (UpdateExpression           node) { Visit((Expression)    node); }
		public virtual void Visit (VariableExpression         node) { Visit((Expression)    node); }
		public virtual void Visit (WhereClause                node) { Visit((QueryObject)   node); }

		#endregion

	}
}
