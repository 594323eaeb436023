
/*
 * Holds an inner Expression, a TypeName and an optional integer Style as a query-tree node. When
 * PreVisit returns true, Accept walks Expression and then TypeName, skipping null ones, and calls
 * Visit last; Style is never visited.
 */
namespace CalleFen.Platform.Data.Scripting.SqlQuery
{
	internal sealed class ConvertExpression : Expression
	{
		#region Constructors


		public ConvertExpression()
		{
		}

		public ConvertExpression(Expression expr, TypeName typeName, int? style)
		{
			Expression = expr;
			TypeName  = typeName;
			Style      = style;
		}

		#endregion

		#region Properties

		public Expression Expression { get; set; }
		public TypeName  TypeName    { get; set; }
		public int?       Style      { get; set; }

		#endregion

		public override void Accept(QueryObjectVisitor visitor)
		{
			if(visitor == null)
				throw Error.ArgumentNull("visitor");

			if(visitor.PreVisit(this))
			{
				if(Expression != null)
					Expression.Accept(visitor);

				if(TypeName != null)
					TypeName.Accept(visitor);

				visitor.Visit(this);
			}
		}

	}
}
