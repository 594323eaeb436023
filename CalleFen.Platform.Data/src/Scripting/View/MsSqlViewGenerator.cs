/*
 * Generates T-SQL for a view definition: for each view element a ViewElementTranslator builds a
 * SelectExpression, and the results are joined with UNION ALL and ordered by the view's sortings.
 * With ViewGenerationOptions.None it writes two stored procedures, the hierarchy variant first and
 * then the simple variant; with any other option it writes one hierarchy-variant body with no
 * CREATE PROCEDURE wrapper. Each pass clears and refills the shared collections
 * (scriptGenerationInfo, selectExprs, shortcutFields, viewParameters) and translates every element
 * before any output is written. Concatenation functions, tree-expansion helper tables and
 * aggregate tables are emitted ahead of the main SELECT, because the SELECT refers to them.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Linq;

using CalleFen.Platform.Data.Scripting.SqlQuery;
using CalleFen.Platform.Data.Metadata.ViewModel;
using CalleFen.Platform.Data.Metadata;
using CalleFen.Platform.Data.Metadata.CardModel;
using DbDataType = CalleFen.Platform.Data.Metadata.DatabaseModel.DbDataType;

namespace CalleFen.Platform.Data.Scripting.View
{
	using View = CalleFen.Platform.Data.Metadata.ViewModel.View;

	/// <summary>
	/// Instances keep the state of the current generation in mutable fields, so one instance must
	/// not serve two GenerateScript calls at the same time.
	/// </summary>
	internal sealed class MsSqlViewGenerator : IViewGenerator
	{
		/// <summary>
		/// Fully qualified table name that the simple-variant card collection SQL uses directly; it
		/// does not go through the naming rules.
		/// </summary>
		private const string ShortcutsTableName = "[dbo].[dvtable_{eb1d77dd-45bd-4a5e-82a7-a0e3b1eb1d74}]";

		/// <summary>
		/// The fields from keyField through functionName describe only the item being written now.
		/// GenerateExpanderScript and GenerateConcatenationScript overwrite them for each item just
		/// before BuildTreeJoin or BuildConcatenation2000 reads them.
		/// </summary>
		private string keyField;
		private string parentKeyField;
		private bool expandParent;
		private string tableName;
		private string elemLevel;
		private string primaryKeyType;
		private string destFieldType;
		private string treeFieldType;
		private JoinDef joinDef;
		/// <summary>
		/// An empty string means the current expander has no condition group, so neither a WHERE
		/// clause nor a DELETE filter is written.
		/// </summary>
		private string conditionGroupScript;
		private string fromClauseScript;
		private string concatenationSelectScript;
		private string delimiter;
		private string functionName;
		private KeyValuePair<string, string> cardsColumn;
		private readonly IMetadataProvider metadataProvider;
		private readonly MsSqlOptions options;
		private readonly MsSqlQueryScriptGenerator exprGenerator;
		private readonly ViewValidator viewValidator;

		private View view;
		private TextWriter writer;
		private Guid viewId;
		/// <summary>
		/// Set only after the translation loop of a pass. GetProcName and GenerateInitCardsScript
		/// read it during output; the translators get the flag as a constructor argument instead.
		/// </summary>
		private bool isSimpleView;
		private ScriptGenerationInfo scriptGenerationInfo;
		private List<SelectExpression> selectExprs;
		private HashSet<string> shortcutFields;
		/// <summary>
		/// Holds the two fixed level parameters followed by the view's own parameters. It is
		/// rebuilt at the start of every pass.
		/// </summary>
		private ViewParameters viewParameters;

		public MsSqlViewGenerator(IMetadataProvider metadataProvider, MsSqlOptions options)
		{
			if (metadataProvider == null)
				Error.ArgumentNull("metadataProvider");
			if (options == null)
				Error.ArgumentNull("options");

			this.metadataProvider = metadataProvider;
			this.options = options;
			this.exprGenerator = new MsSqlQueryScriptGenerator(options);
			this.viewValidator = new ViewValidator();

			// These collections are created once and cleared at the start of each GenerateViewProc
			// pass, so one instance can generate both procedure variants in a row.
			this.scriptGenerationInfo = new ScriptGenerationInfo();
			this.selectExprs = new List<SelectExpression>();
			this.shortcutFields = new HashSet<string>();
			this.viewParameters = new ViewParameters();
		}

		public void GenerateScript(TextWriter writer, View view, Guid viewId)
		{
			// Defaults to ViewGenerationOptions.None, which produces both procedures.
			this.GenerateScript(writer, view, viewId, ViewGenerationOptions.None);
		}

		/// <summary>
		/// Stores writer, view and viewId in fields for the private helpers. viewId ends up in the
		/// procedure name and is passed to every element translator.
		/// </summary>
		public void GenerateScript(TextWriter writer, View view, Guid viewId, ViewGenerationOptions generationOptions)
		{
			if (writer == null)
				throw Error.ArgumentNull("writer");
			if (view == null)
				throw Error.ArgumentNull("view");

			this.writer = writer;
			this.view = view;
			this.viewId = viewId;

			// The same view is translated twice here, once per variant, because the translators
			// build different selects for the simple and the hierarchy variant.
			if (generationOptions == ViewGenerationOptions.None)
			{
				this.GenerateViewProc(writer, false, generationOptions);
				this.GenerateViewProc(writer, true, generationOptions);
			}
			else
			{
				this.GenerateViewProc(writer, false, generationOptions);
			}
		}

		/// <summary>
		/// Runs one complete pass: it resets the state, translates all elements into selectExprs,
		/// writes the concatenation functions, and then writes either a procedure or a bare script.
		/// </summary>
		private void GenerateViewProc(TextWriter writer, bool isSimpleView, ViewGenerationOptions generationOptions)
		{
			// Without these clears, the second pass would also emit the first pass's aggregate
			// tables, expanders and shortcut fields.
			this.scriptGenerationInfo.Clear();
			this.selectExprs.Clear();
			this.shortcutFields.Clear();

			// обработка параметров
			this.CollectViewProcParameters();

			ViewElementTranslator viewElementTranslator;
			SelectExpression selExpr;
			for (int i = 0; i < view.Elements.Count; i++)
			{
				viewElementTranslator =
					new ViewElementTranslator(
						metadataProvider, options, view, i, viewId, isSimpleView, viewParameters);

				// Columns and their SQL types are registered before TranslateViewElement so that
				// the translator can type the select list. The column types are recomputed for
				// every element.
				AddColumns(viewElementTranslator);
				selExpr = viewElementTranslator.TranslateViewElement(this.scriptGenerationInfo);

				this.selectExprs.Add(selExpr);

				// The translator may report shortcut fields through scriptGenerationInfo; they are
				// merged here element by element so that @Cards can later declare all of them.
				foreach (string shortcutField in this.scriptGenerationInfo.ShortcutFields)
					this.shortcutFields.Add(shortcutField);
			}

			// Every concatenation function is a separate CREATE FUNCTION batch. It is written
			// before the procedure that uses it.
			GenerateConcatenationScript(writer);

			// Assigned only now, after translation, because the name and body generation below
			// read this field.
			this.isSimpleView = isSimpleView;

			if (generationOptions == ViewGenerationOptions.None)
				GenerateViewProc(writer);
			else
				GenerateViewScript(writer);
		}

		/// <summary>
		/// FolderLevel and LinkLevel always come first, both int with value 1; the view's own
		/// parameters follow in their declared order. Both level parameters are later passed to the
		/// view_get_cards call.
		/// </summary>
		private void CollectViewProcParameters()
		{
			viewParameters.Clear();

			viewParameters.Add(new ViewParameter()
			{ Name = "FolderLevel", Type = DataType.Int, Value = "1" });

			viewParameters.Add(new ViewParameter()
			{ Name = "LinkLevel", Type = DataType.Int, Value = "1" });

			foreach (ViewParameter parameter in view.Parameters)
				viewParameters.Add(parameter);
		}

		private string GetParametersHeaderScript()
		{
			var script = new StringBuilder();
			foreach (var param in viewParameters.Parameters)
			{
				script.Append(",");
				script.AppendLine(param.GetHeaderScript());
			}
			return script.ToString();
		}

		/// <summary>
		/// Each parameter's init script is preceded by a blank line. The result is written right
		/// after the session lookup in the body.
		/// </summary>
		private string GetParametersInitScript()
		{
			var script = new StringBuilder();
			foreach (var param in viewParameters.Parameters)
			{
				script.AppendLine();
				script.AppendLine(param.GetInitScript());
			}
			return script.ToString();
		}

		private void GenerateConcatenationScript(TextWriter writer)
		{
			foreach (ConcatenationInfo concatInfo in scriptGenerationInfo.ConcatenationFunctionInfo)
			{
				StringBuilder sb = new StringBuilder();
				using (StringWriter stringWriter = new StringWriter(sb))
				{
					exprGenerator.GenerateScript(stringWriter, concatInfo.SelectExpresssion);
				}
				concatenationSelectScript = sb.ToString();
				delimiter = concatInfo.Delimiter;
				functionName = concatInfo.FunctionName;
				int start = concatenationSelectScript.IndexOf("SELECT ") + "SELECT ".Length;
				concatenationSelectScript = concatenationSelectScript.Substring(start);

				BuildConcatenation2000(writer);
			}
		}

		/// <summary>
		/// Formats the view id in braced form. For example, the hierarchy pass gives
		/// "[dvsp_view_{…}_standart_hierarchy]" and the simple pass ends in "_simple]".
		/// </summary>
		private string GetProcName()
		{
			return string.Format("[dvsp_view_{0}_standart_{1}]", viewId.ToString("B"),
				isSimpleView ? "simple" : "hierarchy");
		}

		private string GetTableName(string tableName)
		{
			return FullName("System", options.NamingRules.GetTableName("System", tableName));
		}

		private string GetFuncName(string funcName)
		{
			return FullName("System", options.NamingRules.GetFuncName("System", funcName, false));
		}

		/// <summary>
		/// Resolves the main table of a section into its full name under the "Platform" schema.
		/// </summary>
		private string GetSectionTableName(Guid shortcuts)
		{
			return FullName("Platform", options.NamingRules.GetSectionTableName("Platform", shortcuts, SectionTableType.Main));
		}

		private string FullName(string schemaName, string name)
		{
			return options.NamingRules.GetDatabaseObjectFullName(schemaName, name);
		}

		/// <summary>
		/// Columns that are null are skipped. Types are looked up by name, so columns that share a
		/// name get the type that GetTargetSqlTypes computed for the first of them.
		/// </summary>
		private void AddColumns(ViewElementTranslator viewElementTranslator)
		{
			if (view.Columns != null)
			{
                var sqlTypes = GetTargetSqlTypes(view.Columns, view.Sortings);

				foreach (ViewColumn column in view.Columns)
				{
					if (column != null)
					{
						viewElementTranslator.AddColumn(column.Name, sqlTypes[column.Name]);
					}
				}
			}
		}

		/// <summary>
		/// Each shortcut field takes its SQL type from the shortcuts section metadata. If the
		/// section has no such field, the five listed id columns fall back to uniqueidentifier and
		/// any other name throws InvalidFieldName. A section field always wins, even if it carries
		/// one of those five names.
		/// </summary>
		private Dictionary<string, string> GetCardsColumns()
		{
			var result = new Dictionary<string, string>();

			var section = metadataProvider.GetSection(WellKnownSections.FolderCard_Shortcuts);
			foreach (var fieldName in this.shortcutFields)
			{
				string fieldSqlType;
				var sectionField = section.FindField(fieldName);
				if (sectionField != null)
				{
					fieldSqlType = GetSqlType(sectionField);
				}
				else if (fieldName == "RowID" || fieldName == "InstanceID" || fieldName == "ParentRowID"
					|| fieldName == "ParentTreeRowID" || fieldName == "SDID")
				{
					fieldSqlType = "uniqueidentifier";
				}
				else
				{
					throw ScriptingError.InvalidFieldName(fieldName);
				}

				result.Add(fieldName, fieldSqlType);
			}
			return result;
		}

		/// <summary>
		/// The order of the output matters: expander helper tables and aggregate tables come first
		/// because the selects read from them. The element selects follow, joined by UNION ALL, and
		/// the ORDER BY after the last select sorts the combined result.
		/// </summary>
		private string GenerateViewScript()
		{
			StringBuilder script = new StringBuilder();
			using (StringWriter stringWriter = new StringWriter(script))
			{
				GenerateExpanderScript(stringWriter, scriptGenerationInfo.ExpanderInfos);
				GenerateAggregateScript(stringWriter, scriptGenerationInfo.AggregateTables);

				for (int i = 0; i < selectExprs.Count; i++)
				{
					if (i > 0)
					{
						stringWriter.WriteLine();
						stringWriter.WriteLine("UNION ALL");
						stringWriter.WriteLine();
					}

					// Adds the aggregate joins to the FROM clause before the select is rendered;
					// without this step the aggregate columns would have no source table.
					ProcessExpression(selectExprs[i], i);
					exprGenerator.GenerateScript(stringWriter, selectExprs[i]);
				}

				string sortCols = GetSortColumns();

				if (sortCols.Length > 0)
				{
					stringWriter.Write("ORDER BY ");
					stringWriter.WriteLine(sortCols);
				}
			}

			return script.ToString();
		}

		/// <summary>
		/// Only aggregate tables that the translator tagged with this element's index are joined
		/// into this element's FROM clause.
		/// </summary>
		private void ProcessExpression(SelectExpression selExpr, int viewElemIndex)
		{
			IEnumerable<AggregateTable> tables = scriptGenerationInfo.AggregateTables.Where((table) =>
			{
				return (table.Info.ViewElementIndex == viewElemIndex);
			});

			foreach (var item in tables)
			{
				item.AppendSourceTableJoin(selExpr.FromClause);
			}
		}

		/// <summary>
		/// For each expander, the join and tree metadata is copied into the shared fields. The
		/// level variable gets the "@" prefix, the FROM clause and condition group are rendered to
		/// text, and BuildTreeJoin then writes the helper table.
		/// </summary>
		private void GenerateExpanderScript(StringWriter stringWriter, List<ExpanderInfo> expanderInfos)
		{
			foreach (var item in expanderInfos)
			{
				this.joinDef = item.JoinDef;
				this.keyField = joinDef.TreeInfo.KeyField;
				this.parentKeyField = joinDef.TreeInfo.ParentKeyField;
				this.expandParent = joinDef.TreeInfo.IsParentExpansion;
				this.tableName = item.TableName;
				this.elemLevel = "@" + item.LevelVariable;
				this.primaryKeyType = GetTargetSqlType(joinDef.PrimaryKeyFieldType);
				this.destFieldType = GetTargetSqlType(joinDef.DestFieldType);
				this.treeFieldType = GetTargetSqlType(joinDef.TreeInfo.KeyFieldType);

				this.fromClauseScript = GenerateScript(item.FromClause);

				if (item.ConditionGroupExpression != null)
					this.conditionGroupScript = GenerateScript(item.ConditionGroupExpression);
				else
					this.conditionGroupScript = "";

				BuildTreeJoin(stringWriter);
			}
		}

		private string GenerateScript(QueryObject expr)
		{
			StringBuilder script = new StringBuilder();
			using (StringWriter stringWriter = new StringWriter(script))
			{
				exprGenerator.GenerateScript(stringWriter, expr);
			}

			return script.ToString();
		}

        /// <summary>
        /// Computes a SQL type for each distinct column name, sizing variable-length columns so
        /// that they fit a byte budget: 7000 below SQL2005, where all columns count, and 8000
        /// otherwise, where only sort columns count. The fixed widths of the counted columns are
        /// subtracted from the budget, and the rest is split evenly among the counted
        /// variable-length columns. Unistring columns get half as much, at two bytes per character.
        /// Uncounted variable-length columns get size 0. Example (SQL2005+, sorted Int A, String B,
        /// Unistring C): 8000-4=7996, split two ways gives 3998, so B=3998 and C=1999.
        /// </summary>
        private Dictionary<string, TypeName> GetTargetSqlTypes(
            ViewObjectCollection<ViewColumn> columns
            , ViewObjectCollection<ViewDataSorting> sortings
        )
        {
            var result = new Dictionary<string, TypeName>();

            if (columns != null)
            {
                var sortColumns = new HashSet<string>(sortings.Select(sorting => sorting.SortColumn));

                var indexColumns = options.Version < MsSqlVersions.SQL2005
                    ? columns.GroupBy((column) => column.Name).ToDictionary((group) => group.Key, (group) => group.First())
                    : columns.Where((column) => sortColumns.Contains(column.Name))
                    .GroupBy((column) => column.Name).ToDictionary((group) => group.Key, (group) => group.First());

                var maxIndexSize = options.Version < MsSqlVersions.SQL2005 ? 7000 : 8000;
                var indexSize = indexColumns.Sum((item) => IsVarSize(item.Value.Type) ? 0 : GetSize(item.Value.Type));
                var varSizeColumns = indexColumns.Count((item) => IsVarSize(item.Value.Type));
                var restIndexSize = maxIndexSize > indexSize ? maxIndexSize - indexSize : 0;
                var columnSize = varSizeColumns > 0 ? restIndexSize / varSizeColumns : restIndexSize;

                foreach (var column in columns)
                {
                    // If two columns share a name, only the first one is typed.
                    if (!result.ContainsKey(column.Name))
                    {
                        var sqlType = new TypeName(GetBaseSqlType(column.Type));

                        if (IsVarSize(column.Type))
                        {
                            sqlType.Size = indexColumns.ContainsKey(column.Name)
                                ? column.Type == DataType.Unistring ? columnSize / 2 : columnSize
                                : 0;
                        }

                        result.Add(column.Name, sqlType);
                    }
                }
            }

            return result;
        }

		/// <summary>
		/// Byte widths of the fixed-size types that are counted against the budget in
		/// GetTargetSqlTypes. Variable-length types return 0 because that method sizes them
		/// separately. Unknown types throw.
		/// </summary>
		private static int GetSize(DataType type)
		{
			switch (type)
			{
				case DataType.Int:
					return 4;
				case DataType.Bool:
					return 1;
				case DataType.DateTime:
					return 8;
				case DataType.UniqueId:
					return 16;
				case DataType.String:
					return 0;
				case DataType.Unistring:
					return 0;
				case DataType.Float:
					return 8;
				case DataType.Decimal:
					return 13;
				case DataType.Binary:
					return 0;
				default:
					throw Error.ArgumentOutOfRange("type", type);
			}
		}

		private static bool IsVarSize(DataType type)
		{
			return type == DataType.String || type == DataType.Unistring || type == DataType.Binary;
		}

		/// <summary>
		/// Maps the view data types onto the database type enum: String becomes the ANSI string
		/// type, Unistring the Unicode string type, and Float the double type.
		/// </summary>
		private static DbDataType GetBaseSqlType(DataType type)
		{
			switch (type)
			{
				case DataType.Int:
					return DbDataType.Int;
				case DataType.Bool:
					return DbDataType.Bit;
				case DataType.DateTime:
					return DbDataType.DateTime;
				case DataType.UniqueId:
					return DbDataType.Guid;
				case DataType.String:
					return DbDataType.AnsiString;
				case DataType.Unistring:
					return DbDataType.String;
				case DataType.Float:
					return DbDataType.Double;
				case DataType.Decimal:
					return DbDataType.Decimal;
				case DataType.Binary:
					return DbDataType.Binary;
				default:
					throw Error.ArgumentOutOfRange("type", type);
			}
		}

		/// <summary>
		/// Column types for the expander helper table. The three variable-length types always get a
		/// length of 2000, whatever their source size.
		/// </summary>
		private string GetTargetSqlType(DataType type)
		{
			switch (type)
			{
				case DataType.Int:
					return "int";
				case DataType.Bool:
					return "bit";
				case DataType.DateTime:
					return "datetime";
				case DataType.UniqueId:
					return "uniqueidentifier";
				case DataType.String:
					return "varchar(2000)";
				case DataType.Unistring:
					return "nvarchar(2000)";
				case DataType.Float:
					return "float";
				case DataType.Decimal:
					return "decimal";
				case DataType.Binary:
					return "varbinary(2000)";
				default:
					throw Error.ArgumentOutOfRange("type", type);
			}
		}

		/// <summary>
		/// Uses the section field's Max as the declared length. Beyond the type's limit it switches
		/// to the large-object type, for example String with Max 9000 gives text and Max 5000 gives
		/// varchar(5000). The Unistring limit is 4000 because nvarchar lengths count two-byte
		/// characters, so Max 5000 gives ntext.
		/// </summary>
		private string GetSqlType(SectionField field)
		{
			int maxSize = field.Max;
            
            switch (field.FieldType)
			{
				case FieldType.Int:
				case FieldType.Enum:
				case FieldType.Bitmask:
					return "int";
				case FieldType.DateTime:
				case FieldType.Date:
				case FieldType.Time:
					return "datetime";
				case FieldType.String:
					if (maxSize > 8000)
						return "text";
					return string.Format("varchar({0})", maxSize);
				case FieldType.Unistring:
					if (maxSize > 4000)
						return "ntext";
					return string.Format("nvarchar({0})", maxSize);
				case FieldType.Binary:
					if (maxSize > 8000)
						return "image";
					return string.Format("varbinary({0})", maxSize);
				case FieldType.UniqueId:
				case FieldType.UserId:
				case FieldType.FileId:
				case FieldType.RefId:
				case FieldType.RefCardId:
				case FieldType.Sdid:
					return "uniqueidentifier";
				case FieldType.Bool:
					return "bit";
				case FieldType.Float:
					return "float";
				case FieldType.Decimal:
					return "decimal(19, 4)";
				case FieldType.Image:
					return "image";
				case FieldType.Text:
					return "text";
				case FieldType.Unitext:
					return "ntext";
				case FieldType.Variant:
					return "sql_variant";
				default:
					throw Error.ArgumentOutOfRange("field.FieldType", field.FieldType);
			}
		}

		/// <summary>
		/// For each aggregate table, writes its declaration, then the initialising statement, then
		/// the statement that computes its values, in that order.
		/// </summary>
		private void GenerateAggregateScript(TextWriter stringWriter, List<AggregateTable> aggregateTables)
		{
			foreach (var item in aggregateTables)
			{
				stringWriter.Write(item.GetDeclareScript());
				exprGenerator.GenerateScript(stringWriter, item.GetInitExpression(true));
				stringWriter.WriteLine();
				exprGenerator.GenerateScript(stringWriter, item.ComputeExpression);
				stringWriter.WriteLine();
			}
		}

		/// <summary>
		/// Validates the sortings, orders them by their Order value and skips null entries. For
		/// example, B (Order 2, descending) and A (Order 1, ascending) give "[A] ASC, [B] DESC".
		/// With no sortings the result is empty and no ORDER BY is written.
		/// </summary>
		private string GetSortColumns()
		{
			if (view.Sortings.Count > 0)
			{
				viewValidator.Check(view.Sortings);
				var sb = new StringBuilder();
				ViewDataSorting[] sortColumns = NormalizeSortColumns(view.Sortings);
				for (int i = 0; i < sortColumns.Length; i++)
				{
					if (sortColumns[i] != null)
					{
						if (sb.Length > 0)
							sb.Append(", ");
						sb.AppendFormat("[{0}] {1}", sortColumns[i].SortColumn, sortColumns[i].Ascending ? "ASC" : "DESC");
					}
				}

				return sb.ToString();
			}
			else
			{
				return string.Empty;
			}
		}

		private ViewDataSorting[] NormalizeSortColumns(ViewObjectCollection<ViewDataSorting> sortColumns)
		{
			return sortColumns.OrderBy(sortColumn => sortColumn.Order).ToArray();
		}

		private bool HasInstanceLimit()
		{
			bool hasInstanceLimit = false;
			foreach (var elem in view.Elements)
			{
				if (!elem.SkipInstanceLimit)
				{
					hasInstanceLimit = true;
					break;
				}
			}
			return hasInstanceLimit;
		}

		private string GenerateInitCardsScript()
		{
			if (isSimpleView)
			{
				return GenerateInitCardsScriptSimple();
			}

			bool needShortcuts = false;
			InsertExpression insertExpr = new InsertExpression();
			insertExpr.InsertClause = new InsertClause()
			{
				Target = new VariableExpression("@Cards")
			};
            insertExpr.InsertClause.Columns.AddRange(new string[] { "CardID", "HardLink" });
			foreach (string fieldName in shortcutFields)
			{
				insertExpr.InsertClause.Columns.Add(fieldName);
			}

			bool useCache;
			SelectExpressionBuilder builder = new SelectExpressionBuilder();
			builder.BeginSelectExpression();

			builder.AddSelectField(ExpressionBuilder.Property(new VariableExpression("tData"), "ID"), "ID");
			builder.AddSelectField(ExpressionBuilder.Property(new VariableExpression("tData"), "HardLink"), "HardLink");
			foreach (string fieldName in shortcutFields)
			{
				// Any field that tData does not provide sets needShortcuts, so that the shortcut
				// section table is joined below.
				builder.AddSelectField(TranslateShortcutColumn(fieldName, out useCache), "");
				if (!useCache)
				{
					needShortcuts = true;
				}
			}

			Expression cardsSource = new InvocationExpression(GetFuncName("view_get_cards"), new Expression[] {
				new ParameterExpression("Type")
				, new ParameterExpression("SourceID")
				, new ParameterExpression("SessionID")
				, new ParameterExpression("ShowDeleted")
				, new LiteralExpression(true)
				, new ParameterExpression("FolderLevel")
				, new ParameterExpression("LinkLevel")
			});
			builder.AddTable(cardsSource, "tData");

			// A left outer join keeps cards that have no matching shortcut row; their shortcut
			// columns then stay NULL.
			if (needShortcuts)
			{
				string tableName = GetSectionTableName(WellKnownSections.FolderCard_Shortcuts);
				string alias = "Shortcut";
				VariableExpression tableAliasExpr = new VariableExpression(alias);

				builder.AddTableJoin(JoinType.LeftOuter, new VariableExpression(tableName), alias,
					ExpressionBuilder.Equal(
					// @formatter:off
					  ExpressionBuilder.Property(tableAliasExpr, "RowID")
					  , ExpressionBuilder.Property(new VariableExpression("tData"), "ShortcutID")
					  ));
				// @formatter:on
			}

			insertExpr.ValueExpression = builder.EndSelectExpression();

			return GenerateScript(insertExpr);
		}

		/// <summary>
		/// The simple variant writes literal T-SQL instead of building an expression tree.
		/// </summary>
		private string GenerateInitCardsScriptSimple()
		{
			StringBuilder script = new StringBuilder();
			using (StringWriter stringWriter = new StringWriter(script))
			{
				get_card_data_simple(stringWriter);
			}

			return script.ToString();
		}

		/// <summary>
		/// RowID is excluded because the INSERTs in get_card_data_simple already fill it. Only the
		/// other fields need the UPDATE from the shortcuts table.
		/// </summary>
		private bool HasShortcutFields()
		{
			foreach (var item in shortcutFields)
			{
				if (item.ToLower() != "rowid")
					return true;
			}
			return false;
		}

		/// <summary>
		/// Builds a SET list such as "Description = Shortcut.Description" and ",Deleted =
		/// Shortcut.Deleted", one per line, with a comma before every entry except the first. RowID
		/// is skipped in any letter case.
		/// </summary>
		private string UpdateShortcutFields()
		{
			var sb = new StringBuilder();
			bool first = true;
			foreach (var item in shortcutFields)
			{
				if (item.ToLower() != "rowid")
				{
					if (!first)
						sb.Append(",");
					else
						first = false;

					sb.AppendFormat("{0} = Shortcut.{0}", item);
					sb.AppendLine();
				}
			}

			return sb.ToString();
		}

		/// <summary>
		/// Транслирует колонку "вьюхи" во внутреннюю колонку выборки "карточек"
		/// </summary>
		/// <param name="targetColumn">Имя колонки выборки "карточек"</param>
		private Expression TranslateShortcutColumn(string targetColumn, out bool useCache)
		{
			// имя поля может отличаться в выборках
			// но именно по этим именам в проекциях
			// будут браться данные.
			string sourceColumn = targetColumn;

			// Description, RowID and Deleted, in any letter case, are read from tData as
			// ShortcutDescription, ShortcutID and ShortcutDeleted, and count as cached. Every
			// other name X becomes Shortcut.X, which means the shortcut table must be joined.
			useCache = false;
			switch (targetColumn.ToLower())
			{
				case "description":
					sourceColumn = "ShortcutDescription";
					useCache = true;
					break;
				case "rowid":
					sourceColumn = "ShortcutID";
					useCache = true;
					break;
				case "deleted":
					sourceColumn = "ShortcutDeleted";
					useCache = true;
					break;
			}

			return ExpressionBuilder.Property(
				new VariableExpression(useCache ? "tData" : "Shortcut"), sourceColumn);
		}

		/// <summary>
		/// Parses the argument as a System.Version and compares it with the configured server
		/// version. BuildTreeJoin uses "9.0" to choose between a recursive CTE and a WHILE loop.
		/// </summary>
		private bool IsVersionLower(string version)
		{
			return (options.Version < new Version(version));
		}

		/// <summary>
		/// The returned string is written only as a T-SQL comment in the header of each procedure
		/// or script.
		/// </summary>
		private string GetBuildVersion()
		{
			return "4.5.1940.0";
		}

		private bool HasConditionGroupScript()
		{
			return !string.IsNullOrEmpty(conditionGroupScript);
		}

		/// <summary>
		/// An empty SectionId means the join target is a plain table given by name rather than a
		/// section.
		/// </summary>
		private string GetJoinDefTableName()
		{
			if (!joinDef.SectionId.Equals(Guid.Empty))
			{
				return GetSectionTableName(joinDef.SectionId);
			}
			else
			{
				return joinDef.TableName;
			}
		}

		private void BuildConcatenation2000(TextWriter writer)
		{
			writer.Write(
				"\r\nIF OBJECT_ID('{0}') IS NOT NULL\r\n    DROP FUNCTION {0}\r\n\r\n--Delimiter\r\nGO\r\n\r\n" +
				"CREATE FUNCTION {0} (\r\n   @RowID uniqueidentifier\r\n  ,@LocaleID int\r\n)\r\n" +
				"RETURNS nvarchar(2000)\r\nAS\r\nBEGIN\r\n   DECLARE @Sum nvarchar(2000)\r\n   SET @Sum = N''\r\n" +
				"   SELECT @Sum = {1}\r\n\r\n",
				functionName, concatenationSelectScript);

			if (delimiter.Length > 0)
			{
				writer.Write(
					"\r\n   DECLARE @Len int\r\n   SET @Len = DATALENGTH(@Sum)/2\r\n\r\n" +
					"   RETURN RIGHT(@Sum, CASE WHEN @Len > {0} THEN @Len - {0} ELSE 0 END)\r\n",
					delimiter.Length);
			}
			else
			{
				writer.Write("\r\n   RETURN @Sum\r\n");
			}

			writer.Write("\r\nEND\r\n\r\n--Delimiter\r\nGO\r\n\r\n\r\n");
		}

		/// <summary>
		/// Declares a table variable holding _ID, _GroupID, _Level and the key and parent key, then
		/// fills it by expanding the tree. Normally a row joins when its parent key equals a tree
		/// row's key, which walks down to the children. With parent expansion a row joins when its
		/// key equals a tree row's parent key, which walks up to the ancestors.
		/// </summary>
		private void BuildTreeJoin(TextWriter writer)
		{
			writer.Write(
				"\r\n-- Create helper table\r\nDECLARE {0} TABLE (\r\n   _ID {1}\r\n  ,_GroupID {2}\r\n  ,_Level int\r\n" +
				"  ,[{3}] {4}\r\n  ,[{5}] {4}\r\n)\r\n\r\n-- Populate tree table\r\n",
				tableName, primaryKeyType, destFieldType, keyField, treeFieldType, parentKeyField);

			string joinTableName = GetJoinDefTableName();
			string treeJoinField = expandParent ? parentKeyField : keyField;
			string sourceJoinField = expandParent ? keyField : parentKeyField;

			// {0} alias, {1} primary key, {2} destination field, {3} key, {4} parent key,
			// {5} join table, {6}/{7} tree join fields, {8} helper table, {9} from clause,
			// {10} source alias, {11} level variable
			object[] args = new object[]
			{
				joinDef.Name, joinDef.PrimaryKeyField, joinDef.DestField, keyField, parentKeyField,
				joinTableName, treeJoinField, sourceJoinField, tableName, fromClauseScript,
				joinDef.SourceName, elemLevel
			};

			// From 9.0 up, a recursive CTE is used. The anchor rows come from fromClauseScript at
			// level 1, each step adds level + 1 and keeps _GroupID, and the final INSERT joins
			// back to the source table so that the condition group can filter it. The recursion
			// itself is not filtered, so rows reached through a failing node remain.
			if (!IsVersionLower("9.0"))
			{
				writer.Write(
					"\r\n;WITH TreeCTE(_ID, _GroupID, _Level, [{3}], [{4}])\r\nAS\r\n(\r\n" +
					"   SELECT DISTINCT\r\n      {0}.[{1}]\r\n     ,{0}.[{2}]\r\n     ,1\r\n     ,{0}.[{3}]\r\n     ,{0}.[{4}]\r\n" +
					"{9}\r\n   UNION ALL\r\n" +
					"   SELECT\r\n      {0}.[{1}]\r\n     ,Tree._GroupID\r\n     ,Tree._Level + 1\r\n     ,{0}.[{3}]\r\n     ,{0}.[{4}]\r\n" +
					"   FROM {5} {0} WITH(NOLOCK)\r\n   JOIN TreeCTE Tree\r\n     ON Tree.[{6}] = {0}.[{7}]\r\n)\r\n" +
					"INSERT {8} (\r\n   _ID\r\n  ,_GroupID\r\n  ,_Level\r\n  ,[{3}]\r\n  ,[{4}]\r\n)\r\n" +
					"SELECT\r\n   Tree._ID\r\n  ,Tree._GroupID\r\n  ,Tree._Level\r\n  ,Tree.[{3}]\r\n  ,Tree.[{4}]\r\n" +
					"FROM TreeCTE Tree\r\nJOIN {5} {0} WITH(NOLOCK)\r\n  ON {0}.[{1}] = Tree._ID",
					args);

				if (HasConditionGroupScript())
				{
					writer.Write("\r\nWHERE ");
					writer.Write(conditionGroupScript);
				}

				writer.Write("\r\n");
			}
			else
			{
				// Below 9.0, level 1 is inserted and the loop runs while the previous INSERT added
				// rows, each round joining only the rows of the last level. If level 1 is empty,
				// the loop never runs.
				writer.Write(
					"\r\n-- Init first tree level\r\nDECLARE {11} int\r\nSET {11} = 1\r\n\r\n" +
					"INSERT {8} (\r\n   _ID\r\n  ,_GroupID\r\n  ,_Level\r\n  ,[{3}]\r\n  ,[{4}]\r\n)\r\n" +
					"SELECT DISTINCT\r\n   {10}.[{1}]\r\n  ,{10}.[{2}]\r\n  ,1\r\n  ,{0}.[{3}]\r\n  ,{0}.[{4}]\r\n" +
					"{9}\r\n\r\n-- Expand tree\r\nWHILE @@ROWCOUNT > 0\r\nBEGIN\r\n   SET {11} = {11} + 1\r\n" +
					"   INSERT {8} (\r\n      _ID\r\n     ,_GroupID\r\n     ,_Level\r\n     ,[{3}]\r\n     ,[{4}]\r\n   )\r\n" +
					"   SELECT\r\n      {10}.[{1}]\r\n     ,Tree._GroupID\r\n     ,{11}\r\n     ,{10}.[{3}]\r\n     ,{10}.[{4}]\r\n" +
					"   FROM {5} {10} WITH(NOLOCK)\r\n   JOIN {8} Tree\r\n     ON Tree.[{6}] = {10}.[{7}]\r\n" +
					"   WHERE Tree._Level = ({11} - 1)\r\nEND\r\n\r\n",
					args);

				if (HasConditionGroupScript())
				{
					// Here the condition is applied after the whole expansion by deleting the rows
					// that fail it. As in the CTE form, rows reached through a deleted node
					// remain.
					writer.Write(
						"\r\n-- Apply conditions on tree section\r\nDELETE Tree\r\nFROM {0} Tree\r\n" +
						"JOIN {1} {2} WITH(NOLOCK)\r\n  ON {2}.[{3}] = Tree._ID\r\nWHERE NOT {4}\r\n",
						tableName, joinTableName, joinDef.Name, joinDef.PrimaryKeyField, conditionGroupScript);
				}

				writer.Write("\r\n");
			}

			writer.Write("\r\n\r\n");
		}

		private void GenerateViewProc(TextWriter writer)
		{
			writer.Write(
				"\r\nIF OBJECT_ID('{0}') IS NOT NULL\r\n    DROP PROC {0}\r\n\r\n--Delimiter\r\nGO\r\n\r\n" +
				"CREATE PROCEDURE {0} (\r\n   @Type int\r\n  ,@SourceID uniqueidentifier\r\n  ,@SessionID uniqueidentifier\r\n" +
				"  ,@ShowDeleted bit\r\n  {1}\r\n  ,@ShowArchived bit = 1\r\n  ,@ShowHidden bit = 0\r\n  ,@Count int = NULL OUTPUT\r\n)\r\n" +
				"AS\r\nBEGIN\r\n   SET NOCOUNT ON\r\n   -- {2}",
				GetProcName(), GetParametersHeaderScript(), GetBuildVersion());

			WriteViewBody(writer);

			// @@ROWCOUNT is read right after the body, so @Count holds the row count of the last
			// statement, the final UNION ALL SELECT.
			writer.Write("\r\n\r\nSET @Count = @@ROWCOUNT\r\n\r\nEND\r\n\r\n--Delimiter\r\nGO\r\n\r\n");
		}

		private void GenerateViewScript(TextWriter writer)
		{
			writer.Write("\r\n -- ");
			writer.Write(GetBuildVersion());

			WriteViewBody(writer);

			writer.Write("\r\n\r\n\r\n");
		}

		private void WriteViewBody(TextWriter writer)
		{
			writer.Write(
				"\r\n\r\n   DECLARE @UserID uniqueidentifier\r\n   DECLARE @LocaleID int\r\n\r\n" +
				"   SELECT\r\n      @UserID = UserID\r\n     ,@LocaleID = LocaleID\r\n" +
				"   FROM [dbo].[dvsys_sessions] WITH(NOLOCK)\r\n   WHERE SessionID = @SessionID\r\n   \r\n");
			writer.Write(GetParametersInitScript());
			writer.Write("\r\n\r\n");

			// @Cards has CardID and HardLink plus one column per shortcut field, typed by
			// GetCardsColumns.
			if (HasInstanceLimit())
			{
				writer.Write("\r\n   DECLARE @Cards TABLE (\r\n      CardID uniqueidentifier\r\n     ,HardLink bit");
				foreach (KeyValuePair<string, string> column in GetCardsColumns())
				{
					cardsColumn = column;
					writer.Write("\r\n     ,[{0}] {1}", cardsColumn.Key, cardsColumn.Value);
				}
				writer.Write("\r\n   )\r\n");
				writer.Write(GenerateInitCardsScript());
				writer.Write("\r\n");
			}

			writer.Write("\r\n\r\n");
			writer.Write(GenerateViewScript());
		}

		private void get_card_data_simple(TextWriter writer)
		{
			writer.Write("\r\n\r\n    SELECT\r\n");
			// The assignment happens only if the session row exists. The @Type = 3 branch depends
			// on it, because its second test would otherwise reject every row that has Deleted =
			// 1.
			writer.Write("        @ShowDeleted = CASE WHEN @Type = 3 THEN 1 ELSE @ShowDeleted END -- Turn On for Deleted source\r\n");
			writer.Write("    FROM [dbo].[dvsys_sessions] WITH(NOLOCK)\r\n");
			writer.Write("    WHERE SessionID = @SessionID\r\n\r\n");

			writer.Write("IF @Type = 0 -- Folder\r\nBEGIN\r\n");
			writer.Write(" INSERT @Cards (CardID, RowID, HardLink)\r\n");
			writer.Write(" SELECT tInst.[InstanceID] _InstanceID\r\n");
			writer.Write("       ,Shortcut.RowID _ShortcutID\r\n");
			writer.Write("       ,CASE WHEN Shortcut.[HardCardID] IS NULL THEN 0 ELSE 1 END _HardLink\r\n");
			writer.Write("FROM " + ShortcutsTableName + " Shortcut WITH(NOLOCK) \r\n");
			writer.Write("JOIN [dbo].[dvsys_instances] tInst WITH(NOLOCK) ON tInst.[InstanceID] = ISNULL(Shortcut.[HardCardID],Shortcut.[CardID])\r\n");
			writer.Write("JOIN dvsys_carddefs tTypes WITH(NOLOCK) ON tTypes.CardTypeID = tInst.CardTypeID  \r\n");
			writer.Write("WHERE Shortcut.ParentRowID = @SourceID \r\n");
			writer.Write("  AND (ISNULL(tInst.ArchiveState, 0) = 0)\r\n");
			writer.Write("  AND ((ISNULL(Shortcut.Deleted, 0) = 0 AND ISNULL(tInst.Deleted, 0) = 0) OR (@ShowDeleted = 1))\r\n");
			writer.Write("  AND (Shortcut.[HardCardID] IS NOT NULL OR Shortcut.CardID IS NOT NULL)\r\n\r\nEND\r\n");

			writer.Write("ELSE IF @Type = 1   -- Card type\r\nBEGIN\r\n");
			writer.Write(" INSERT @Cards (CardID, RowID, HardLink)\r\n");
			writer.Write(" SELECT tInst.InstanceID _InstanceID\r\n");
			writer.Write("       ,NULL _ShortcutID\r\n");
			writer.Write("       ,NULL _HardLink\r\n");
			writer.Write("FROM dvsys_instances tInst WITH(NOLOCK) \r\n");
			writer.Write("JOIN dvsys_carddefs tTypes WITH(NOLOCK) ON tTypes.CardTypeID = tInst.CardTypeID \r\n");
			writer.Write("WHERE tInst.CardTypeID = @SourceID\r\n");
			writer.Write("  AND (ISNULL(tInst.ArchiveState, 0) = 0)\r\n");
			writer.Write("  AND (ISNULL(tInst.Deleted, 0) = 0 OR (@ShowDeleted = 1))\r\n\r\nEND\r\n");

			writer.Write("ELSE IF @Type = 3   -- Deleted cards\r\nBEGIN\r\n");
			writer.Write("INSERT @Cards (CardID, RowID, HardLink)\r\n");
			writer.Write("SELECT tInst.InstanceID _InstanceID\r\n");
			writer.Write("       ,NULL _ShortcutID\r\n");
			writer.Write("       ,NULL _HardLink\r\n");
			writer.Write("FROM dvsys_instances tInst WITH(NOLOCK) \r\n");
			writer.Write("JOIN dvsys_carddefs tTypes WITH(NOLOCK) ON tTypes.CardTypeID = tInst.CardTypeID \r\n");
			writer.Write("WHERE tInst.Deleted = 1\r\n");
			writer.Write("  AND (ISNULL(tInst.ArchiveState, 0) = 0) \r\n");
			writer.Write("  AND (ISNULL(tInst.Deleted, 0) = 0 OR (@ShowDeleted = 1))\r\n\r\nEND\r\n");

			writer.Write("ELSE IF @Type IN (2,4)   -- Search results\r\nBEGIN\r\n");
			writer.Write("INSERT @Cards (CardID, RowID, HardLink)\r\n");
			writer.Write(" SELECT tSearchResult.CardID _InstanceID \r\n");
			writer.Write("       ,NULL _ShortcutID\r\n");
			writer.Write("       ,NULL _HardLink   \r\n");
			writer.Write("FROM dvsys_search_results tSearchResult WITH(NOLOCK)\r\n");
			writer.Write("JOIN dvsys_instances tInst WITH(NOLOCK) ON tInst.InstanceID = tSearchResult.CardID\r\n");
			writer.Write("JOIN dvsys_carddefs tTypes WITH(NOLOCK) ON tTypes.CardTypeID = tInst.CardTypeID \r\n");
			writer.Write("WHERE\r\n");
			writer.Write("  tSearchResult.ParentID = @SourceID AND tSearchResult.SessionID = @SessionID\r\n");
			writer.Write("  AND (ISNULL(tInst.ArchiveState, 0) = 0)\r\n");
			writer.Write("  AND (ISNULL(tInst.Deleted, 0) = 0 OR (@ShowDeleted = 1))\r\n\r\nEND\r\n");

			writer.Write("ELSE IF @Type = 8 -- card instance\r\nBEGIN\r\n\r\n");
			writer.Write(" INSERT @Cards (CardID, RowID, HardLink)\r\n");
			writer.Write(" VALUES (@SourceID, NULL, NULL)\r\n\r\nEND\r\n\r\n");

			// Only the folder branch fills RowID. For the other types the join finds nothing, and
			// the shortcut columns stay NULL.
			if (HasShortcutFields())
			{
				writer.Write("\r\nUPDATE tCards\r\nSET ");
				writer.Write(UpdateShortcutFields());
				writer.Write("\r\nFROM @Cards tCards\r\n");
				writer.Write("JOIN " + ShortcutsTableName + " Shortcut WITH(NOLOCK) ON tCards.RowID = Shortcut.RowID\r\n");
			}

			writer.Write("\r\n\r\n");
		}
	}
}
