/*
 * Turns a tree of query objects into MS SQL text by walking it as a visitor and writing to a
 * TextWriter. GenerateScript stores the writer and starts the walk at the root. Each PreVisit
 * writes a clause's leading text and then does one of two things. It returns true so the node's
 * own walk writes the children, after which Visit can write trailing text. Or it writes the
 * children itself through WriteNode and WriteNodeList and returns false. The shared
 * selectExpressionDepth counter decides when a SELECT is wrapped in parentheses. Static lookups
 * map enum values to SQL keywords and throw on values they do not list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using CalleFen.Platform.Data.Scripting.SqlQuery;

namespace CalleFen.Platform.Data.Scripting
{
	/// <summary>
	/// Генератор текста скрипта MS SQL по объектной модели запроса.
	/// </summary>
	internal sealed class MsSqlQueryScriptGenerator : QueryObjectVisitor, ISqlQueryScriptGenerator
	{
		#region Private Fields

		/// <summary>
		/// Текущий TextWriter.
		/// </summary>
		private TextWriter writer;

		/// <summary>
		/// Глубина вложенности выражений выражений выборки.
		/// </summary>
		private int selectExpressionDepth = 0;

		/// <summary>
		/// Настройки текущего экземпляра генератора скрипта.
		/// </summary>
		private readonly MsSqlOptions options;

		#endregion

		#region Constructors and Destructors

		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="MsSqlQueryScriptGenerator"/>.
		/// </summary>
		/// <param name="options">Настройки.</param>
		public MsSqlQueryScriptGenerator(MsSqlOptions options)
		{
			if (options == null)
			{
				Error.ArgumentNull("options");
			}

			this.options = options;
		}

		#endregion

		#region Public Methods and Operators

		public void GenerateScript(TextWriter writer, QueryObject expr)
		{
			if (writer == null)
			{
				throw Error.ArgumentNull("writer");
			}
			if (expr == null)
			{
				throw Error.ArgumentNull("expr");
			}

			// The writer is kept in a field because every visit method writes to it, so a second
			// call replaces it and one instance serves one generation at a time.
			this.writer = writer;
			expr.Accept(this);
		}

		/// <summary>
		/// Ends each statement with a line break; this runs after the statement's children have
		/// been written.
		/// </summary>
		public override void Visit(QueryStatament node)
		{
			writer.WriteLine();
		}

		public override bool PreVisit(DeleteClause node)
		{
			writer.WriteLine();
			writer.Write("DELETE ");
			return true;
		}

		/// <summary>
		/// Raising the depth inside an UPDATE makes any SELECT met within it, such as a subquery in
		/// a SET value, be wrapped in parentheses; Visit lowers it again.
		/// </summary>
		public override bool PreVisit(UpdateExpression node)
		{
			this.selectExpressionDepth++;
			return true;
		}

		public override void Visit(UpdateExpression node)
		{
			this.selectExpressionDepth--;
		}

		/// <summary>
		/// Writes the target and one SET with the items separated by commas, and returns false so
		/// the children are not visited a second time by the default walk.
		/// </summary>
		public override bool PreVisit(UpdateClause node)
		{
			writer.WriteLine();
			writer.Write("UPDATE ");
			this.WriteNode(node.Target);
			writer.WriteLine();
			writer.Write("SET ");
			this.WriteNodeList(node.Items);
			return false;
		}

		/// <summary>
		/// Writes the column name and the equal sign; returning true lets the item's walk write the
		/// value after it, giving Name = 'x'.
		/// </summary>
		public override bool PreVisit(UpdateClauseItem node)
		{
			writer.Write(node.Name);
			writer.Write(" = ");
			return true;
		}

		/// <summary>
		/// Writes the INSERT target and columns first, then the source. A ListExpression source
		/// gets VALUES and a raised depth, so a SELECT inside the list is parenthesized. Any other
		/// source, such as a SELECT, is written at the current depth, so at top level INSERT ...
		/// SELECT has no parentheses. Returns false because every part is written here.
		/// </summary>
		public override bool PreVisit(InsertExpression node)
		{
			if (node.InsertClause != null)
			{
				node.InsertClause.Accept(this);
			}

			if (node.ValueExpression is ListExpression)
			{
				writer.Write("VALUES ");
				this.selectExpressionDepth++;
			}

			this.WriteNode(node.ValueExpression);

			if (node.ValueExpression is ListExpression)
			{
				this.selectExpressionDepth--;
			}

			return false;
		}

		public override bool PreVisit(InsertClause node)
		{
			writer.WriteLine();
			writer.Write("INSERT ");
			this.WriteNode(node.Target);
			if (node.Columns.Count > 0)
			{
				writer.Write(" (");
				// Column names go out as their plain text through WriteList, without brackets.
				this.WriteList(node.Columns);
				writer.Write(")");
			}

			return false;
		}

		/// <summary>
		/// Depth 0 means a top-level query, which is written bare. Trace: the outer SELECT sees 0,
		/// writes nothing and raises depth to 1; a subquery in its WHERE sees 1, writes an opening
		/// parenthesis and raises depth to 2.
		/// </summary>
		public override bool PreVisit(SelectExpression node)
		{
			if (this.selectExpressionDepth > 0)
			{
				writer.Write("(");
			}
			this.selectExpressionDepth++;
			return true;
		}

		public override void Visit(SelectExpression node)
		{
			// Continuing the trace, the subquery drops depth from 2 to 1, which is still above 0,
			// so it closes with a parenthesis and a line break; the outer query drops to 0 and
			// writes nothing. The increments here and in PreVisit must stay paired, or later
			// queries get wrong parentheses.
			this.selectExpressionDepth--;

			if (this.selectExpressionDepth > 0)
			{
				writer.WriteLine(")");
			}
		}

		public override bool PreVisit(SelectClause node)
		{
			writer.WriteLine();
			writer.Write("SELECT ");

			if (node.DistinctType == DistinctType.Distinct)
			{
				writer.Write("DISTINCT ");
			}

			if (node.TopExpression != null)
			{
				writer.Write("TOP ");
				this.WriteNode(node.TopExpression);
				writer.Write(" ");
			}

			// The select list is written here, so returning false keeps the walk from writing it
			// again; FROM, WHERE and later clauses come from sibling nodes.
			this.WriteNodeList(node.Expressions);
			return false;
		}

		public override bool PreVisit(FromClause node)
		{
			writer.WriteLine();
			writer.Write("FROM ");

			this.WriteNodeList(node.Items);
			return false;
		}

		/// <summary>
		/// Only the keyword is written; returning true lets the normal walk write the condition.
		/// </summary>
		public override bool PreVisit(WhereClause node)
		{
			writer.WriteLine();
			writer.Write("WHERE ");
			return true;
		}

		/// <summary>
		/// Writes the left side, the join kind, then the right side, so nested joins chain from
		/// left to right. A join type other than the four listed gets only JOIN. ON is left out
		/// when there is no condition, as a cross join needs.
		/// </summary>
		public override bool PreVisit(FromJoinClause node)
		{
			this.WriteNode(node.Left);

			writer.WriteLine();
			if (node.JoinType == JoinType.LeftOuter)
			{
				writer.Write("LEFT ");
			}
			else if (node.JoinType == JoinType.RightOuter)
			{
				writer.Write("RIGHT ");
			}
			else if (node.JoinType == JoinType.FullOuter)
			{
				writer.Write("FULL ");
			}
			else if (node.JoinType == JoinType.Cross)
			{
				writer.Write("CROSS ");
			}

			writer.Write("JOIN ");
			this.WriteNode(node.Right);

			if (node.Expression != null)
			{
				writer.Write(" ON ");
				this.WriteNode(node.Expression);
			}
			return false;
		}

		public override bool PreVisit(GroupByClause node)
		{
			writer.WriteLine();
			writer.Write("GROUP BY ");
			this.WriteNodeList(node.Expressions);
			return false;
		}

		public override bool PreVisit(HavingClause node)
		{
			writer.WriteLine();
			writer.Write("HAVING ");
			return true;
		}

		public override bool PreVisit(OrderByClause node)
		{
			writer.WriteLine();
			writer.Write("ORDER BY ");
			this.WriteNodeList(node.Items);
			return false;
		}

		/// <summary>
		/// The expression comes first, then its direction; an OrderType of None is written as ASC.
		/// </summary>
		public override bool PreVisit(OrderByClauseItem node)
		{
			this.WriteNode(node.OrderExpression);
			writer.Write(" ");
			writer.Write(GetOrderType(node.OrderType));
			return false;
		}

		public override bool PreVisit(AggregateExpression node)
		{
			writer.Write(this.GetAggregateExpressionKind(node.Kind));
			writer.Write("(");

			// DISTINCT is written inside the parentheses, giving COUNT( DISTINCT x).
			if (node.Distinct)
			{
				writer.Write(" DISTINCT ");
			}

			this.WriteNode(node.Expression);
			writer.Write(")");
			return false;
		}

		/// <summary>
		/// Prefix operators such as NOT or unary minus are written before the operand, giving NOT
		/// x; IS NULL and IS NOT NULL are held back for Visit so they follow the operand.
		/// </summary>
		public override bool PreVisit(UnaryExpression node)
		{
			if (node.Operator != ExpressionOperator.IsNull && node.Operator != ExpressionOperator.IsNotNull)
			{
				writer.Write(GetOperator(node.Operator));
				writer.Write(" ");
			}

			return true;
		}

		public override void Visit(UnaryExpression node)
		{
			// Runs after the operand has been written, giving x IS NULL.
			if (node.Operator == ExpressionOperator.IsNull || node.Operator == ExpressionOperator.IsNotNull)
			{
				writer.Write(" ");
				writer.Write(GetOperator(node.Operator));
			}
		}

		/// <summary>
		/// Every binary expression is wrapped in parentheses, so the tree's grouping holds whatever
		/// SQL operator precedence would do: the tree for a AND (b OR c) prints as (a AND (b OR
		/// c)).
		/// </summary>
		public override bool PreVisit(BinaryExpression node)
		{
			writer.Write("(");
			this.WriteNode(node.FirstOperand);
			writer.Write(" ");
			writer.Write(GetOperator(node.Operator));
			writer.Write(" ");
			this.WriteNode(node.SecondOperand);
			writer.Write(")");
			return false;
		}

		public override bool PreVisit(BetweenExpression node)
		{
			writer.Write("(");
			this.WriteNode(node.Expression);
			if (node.Not)
			{
				writer.Write(" NOT");
			}

			writer.Write(" BETWEEN ");
			this.WriteNode(node.BeginExpression);
			writer.Write(" AND ");
			this.WriteNode(node.EndExpression);
			writer.Write(")");
			return false;
		}

		public override bool PreVisit(LikeExpression node)
		{
			writer.Write("(");
			this.WriteNode(node.Expression);
			if (node.Not)
			{
				writer.Write(" NOT");
			}
			writer.Write(" LIKE ");
			this.WriteNode(node.Pattern);

			if (node.EscapeCharacter != null)
			{
				// The escape character is formatted as given between single quotes.
				writer.Write(" ESCAPE '{0}'", node.EscapeCharacter);
			}
			writer.Write(")");
			return false;
		}

		/// <summary>
		/// The source is written first, then the bracketed name, giving t.[Name].
		/// </summary>
		public override bool PreVisit(PropertyExpression node)
		{
			this.WriteNode(node.Source);
			writer.Write(".[");
			writer.Write(node.Name);
			writer.Write("]");
			return false;
		}

		public override bool PreVisit(AliasedExpression node)
		{
			this.WriteNode(node.Expression);
			if (!string.IsNullOrEmpty(node.Alias))
			{
				writer.Write(" AS [");
				writer.Write(node.Alias);
				writer.Write("]");
			}

			return false;
		}

		public override bool PreVisit(CaseExpression node)
		{
			writer.WriteLine();
			writer.Write("CASE ");
			if (node.InputExpression != null)
			{
				this.WriteNode(node.InputExpression);
			}

			foreach (var item in node.Items)
			{
				writer.Write(" WHEN ");
				this.WriteNode(item.Condition);
				writer.Write(" THEN ");
				this.WriteNode(item.Result);
			}

			if (node.DefaultResult != null)
			{
				writer.Write(" ELSE ");
				this.WriteNode(node.DefaultResult);
			}

			writer.Write(" END");

			return false;
		}

		public override void Visit(VariableExpression node)
		{
			writer.Write(node.Name);
		}

		public override void Visit(ParameterExpression node)
		{
			writer.Write("@");
			writer.Write(node.Name);
		}

		public override bool PreVisit(LiteralExpression node)
		{
			// A null value is written as NULL.
			if (node.Value == null)
			{
				writer.Write("NULL");
			}

			// Strings, chars, Guids and DateTimes are quoted, with an N prefix for Unicode. Only
			// strings double their embedded quotes, so O'Brien becomes 'O''Brien'. Dates and numbers
			// are written the same in every culture, dates in ISO 8601.
			if (node.Value is string || node.Value is char || node.Value is Guid || node.Value is DateTime)
			{
				if (node.IsUnicode)
				{
					writer.Write("N");
				}
				writer.Write("'");

				if (node.Value is string)
				{
					var value = ((string)node.Value).Replace("'", "''");
					writer.Write(value);
				}
				else if (node.Value is DateTime)
				{
					// Milliseconds are always written with three digits.
					writer.Write(((DateTime)node.Value).ToString("yyyy-MM-ddTHH:mm:ss.fff", CultureInfo.InvariantCulture));
				}
				else
				{
					// Guid and char values go out in their default text form between the quotes.
					writer.Write(node.Value);
				}

				writer.Write("'");
			}
			else if (node.Value is bool)
			{
				// Booleans become 1 or 0, as a bit column stores them.
				writer.Write((bool)node.Value ? 1 : 0);
			}
			else
			{
				// Numbers use the invariant culture, so 1.5 is written as 1.5 even where the local
				// decimal separator is a comma.
				writer.Write(Convert.ToString(node.Value, CultureInfo.InvariantCulture));
			}
			return false;
		}

		public override bool PreVisit(ListExpression node)
		{
			writer.Write("(");
			this.WriteNodeList(node.Expressions);
			writer.Write(")");
			return false;
		}

		public override bool PreVisit(CastExpression node)
		{
			writer.Write("CAST(");
			this.WriteNode(node.Expression);
			writer.Write(" AS ");
			this.WriteNode(node.TypeName);
			writer.Write(")");
			return false;
		}

		public override bool PreVisit(ConvertExpression node)
		{
			writer.Write("CONVERT(");
			this.WriteNode(node.TypeName);
			writer.Write(", ");
			this.WriteNode(node.Expression);
			// The style value is written as given, as the third CONVERT argument.
			if (node.Style != null)
			{
				writer.Write(", ");
				writer.Write(node.Style);
			}
			writer.Write(")");
			return false;
		}

		public override bool PreVisit(TypeName node)
		{
			// The SQL type text comes from MsSqlTypeName, built from the node's data type,
			// precision, scale and size together with this generator's options; precision and
			// scale are cast to int first.
			var typeName = MsSqlTypeName.Create(node.DataType, (int)node.Precision, (int)node.Scale, node.Size, this.options);
			writer.Write(typeName.ToString());
			return false;
		}

		public override bool PreVisit(BuiltInExpression node)
		{
			writer.Write(GetBuiltInExpressionKind(node.Kind));
			writer.Write("(");
			this.WriteNodeList(node.Arguments);
			writer.Write(")");
			return false;
		}

		public override bool PreVisit(DateAddExpression node)
		{
			writer.Write("DATEADD(");
			writer.Write(GetDatepart(node.Datepart));
			writer.Write(", ");
			this.WriteNode(node.Number);
			writer.Write(", ");
			this.WriteNode(node.Date);
			writer.Write(")");
			return false;
		}

		public override bool PreVisit(DateDiffExpression node)
		{
			writer.Write("DATEDIFF(");
			writer.Write(GetDatepart(node.Datepart));
			writer.Write(", ");
			this.WriteNode(node.StartDate);
			writer.Write(", ");
			this.WriteNode(node.EndDate);
			writer.Write(")");
			return false;
		}

		public override bool PreVisit(DatePartExpression node)
		{
			writer.Write("DATEPART(");
			writer.Write(GetDatepart(node.Datepart));
			writer.Write(", ");
			this.WriteNode(node.Date);
			writer.Write(")");
			return false;
		}

		public override bool PreVisit(InvocationExpression node)
		{
			writer.Write(node.Function);
			writer.Write("(");
			this.WriteNodeList(node.Arguments);
			writer.Write(")");
			return false;
		}

		/// <summary>
		/// Each side is wrapped in parentheses with the keyword between them and a line break after
		/// the keyword; INTERSECT and EXCEPT below follow the same shape.
		/// </summary>
		public override bool PreVisit(UnionExpression node)
		{
			writer.Write("(");
			this.WriteNode(node.Left);
			writer.Write(")");

			writer.Write("UNION");
			if (node.All)
			{
				writer.Write(" ALL");
			}
			writer.WriteLine();

			writer.Write("(");
			this.WriteNode(node.Right);
			writer.Write(")");

			return false;
		}

		public override bool PreVisit(IntersectExpression node)
		{
			writer.Write("(");
			this.WriteNode(node.Left);
			writer.Write(")");

			writer.WriteLine("INTERSECT");

			writer.Write("(");
			this.WriteNode(node.Right);
			writer.Write(")");
			return false;
		}

		public override bool PreVisit(ExceptExpression node)
		{
			writer.Write("(");
			this.WriteNode(node.Left);
			writer.Write(")");

			writer.WriteLine("EXCEPT");

			writer.Write("(");
			this.WriteNode(node.Right);
			writer.Write(")");
			return false;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Maps each listed data type to its MS SQL base type name, and throws for any other type.
		/// </summary>
		private static string GetBaseType(TypeName node)
		{
			switch (node.DataType)
			{
				case Metadata.DatabaseModel.DbDataType.Bit:
					return "bit";
				case Metadata.DatabaseModel.DbDataType.Byte:
					return "tinyint";
				case Metadata.DatabaseModel.DbDataType.Short:
					return "smallint";
				case Metadata.DatabaseModel.DbDataType.Int:
					return "int";
				case Metadata.DatabaseModel.DbDataType.Long:
					return "bigint";
				case Metadata.DatabaseModel.DbDataType.Single:
					return "real";
				case Metadata.DatabaseModel.DbDataType.Double:
					return "float";
				case Metadata.DatabaseModel.DbDataType.Decimal:
					return "decimal";
				case Metadata.DatabaseModel.DbDataType.DateTime:
					return "datetime";
				case Metadata.DatabaseModel.DbDataType.Date:
					return "date";
				case Metadata.DatabaseModel.DbDataType.Timestamp:
					return "timestamp";
				case Metadata.DatabaseModel.DbDataType.String:
					return "nvarchar";
				case Metadata.DatabaseModel.DbDataType.FixedString:
					return "nchar";
				case Metadata.DatabaseModel.DbDataType.AnsiString:
					return "varchar";
				case Metadata.DatabaseModel.DbDataType.FixedAnsiString:
					return "char";
				case Metadata.DatabaseModel.DbDataType.Text:
					return "ntext";
				case Metadata.DatabaseModel.DbDataType.AnsiText:
					return "text";
				case Metadata.DatabaseModel.DbDataType.Binary:
					return "binary";
				case Metadata.DatabaseModel.DbDataType.Guid:
					return "uniqueidentifier";
				case Metadata.DatabaseModel.DbDataType.Time:
					return "time";

				case Metadata.DatabaseModel.DbDataType.SysName:
					return "sysname";
				case Metadata.DatabaseModel.DbDataType.Variant:
					return "sql_variant";

				default:
					throw Error.ArgumentOutOfRange("node.DataType", node.DataType);
			}
		}

		/// <summary>
		/// A null child writes nothing, so callers can pass optional parts without checking them;
		/// otherwise the child's Accept dispatches back into this visitor.
		/// </summary>
		private void WriteNode(QueryObject node)
		{
			if (node != null)
			{
				node.Accept(this);
			}
		}

		/// <summary>
		/// Writes the nodes separated by a comma and a space, so three columns give a, b, c; a null
		/// sequence writes nothing.
		/// </summary>
		private void WriteNodeList<T>(IEnumerable<T> nodes) where T : QueryObject
		{
			if (nodes != null)
			{
				var first = true;
				foreach (var node in nodes)
				{
					if (!first)
					{
						writer.Write(", ");
					}
					this.WriteNode(node);
					first = false;
				}
			}
		}

		/// <summary>
		/// Works like WriteNodeList but writes each item's text directly instead of visiting it.
		/// </summary>
		private void WriteList<T>(IEnumerable<T> items)
		{
			if (items != null)
			{
				var first = true;
				foreach (var item in items)
				{
					if (!first)
					{
						writer.Write(", ");
					}
					writer.Write(item);
					first = false;
				}
			}
		}

		private static string GetOrderType(OrderType orderType)
		{
			switch (orderType)
			{
				case OrderType.None:
				case OrderType.Ascending:
					return "ASC";

				case OrderType.Descending:
					return "DESC";

				default:
					throw Error.ArgumentOutOfRange("orderType", orderType);
			}
		}

		/// <summary>
		/// Returns the MS SQL datepart abbreviations used by DATEADD, DATEDIFF and DATEPART; any
		/// other value throws.
		/// </summary>
		private static string GetDatepart(DatePart datepart)
		{
			switch (datepart)
			{
				case DatePart.Year:
					return "yy";

				case DatePart.Quarter:
					return "qq";

				case DatePart.Month:
					return "mm";

				case DatePart.DayOfYear:
					return "dy";

				case DatePart.Day:
					return "dd";

				case DatePart.Week:
					return "ww";

				case DatePart.WeekDay:
					return "dw";

				case DatePart.Hour:
					return "hh";

				case DatePart.Minute:
					return "mi";

				case DatePart.Second:
					return "ss";

				case DatePart.Millisecond:
					return "ms";

				default:
					throw Error.ArgumentOutOfRange("datepart", datepart);
			}
		}

		/// <summary>
		/// Positive and Add both map to +, and Negative and Subtract both map to -, so the node
		/// type alone decides whether the sign is written as a prefix or between two operands.
		/// </summary>
		private static string GetOperator(ExpressionOperator op)
		{
			switch (op)
			{
				case ExpressionOperator.IsNull:
					return "IS NULL";
				case ExpressionOperator.IsNotNull:
					return "IS NOT NULL";
				case ExpressionOperator.Equality:
					return "=";
				case ExpressionOperator.Inequality:
					return "<>";
				case ExpressionOperator.LessThan:
					return "<";
				case ExpressionOperator.LessThanOrEqual:
					return "<=";
				case ExpressionOperator.GreaterThan:
					return ">";
				case ExpressionOperator.GreaterThanOrEqual:
					return ">=";

				case ExpressionOperator.Not:
					return "NOT";
				case ExpressionOperator.And:
					return "AND";
				case ExpressionOperator.Or:
					return "OR";
				case ExpressionOperator.Xor:
					return "XOR";

				case ExpressionOperator.BitwiseNot:
					return "~";
				case ExpressionOperator.BitwiseAnd:
					return "&";
				case ExpressionOperator.BitwiseOr:
					return "|";
				case ExpressionOperator.BitwiseXor:
					return "^";

				case ExpressionOperator.Positive:
					return "+";
				case ExpressionOperator.Negative:
					return "-";
				case ExpressionOperator.Multiply:
					return "*";
				case ExpressionOperator.Divide:
					return "/";
				case ExpressionOperator.Modulus:
					return "%";
				case ExpressionOperator.Add:
					return "+";
				case ExpressionOperator.Subtract:
					return "-";

				case ExpressionOperator.Exists:
					return "EXISTS";
				case ExpressionOperator.In:
					return "IN";
				case ExpressionOperator.NotIn:
					return "NOT IN";

				default:
					throw Error.ArgumentOutOfRange("op", op);
			}
		}

		/// <summary>
		/// Returns only the function name; BuiltInExpression's visit writes the parentheses and the
		/// arguments.
		/// </summary>
		private static string GetBuiltInExpressionKind(BuiltInExpressionKind kind)
		{
			switch (kind)
			{
				case BuiltInExpressionKind.Contains:
					return "CONTAINS";
				case BuiltInExpressionKind.IsNull:
					return "ISNULL";
				case BuiltInExpressionKind.DataLength:
					return "DATALENGTH";
				case BuiltInExpressionKind.Upper:
					return "UPPER";
				case BuiltInExpressionKind.Left:
					return "LEFT";
				case BuiltInExpressionKind.Right:
					return "RIGHT";
				case BuiltInExpressionKind.Substring:
					return "SUBSTRING";
				case BuiltInExpressionKind.Replace:
					return "REPLACE";
				case BuiltInExpressionKind.GetDate:
					return "GETDATE";
					
				default: 
					throw Error.ArgumentOutOfRange("kind", kind);
			}
		}

		/// <summary>
		/// Maps aggregate kinds to SQL function names, such as Average to AVG; any other kind
		/// throws.
		/// </summary>
		private string GetAggregateExpressionKind(AggregateExpressionKind kind)
		{
			switch (kind)
			{
				case AggregateExpressionKind.Count:
					return "COUNT";
				case AggregateExpressionKind.Min:
					return "MIN";
				case AggregateExpressionKind.Max:
					return "MAX";
				case AggregateExpressionKind.Sum:
					return "SUM";
				case AggregateExpressionKind.Average:
					return "AVG";
				case AggregateExpressionKind.StdDev:
					return "STDEV";
				case AggregateExpressionKind.StdDevP:
					return "STDEVP";
				case AggregateExpressionKind.Var:
					return "VAR";
				case AggregateExpressionKind.VarP:
					return "VARP";

				default:
					throw Error.ArgumentOutOfRange("kind", kind);
			}
		}

		#endregion
	}
}
