/*
 * A query-tree node that pairs an operator with two operand expressions. Accept walks the operands
 * before calling Visit on the node itself, so a visitor sees both operands before their operator.
 */
namespace CalleFen.Platform.Data.Scripting.SqlQuery
{
	internal sealed class BinaryExpression : Expression
	{
		public BinaryExpression()
		{
		}

		public BinaryExpression(ExpressionOperator op, Expression firstOperand, Expression secondOperand)
		{
			Operator = op;
			FirstOperand = firstOperand;
			SecondOperand = secondOperand;
		}

		public ExpressionOperator Operator { get; set; }
		public Expression FirstOperand { get; set; }
		public Expression SecondOperand { get; set; }

		#region Visitor

		public override void Accept(QueryObjectVisitor visitor)
		{
			if (visitor == null)
			{
				throw Error.ArgumentNull("visitor");
			}

			// If PreVisit returns false, the whole subtree is skipped, including this node's own
			// Visit; a null operand is skipped without error.
			if (visitor.PreVisit(this))
			{
				if (FirstOperand != null)
				{
					FirstOperand.Accept(visitor);
				}
				if (SecondOperand != null)
				{
					SecondOperand.Accept(visitor);
				}
				visitor.Visit(this);
			}
		}

		#endregion

	}
}
