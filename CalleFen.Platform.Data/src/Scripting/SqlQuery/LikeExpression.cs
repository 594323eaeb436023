
/*
 * Holds an Expression, a Pattern, an optional escape character and a Not flag as a query-tree
 * node. When PreVisit returns true, Accept walks Expression and then Pattern, skipping nulls, and
 * then calls Visit; Not and EscapeCharacter are left for the visitor to read.
 */
namespace CalleFen.Platform.Data.Scripting.SqlQuery
{
	internal sealed class LikeExpression : Expression
	{
		#region Constructors

		public LikeExpression()
		{
		}

		public LikeExpression(Expression expr, Expression pattern, char? escapeCharacter)
		{
			Expression      = expr;
			Pattern         = pattern;
			EscapeCharacter = escapeCharacter;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Set only through this property; both constructors leave it false.
		/// </summary>
		public bool       Not             { get; set; }
		public Expression Expression      { get; set; }
		public Expression Pattern         { get; set; }
		public char?      EscapeCharacter { get; set; }

		#endregion

		public override void Accept(QueryObjectVisitor visitor)
		{
			if(visitor == null)
				throw Error.ArgumentNull("visitor");

			if(visitor.PreVisit(this))
			{
				if(Expression != null)
					Expression.Accept(visitor);

				if(Pattern != null)
					Pattern.Accept(visitor);

				visitor.Visit(this);
			}
		}

	}
}
