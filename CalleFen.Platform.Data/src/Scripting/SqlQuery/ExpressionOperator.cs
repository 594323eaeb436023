/*
 * Lists the operators a query expression can use: comparisons, range and pattern tests, null
 * tests, unary sign, arithmetic, logical and bitwise operators, and EXISTS and IN tests.
 */
using System;

using CalleFen.Platform.Data;


namespace CalleFen.Platform.Data.Scripting.SqlQuery
{
	#region Enum ExpressionOperator


	enum ExpressionOperator
	{
		Equality,
		Inequality,
		LessThan,
		LessThanOrEqual,
		GreaterThan,
		GreaterThanOrEqual,
		Between,
		NotBetween,
		Like,
		NotLike,
		IsNull,
		IsNotNull,
		Negative,
		Positive,
		Multiply,
		Divide,
		Modulus,
		Add,
		Subtract,
		Not,
		And,
		Or,
		Xor,
		BitwiseNot,
		BitwiseAnd,
		BitwiseOr,
		BitwiseXor,
		Exists,
		In,
		NotIn
	}


	#endregion
}
