/*
 * Builds SQL query trees and names database objects for SQL Server. SelectExpressionBuilder keeps
 * a stack of contexts, one per select being built: BeginSelectExpression pushes,
 * EndSelectExpression pops and returns the result, and every Add method and property works on the
 * top context, so a subquery can be built between a parent's begin and end. MsSqlNamingRules turns
 * schema, table, routine, view and parameter names into prefixed identifiers, lowercasing most
 * parts and passing them through a length limit that ends an overlong name with a hash.
 */
namespace CalleFen.Platform.Data.Scripting {
	using System;
	using System.Collections.Generic;
	using System.Text;
	using CalleFen.Platform.Data.Metadata.CardModel;
	using CalleFen.Platform.Data.Scripting.SqlQuery;

	internal sealed class SelectExpressionBuilder {
		/// <summary>
		/// The top of the stack is the select under construction; Peek and Pop on an empty stack
		/// throw InvalidOperationException, so a Begin call must come before any Add call or
		/// property read.
		/// </summary>
		private readonly Stack<SelectContext> context;

		public SelectExpressionBuilder() {
			this.context = new Stack<SelectContext>();
		}

		public SelectExpression SelectExpression => this.context.Peek().SelectExpression;

		public HashSet<string> JoinAliases => this.context.Peek().JoinAliases;

		public string FromAlias {
			get { return this.context.Peek().FromAlias; }
			private set { this.context.Peek().FromAlias = value; }
		}


		public void AddCondition(Expression expression) {
			var select = this.context.Peek().SelectExpression;

			// The first condition becomes the WHERE expression; each later one is ANDed onto the
			// existing tree, so conditions a, b, c give And(And(a, b), c).
			if (select.WhereClause == null) {
				select.WhereClause = new WhereClause();
				select.WhereClause.Expression = expression;
			} else {
				select.WhereClause.Expression = new BinaryExpression(ExpressionOperator.And, select.WhereClause.Expression, expression);
			}
		}

		public void AddTableJoin(string tableName, string tableAlias, Expression joinCondition) {
			AddTableJoin(JoinType.Inner, new VariableExpression(tableName), tableAlias, joinCondition);
		}

		public void AddTableJoin(JoinType joinType, Expression table, string tableAlias, Expression joinCondition) {
			var joinAliases = this.JoinAliases;

			// Needs AddTable to have run first, since it reads FromClause.Items[0]. That item is
			// replaced by a join of itself with the new table, so joins nest to the left: t0, then
			// (t0 join t1), then ((t0 join t1) join t2). An alias that is already joined is
			// skipped, and the join type and condition passed with it are ignored.
			if (!joinAliases.Contains(tableAlias)) {
				var selectClause = this.SelectExpression;
				var fromClause = selectClause.FromClause;
				var fromClauseItem = fromClause.Items[0];

				var joinClauseItem = new FromExpressionClause(ExpressionBuilder.Alias(table, tableAlias));
				var fromJoinClause = new FromJoinClause(joinType, fromClauseItem, joinClauseItem, joinCondition);

				fromClause.Items[0] = fromJoinClause;
				joinAliases.Add(tableAlias);
			}
		}

		public void AddSelectField(Expression expression, string alias) {
			var select = this.SelectExpression;
			// The clause is created on first use; fields are appended in call order.
			if (select.SelectClause == null) {
				select.SelectClause = new SelectClause();
			}

			select.SelectClause.Expressions.Add(ExpressionBuilder.Alias(expression, alias));
		}

		public void AddGroupByField(Expression expression, string alias) {
			var select = this.SelectExpression;
			if (select.GroupByClause == null) {
				select.GroupByClause = new GroupByClause();
			}

			select.GroupByClause.Expressions.Add(ExpressionBuilder.Alias(expression, alias));
		}

		public void AddOrderByField(Expression expression, OrderType orderType) {
			var select = this.SelectExpression;
			if (select.OrderByClause == null) {
				select.OrderByClause = new OrderByClause();
			}

			select.OrderByClause.Items.Add(new OrderByClauseItem(expression, orderType));
		}

		public void AddTable(string tableName, string tableAlias) {
			AddTable(new VariableExpression(tableName), tableAlias);
		}

		public void AddTable(Expression tableExpr, string tableAlias) {
			var select = this.SelectExpression;
			// Replaces any existing FROM clause with one aliased table and records its alias as
			// FromAlias; joins added later wrap this item. This alias is not added to JoinAliases.
			select.FromClause = new FromClause();
			select.FromClause.Items.Add(new FromExpressionClause(ExpressionBuilder.Alias(tableExpr, tableAlias)));
			this.FromAlias = tableAlias;
		}

		public void BeginSelectExpression(SelectExpression selectExpr) {
			if (selectExpr == null) {
				throw Error.ArgumentNull("selectExpr");
			}

			this.context.Push(new SelectContext(selectExpr));
		}

		/// <summary>
		/// Starts from an empty SelectExpression; the overload above keeps building onto one the
		/// caller already has.
		/// </summary>
		public void BeginSelectExpression() {
			this.context.Push(new SelectContext());
		}

		public SelectExpression EndSelectExpression() {
			var queryContext = this.context.Pop();
			return queryContext.SelectExpression;
		}

		/// <summary>
		/// Per-select state: the expression, its base table alias and the join aliases used to skip
		/// duplicate joins.
		/// </summary>
		private sealed class SelectContext {
			private readonly HashSet<string> joinAliases;

			public SelectContext()
				: this(new SelectExpression()) {
			}

			public SelectContext(SelectExpression selectExpression) {
				this.joinAliases = new HashSet<string>();
				this.SelectExpression = selectExpression;
			}

			public SelectExpression SelectExpression { get; set; }

			public string FromAlias { get; set; }

			public HashSet<string> JoinAliases => this.joinAliases;
		}
	}

	internal sealed class MsSqlNamingRules : INamingRules {
		private const int MaxTableNameLength = 116;

		public MsSqlNamingRules() {
		}

		/// <summary>
		/// Ignores its argument and returns [dbo] in every case.
		/// </summary>
		public string GetSchemaName(string schemaName) {
			return "[dbo]";
		}

		/// <summary>
		/// Example: schema "Reports" and table "Cards" give [dvrep_cards]; an unrecognized schema
		/// falls back to the dvsys prefix.
		/// </summary>
		public string GetTableName(string schemaName, string tableName) {
			string schemaPrefix = GetSchemaPrefix(schemaName);

			return GetQuotedName(schemaPrefix, tableName.ToLowerInvariant());
		}

		/// <summary>
		/// The id is written in braces format and schemaName is not used. With both flags set the
		/// suffixes keep a fixed order, giving [dvtable_{id}_userdependent_archive].
		/// </summary>
		public string GetSectionTableName(string schemaName, Guid sectionId, SectionTableType tableType) {
			var tableName = new StringBuilder(sectionId.ToString("B"));
			if ((tableType & SectionTableType.UserDependent) != 0) {
				tableName.Append("_userdependent");
			}

			if ((tableType & SectionTableType.Archive) != 0) {
				tableName.Append("_archive");
			}

			return GetQuotedName("dvtable", tableName.ToString());
		}

		public string GetDatabaseObjectFullName(string schemaName, string dbName) {
			return GetQualifiedName("[dbo]", dbName);
		}

		/// <summary>
		/// Only the column part is bracketed; dbTableName is inserted as given, giving
		/// [dbo].&lt;dbTableName&gt;.[column].
		/// </summary>
		public string GetColumnFullName(string dbTableName, string columnName) {
			return GetQualifiedName("[dbo]", dbTableName, this.GetColumnName(columnName));
		}

		public string GetColumnName(string columnName) {
			return GetQuotedName(columnName);
		}

		public string GetConstraintName(string schemaName, string tableName, string constraintName) {
			string schemaPrefix = GetSchemaPrefix(schemaName);

			return GetQuotedName(schemaPrefix, tableName.ToLowerInvariant(), constraintName.ToLowerInvariant());
		}

		public string GetIndexName(string schemaName, string tableName, string indexName) {
			string schemaPrefix = GetSchemaPrefix(schemaName);

			return GetQuotedName(schemaPrefix, tableName.ToLowerInvariant(), indexName.ToLowerInvariant());
		}

		/// <summary>
		/// Uses the fixed dvfn prefix whatever the schema; isArchive appends _archive, so "Calc"
		/// gives [dvfn_calc_archive].
		/// </summary>
		public string GetFuncName(string schemaName, string functionName, bool isArchive) {
			return GetQuotedName("dvfn", functionName.ToLowerInvariant() + (isArchive ? "_archive" : string.Empty));
		}

		public string GetProcName(string schemaName, string procName, bool isArchive) {
			string prefix = GetProcedurePrefix(schemaName);

			return GetQuotedName(prefix, procName.ToLowerInvariant() + (isArchive ? "_archive" : string.Empty));
		}

		public string GetCardProcName(string schemaName, string procName, bool isArchive) {
			return GetQuotedName("dvsp", procName.ToLowerInvariant() + (isArchive ? "_archive" : string.Empty));
		}

		/// <summary>
		/// The overloads that take an id append it in braces format after the lowercased name, with
		/// _archive after the id: [dvsp_name_{id}_archive].
		/// </summary>
		public string GetProcName(string schemaName, string procName, Guid id, bool isArchive) {
			return GetQuotedName("dvsp", procName.ToLowerInvariant(), id.ToString("B") + (isArchive ? "_archive" : string.Empty));
		}

		public string GetFuncName(string schemaName, string funcName, Guid id, bool isArchive) {
			return GetQuotedName("dvfn", funcName.ToLowerInvariant(), id.ToString("B") + (isArchive ? "_archive" : string.Empty));
		}

		public string GetReportProcName(string schemaName, string procName) {
			return GetQuotedName(procName.ToLowerInvariant());
		}

		public string GetViewName(string schemaName, string viewName) {
			string normalName = viewName.ToLowerInvariant();

			// The prefix test uses the lowercased name, but the prefix is removed from the
			// original string, so the rest keeps its casing: "View_Main" gives [dvview_Main].
			if (normalName.StartsWith("view_")) {
				normalName = viewName.Remove(0, 5);
			}

			return GetQuotedName("dvview", normalName);
		}

		/// <summary>
		/// Parameter, temp table and table variable names get no brackets, and only parameter names
		/// go through the length limit.
		/// </summary>
		public string GetParameterName(string paramName) {
			return "@" + GetValidName(paramName);
		}

		public string GetTempTableName(string tableName) {
			return "#" + tableName;
		}

		public string GetVarTableName(string tableName) {
			return "@" + tableName;
		}

		public string GetSectionViewName(string schemaName, Guid sectionId) {
			return GetQuotedName("dvview", sectionId.ToString("B").ToUpper());
		}

		public string GetPartitionSchemeName(string name) {
			return "dvscheme_" + name;
		}

		public string GetPartitionFunctionName(string name) {
			return "dvpfn_" + name;
		}

		private static string GetSchemaPrefix(string schemaName) {
			// Only "system" and "reports" are recognized, in any casing; every other schema maps
			// to dvsys.
			switch (schemaName.ToLowerInvariant()) {
				case "system":
					return "dvsys";

				case "reports":
					return "dvrep";
			}

			return "dvsys";
		}

		private static string GetProcedurePrefix(string schemaName) {
			switch (schemaName.ToLowerInvariant()) {
				case "system":
					return "dvsys";

				case "reports":
					return "dvrep";
			}

			return "dvsys";
		}

		private static string GetQualifiedName(params string[] nameParts) {
			return string.Join(".", nameParts);
		}

		private static string GetQuotedName(string name) {
			return "[" + GetValidName(name) + "]";
		}

		/// <summary>
		/// The parts are joined with underscores before the limit is applied, so truncation can cut
		/// into any part; the brackets are added outside the limit.
		/// </summary>
		private static string GetQuotedName(params string[] nameParts) {
			return "[" + GetValidName(string.Join("_", nameParts)) + "]";
		}

		private static string GetValidName(string name) {
			// An overlong name keeps its leading characters and ends with an underscore and its
			// string hash in hex. For example, a 200-character name with an 8-digit hash keeps its
			// first 108 characters, then "_" and the 8 digits. Names within the limit pass through
			// unchanged.
			if (name.Length > MaxTableNameLength) {
				string pathHash = name.GetHashCode().ToString("X");
				name = name.Substring(0, MaxTableNameLength - pathHash.Length) + "_" + pathHash;
			}

			return name;
		}
	}
}
