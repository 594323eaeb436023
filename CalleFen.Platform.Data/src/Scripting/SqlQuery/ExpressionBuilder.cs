/*
 * Builds SQL query expression trees through extension methods on Expression, so conditions can be
 * chained, as in column.GreaterThan(5).And(other.IsNotNull()). Each method constructs and returns
 * a new node, such as a UnaryExpression, BinaryExpression, LikeExpression, BetweenExpression,
 * CastExpression, ConvertExpression or BuiltInExpression, that holds the given operands. Overloads
 * that take plain values wrap them in a LiteralExpression and then build the same node as the
 * matching Expression overload. GetDate, Parameter and the Object overload of Upper are not
 * extension methods, so they are called through the class rather than on an expression.
 */
using System;
using System.Collections.Generic;

using CalleFen.Platform.Data.Metadata.DatabaseModel;

namespace CalleFen.Platform.Data.Scripting.SqlQuery
{
	/// <summary>
	/// Provides methods that help to build SQL expressions.
	/// </summary>
	internal static class ExpressionBuilder
	{
		#region Expression is null

		/// <summary>
		/// Produces the IS NULL predicate node. The two-argument IsNull further down builds a
		/// different node, a BuiltInExpression that supplies a replacement value, so adding a
		/// second argument turns a test into a substitution.
		/// </summary>
		public static UnaryExpression IsNull(this Expression expr)
		{
			return new UnaryExpression(ExpressionOperator.IsNull, expr);
		}

		#endregion


		#region Expression is not null

		public static UnaryExpression IsNotNull(this Expression expr)
		{
			return new UnaryExpression(ExpressionOperator.IsNotNull, expr);
		}

		#endregion


		#region Equality

		public static BinaryExpression Equal(this Expression left, Expression right)
		{
			return new BinaryExpression(ExpressionOperator.Equality, left, right);
		}

		/// <summary>
		/// This overload is chosen when the right operand's static type is not Expression, so
		/// x.Equal(5) becomes Equality(x, Literal(5)) through the overload above. An Expression
		/// held in an object variable also lands here and is wrapped as a literal. A bare
		/// x.Equal(null) binds to the Expression overload instead, because that is the more
		/// specific type, so the right operand is null rather than a null literal.
		/// </summary>
		public static BinaryExpression Equal(this Expression left, object right)
		{
			return Equal(left, new LiteralExpression(right));
		}

		#endregion


		#region Inequality

		public static BinaryExpression NotEqual(this Expression left, Expression right)
		{
			return new BinaryExpression(ExpressionOperator.Inequality, left, right);
		}

		/// <summary>
		/// This uses the same wrapping as Equal, so x.NotEqual(0) yields Inequality(x, Literal(0)).
		/// </summary>
		public static BinaryExpression NotEqual(this Expression left, object right)
		{
			return NotEqual(left, new LiteralExpression(right));
		}

		#endregion


		#region Less Than

		public static BinaryExpression LessThan(this Expression left, Expression right)
		{
			return new BinaryExpression(ExpressionOperator.LessThan, left, right);
		}

		public static BinaryExpression LessThan(this Expression left, object right)
		{
			return LessThan(left, new LiteralExpression(right));
		}

		#endregion


		#region Less Than Or Equal

		public static BinaryExpression LessThanOrEqual(this Expression left, Expression right)
		{
			return new BinaryExpression(ExpressionOperator.LessThanOrEqual, left, right);
		}

		public static BinaryExpression LessThanOrEqual(this Expression left, object right)
		{
			return LessThanOrEqual(left, new LiteralExpression(right));
		}

		#endregion


		#region Greater Than

		public static BinaryExpression GreaterThan(this Expression left, Expression right)
		{
			return new BinaryExpression(ExpressionOperator.GreaterThan, left, right);
		}

		public static BinaryExpression GreaterThan(this Expression left, object right)
		{
			return GreaterThan(left, new LiteralExpression(right));
		}

		#endregion


		#region Greater Than Or Equal

		public static BinaryExpression GreaterThanOrEqual(this Expression left, Expression right)
		{
			return new BinaryExpression(ExpressionOperator.GreaterThanOrEqual, left, right);
		}

		public static BinaryExpression GreaterThanOrEqual(this Expression left, object right)
		{
			return GreaterThanOrEqual(left, new LiteralExpression(right));
		}

		#endregion


		#region Not (Logical)

		public static UnaryExpression Not(this Expression expr)
		{
			return new UnaryExpression(ExpressionOperator.Not, expr);
		}

		#endregion


		#region Logical And

		/// <summary>
		/// And, Or and Xor have no value overloads, so both operands must already be expressions.
		/// </summary>
		public static BinaryExpression And(this Expression left, Expression right)
		{
			return new BinaryExpression(ExpressionOperator.And, left, right);
		}

		#endregion


		#region Logical Or

		public static BinaryExpression Or(this Expression left, Expression right)
		{
			return new BinaryExpression(ExpressionOperator.Or, left, right);
		}

		#endregion


		#region Logical Xor

		public static BinaryExpression Xor(this Expression left, Expression right)
		{
			return new BinaryExpression(ExpressionOperator.Xor, left, right);
		}

		#endregion


		#region Bitwise Not

		public static UnaryExpression BitwiseNot(this Expression expr)
		{
			return new UnaryExpression(ExpressionOperator.BitwiseNot, expr);
		}

		#endregion


		#region Bitwise And

		public static BinaryExpression BitwiseAnd(this Expression left, Expression right)
		{
			return new BinaryExpression(ExpressionOperator.BitwiseAnd, left, right);
		}

		/// <summary>
		/// This suits flag tests: x.BitwiseAnd(4).NotEqual(0) builds Inequality(BitwiseAnd(x,
		/// Literal(4)), Literal(0)).
		/// </summary>
		public static BinaryExpression BitwiseAnd(this Expression left, object right)
		{
			return BitwiseAnd(left, new LiteralExpression(right));
		}

		#endregion


		#region Bitwise Or

		public static BinaryExpression BitwiseOr(this Expression left, Expression right)
		{
			return new BinaryExpression(ExpressionOperator.BitwiseOr, left, right);
		}

		public static BinaryExpression BitwiseOr(this Expression left, object right)
		{
			return BitwiseOr(left, new LiteralExpression(right));
		}

		#endregion


		#region Bitwise Xor

		public static BinaryExpression BitwiseXor(this Expression left, Expression right)
		{
			return new BinaryExpression(ExpressionOperator.BitwiseXor, left, right);
		}

		public static BinaryExpression BitwiseXor(this Expression left, object right)
		{
			return BitwiseXor(left, new LiteralExpression(right));
		}

		#endregion


		#region Negate

		public static UnaryExpression Negate(this Expression expr)
		{
			// Unary minus on the operand, recorded with the Negative operator.
			return new UnaryExpression(ExpressionOperator.Negative, expr);
		}

		#endregion


		#region Multiply

		public static BinaryExpression Multiply(this Expression left, Expression right)
		{
			return new BinaryExpression(ExpressionOperator.Multiply, left, right);
		}

		/// <summary>
		/// This overload and the value overloads of Divide, Add and Substruct build the node
		/// directly instead of delegating, but the result has the same shape as passing new
		/// LiteralExpression(right) to the Expression overload.
		/// </summary>
		public static BinaryExpression Multiply(this Expression left, object right)
		{
			return new BinaryExpression(ExpressionOperator.Multiply, left, new LiteralExpression(right));
		}

		#endregion


		#region Divide

		public static BinaryExpression Divide(this Expression left, Expression right)
		{
			return new BinaryExpression(ExpressionOperator.Divide, left, right);
		}

		public static BinaryExpression Divide(this Expression left, object right)
		{
			return new BinaryExpression(ExpressionOperator.Divide, left, new LiteralExpression(right));
		}

		#endregion


		#region Add

		public static BinaryExpression Add(this Expression left, Expression right)
		{
			return new BinaryExpression(ExpressionOperator.Add, left, right);
		}

		public static BinaryExpression Add(this Expression left, object right)
		{
			return new BinaryExpression(ExpressionOperator.Add, left, new LiteralExpression(right));
		}

		#endregion


		#region Substruct

		/// <summary>
		/// Maps to the Subtract operator and keeps the operands in the given order, so
		/// a.Substruct(1) means a minus 1.
		/// </summary>
		public static BinaryExpression Substruct(this Expression left, Expression right)
		{
			return new BinaryExpression(ExpressionOperator.Subtract, left, right);
		}

		public static BinaryExpression Substruct(this Expression left, object right)
		{
			return new BinaryExpression(ExpressionOperator.Subtract, left, new LiteralExpression(right));
		}

		#endregion


		#region Exists

		public static UnaryExpression Exists(this Expression expr)
		{
			return new UnaryExpression(ExpressionOperator.Exists, expr);
		}

		#endregion


		#region NotExists

		/// <summary>
		/// No separate NOT EXISTS operator is used: the result is a Not node wrapping an Exists
		/// node, so code walking the tree sees two nodes. NotLike and NotBetween differ, because
		/// they set a flag on a single node.
		/// </summary>
		public static UnaryExpression NotExists(this Expression expr)
		{
			return new UnaryExpression(ExpressionOperator.Not, Exists(expr));
		}

		#endregion


		#region In

		public static BinaryExpression In(this Expression left, ListExpression right)
		{
			return new BinaryExpression(ExpressionOperator.In, left, right);
		}

		/// <summary>
		/// Builds the same node as the ListExpression overload but lets the right side be any
		/// expression, not only a list.
		/// </summary>
		public static BinaryExpression In(this Expression left, Expression right)
		{
			return new BinaryExpression(ExpressionOperator.In, left, right);
		}

		public static BinaryExpression In(this Expression left, IEnumerable<Expression> right)
		{
			// The sequence is wrapped first, so a.In(new[] { x, y }) yields In(a, List(x, y)). The
			// ListExpression overload is then picked because it matches the argument's static type
			// exactly.
			return In(left, new ListExpression(right));
		}

		#endregion


		#region Not In

		public static BinaryExpression NotIn(this Expression left, ListExpression right)
		{
			return new BinaryExpression(ExpressionOperator.NotIn, left, right);
		}

		public static BinaryExpression NotIn(this Expression left, Expression right)
		{
			return new BinaryExpression(ExpressionOperator.NotIn, left, right);
		}

		public static BinaryExpression NotIn(this Expression left, IEnumerable<Expression> right)
		{
			// The sequence is wrapped the same way as in In, only with the NotIn operator.
			return NotIn(left, new ListExpression(right));
		}

		#endregion


		#region Like

		public static LikeExpression Like(this Expression expr, Expression pattern, Char? escapeChar)
		{
			// A null escapeChar is passed to the node unchanged.
			return new LikeExpression(expr, pattern, escapeChar);
		}

		public static LikeExpression Like(this Expression expr, String pattern, Char? escapeChar)
		{
			// The pattern is wrapped as a literal, so name.Like("A%", null) gives
			// LikeExpression(name, Literal("A%"), null).
			return Like(expr, new LiteralExpression(pattern), escapeChar);
		}

		#endregion


		#region Not Like

		public static LikeExpression NotLike(this Expression expr, Expression pattern, Char? escapeChar)
		{
			// This uses the same node type as Like, with its Not flag set by the object
			// initializer after construction, rather than a wrapping Not node.
			return new LikeExpression(expr, pattern, escapeChar) { Not = true };
		}

		public static LikeExpression NotLike(this Expression expr, String pattern, Char? escapeChar)
		{
			return NotLike(expr, new LiteralExpression(pattern), escapeChar);
		}

		#endregion


		#region Between

		public static BetweenExpression Between(this Expression expr, Expression beginExpr, Expression endExpr)
		{
			return new BetweenExpression(expr, beginExpr, endExpr);
		}

		public static BetweenExpression Between(this Expression expr, object beginExpr, object endExpr)
		{
			// Each bound is wrapped separately and the order is kept: the first value becomes the
			// begin bound and the second the end bound.
			return Between(expr, new LiteralExpression(beginExpr), new LiteralExpression(endExpr));
		}

		#endregion


		#region Not Between

		public static BetweenExpression NotBetween(this Expression expr, Expression beginExpr, Expression endExpr)
		{
			return new BetweenExpression(expr, beginExpr, endExpr) { Not = true };
		}

		public static BetweenExpression NotBetween(this Expression expr, object beginExpr, object endExpr)
		{
			return NotBetween(expr, new LiteralExpression(beginExpr), new LiteralExpression(endExpr));
		}

		#endregion


		#region Cast & Convert

		public static CastExpression Cast(this Expression expr, TypeName typeName)
		{
			return new CastExpression(expr, typeName);
		}

		public static CastExpression Cast(this Expression expr, DbDataType dataType)
		{
			// The DbDataType is wrapped in a TypeName first, so both Cast overloads end in the
			// same kind of CastExpression.
			return Cast(expr, new TypeName(dataType));
		}

		public static ConvertExpression Convert(this Expression expr, TypeName typeName, Int32? style)
		{
			// style is handed to the ConvertExpression unchanged, including null.
			return new ConvertExpression(expr, typeName, style);
		}

		public static ConvertExpression Convert(this Expression expr, DbDataType dataType, Int32? style)
		{
			return Convert(expr, new TypeName(dataType), style);
		}

		#endregion


		#region Built In Expressions

		/// <summary>
		/// Проверяет, содержит ли выражение указанное выражение.
		/// </summary>
		/// <param name="expr">Проверяемое выражение.</param>
		/// <param name="pattern">Содержимое выражения.</param>
		/// <returns />
		public static BuiltInExpression Contains(this Expression expr, Expression pattern)
		{
			return new BuiltInExpression(BuiltInExpressionKind.Contains, expr, pattern);
		}

		/// <summary>
		/// Проверяет, содержит ли выражение указанное выражение.
		/// </summary>
		/// <param name="expr">Проверяемое выражение.</param>
		/// <param name="pattern">Содержимое выражения.</param>
		/// <returns />
		public static BuiltInExpression Contains(this Expression expr, String pattern)
		{
			return Contains(expr, new LiteralExpression(pattern));
		}

		/// <summary>
		/// Аналог NVL для Oracle и ISNULL для SQL Server.
		/// </summary>
		/// <param name="expr">Выражение.</param>
		/// <param name="value">Значение, если выражение null.</param>
		/// <returns />
		public static BuiltInExpression IsNull(this Expression expr, Expression value)
		{
			return new BuiltInExpression(BuiltInExpressionKind.IsNull, expr, value);
		}

		/// <summary>
		/// Аналог NVL для Oracle и ISNULL для SQL Server.
		/// </summary>
		/// <param name="expr">Выражение.</param>
		/// <param name="value">Значение, если выражение null.</param>
		/// <returns />
		public static BuiltInExpression IsNull(this Expression expr, Object value)
		{
			// A bare null argument binds to the Expression overload above, because that is the
			// more specific type, so it is not wrapped here. Any other non-Expression value
			// becomes a literal replacement.
			return IsNull(expr, new LiteralExpression(value));
		}

		public static BuiltInExpression DataLength(this Expression expr)
		{
			// Built with a single operand and no extra arguments.
			return new BuiltInExpression(BuiltInExpressionKind.DataLength, expr);
		}

		/// <summary>
		/// Переводит выражение в верхний регистр.
		/// </summary>
		/// <param name="expr" />
		/// <returns />
		public static BuiltInExpression Upper(this Expression expr)
		{
			return new BuiltInExpression(BuiltInExpressionKind.Upper, expr);
		}

		public static BuiltInExpression Upper(Object value)
		{
			// This is not an extension method, so it is called as ExpressionBuilder.Upper(value).
			// It wraps the value as a literal and then takes the extension overload.
			return Upper(new LiteralExpression(value));
		}

		public static BuiltInExpression Left(this Expression expr, Int32 length)
		{
			// The length becomes a literal, so expr.Left(3) builds BuiltInExpression(Left, expr,
			// Literal(3)). Right follows the same shape.
			return new BuiltInExpression(BuiltInExpressionKind.Left, expr, new LiteralExpression(length));
		}

		public static BuiltInExpression Right(this Expression expr, Int32 length)
		{
			return new BuiltInExpression(BuiltInExpressionKind.Right, expr, new LiteralExpression(length));
		}

		public static BuiltInExpression Substring(this Expression expr, Int32 start, Int32 length)
		{
			// Operands stay in the order expr, start, length, and each integer is wrapped, so
			// expr.Substring(2, 5) yields (Substring, expr, Literal(2), Literal(5)).
			return new BuiltInExpression(BuiltInExpressionKind.Substring,
				expr, new LiteralExpression(start), new LiteralExpression(length));
		}

		/// <summary>
		/// Заменяет вхождения одного выражения на другое.
		/// </summary>
		/// <param name="expr1">Выражение, содержащее строку поиска.</param>
		/// <param name="expr2">Выражение, содержащее искомую строку.</param>
		/// <param name="expr3">Выражение, содержащее строку замены.</param>
		/// <returns />
		public static BuiltInExpression Replace(this Expression expr1, Expression expr2, Expression expr3)
		{
			return new BuiltInExpression(BuiltInExpressionKind.Replace, expr1, expr2, expr3);
		}

		/// <summary>
		/// Возвращает системную дату.
		/// </summary>
		/// <returns />
		public static BuiltInExpression GetDate()
		{
			// Built with no operands, so the node carries only its kind.
			return new BuiltInExpression(BuiltInExpressionKind.GetDate);
		}

		#endregion


		#region Alias

		public static AliasedExpression Alias(this Expression expr, String alias)
		{
			// Pairs the expression with a name. GroupByClause stores its items as
			// AliasedExpression.
			return new AliasedExpression(expr, alias);
		}

		#endregion


		#region Property

		public static PropertyExpression Property(this Expression expr, String name)
		{
			// Pairs a source expression with a member name. PropertyExpression.Accept visits that
			// source before the node itself.
			return new PropertyExpression(expr, name);
		}

		#endregion


		#region Parameter

		public static ParameterExpression Parameter(String name)
		{
			// This is not an extension method: the parameter node is created from its name alone.
			return new ParameterExpression(name);
		}

		#endregion
	}
}
