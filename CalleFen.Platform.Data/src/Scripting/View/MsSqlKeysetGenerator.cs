using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using CalleFen.Platform.Data.Metadata;
using CalleFen.Platform.Data.Metadata.CardModel;
using CalleFen.Platform.Data.Metadata.DatabaseModel;
using CalleFen.Platform.Data.Metadata.ViewModel;
using CalleFen.Platform.Data.Scripting.SqlQuery;
using Expression = CalleFen.Platform.Data.Scripting.SqlQuery.Expression;

namespace CalleFen.Platform.Data.Scripting.View
{
	using View = CalleFen.Platform.Data.Metadata.ViewModel.View;

	internal sealed class MsSqlKeysetGenerator : IViewGenerator
	{
		private readonly IMetadataProvider metadataProvider;
		private readonly MsSqlOptions options;
		private View view;
		private TextWriter writer;

		private Guid viewId;

		private List<KeySetColumnInfo> pkColumns;
		private List<KeySetColumnInfo> allPkColumns;
		private List<KeySetDataColumnInfo> dataColumns;

		private ScriptGenerationInfo scriptGenerationInfo;
		private List<SelectExpression> selectExprs;
		private HashSet<string> shortcutFields;
		private bool isSimpleView;

		private readonly SelectExpressionBuilder exprBuilder;
		private readonly MsSqlQueryScriptGenerator exprGenerator;

		private KeySetColumnInfo pkColumn;
		private KeySetDataColumnInfo dataColumn;
		private KeyValuePair<string, string> cardsColumn;

		private string keyField;
		private string parentKeyField;
		private bool expandParent;
		private string tableName;
		private string elemLevel;
		private string primaryKeyType;
		private string destFieldType;
		private string treeFieldType;
		private JoinDef joinDef;
		private string conditionGroupScript;
		private string fromClauseScript;

		private string concatenationSelectScript;
		private string delimiter;
		private string functionName;

		public MsSqlKeysetGenerator(IMetadataProvider metadataProvider, MsSqlOptions options)
		{
			if (metadataProvider == null)
			{
				Error.ArgumentNull("metadataProvider");
			}
			if (options == null)
			{
				Error.ArgumentNull("options");
			}
			this.metadataProvider = metadataProvider;
			this.options = options;

			this.allPkColumns = new List<KeySetColumnInfo>();
			this.dataColumns = new List<KeySetDataColumnInfo>();
			this.scriptGenerationInfo = new ScriptGenerationInfo();
			this.selectExprs = new List<SelectExpression>();
			this.shortcutFields = new HashSet<string>();
			this.exprBuilder = new SelectExpressionBuilder();
			this.exprGenerator = new MsSqlQueryScriptGenerator(options);
			this.viewParameters = new ViewParameters();
		}


		#region IViewGenerator Members

		public void GenerateScript(TextWriter writer, View view, Guid viewId)
		{
			if (writer == null)
				throw Error.ArgumentNull("writer");
			if (view == null)
				throw Error.ArgumentNull("view");

			this.writer = writer;
			this.view = view;
			this.viewId = viewId;

			this.GenerateViewProc(false);
			this.GenerateViewProc(true);
			this.CreateDeleteKeySetCursorProc(writer);
			this.keyset_set_order(writer);
			this.keyset_get_sdids(writer);
			this.fetch_selection(writer);
		}

		public void GenerateScript(TextWriter writer, View view, Guid viewId, ViewGenerationOptions generationOptions)
		{
			if (generationOptions == ViewGenerationOptions.None)
			{
				this.GenerateScript(writer, view, viewId);
			}
			else
			{
				throw ScriptingError.InvalidGenerationOption();
			}
		}

		#endregion

		private void GenerateViewProc(bool isSimpleView)
		{
			scriptGenerationInfo.Clear();
			selectExprs.Clear();
			shortcutFields.Clear();

			CollectViewProcParameters();

			for (int viewElmIndex = 0; viewElmIndex < view.Elements.Count; viewElmIndex++)
			{
				ViewElementTranslator viewElementTranslator = new ViewElementTranslator(metadataProvider, options, view, viewElmIndex, viewId, !isSimpleView, viewParameters);
				AddColumns(viewElementTranslator);
				selectExprs.Add(viewElementTranslator.TranslateViewElement(scriptGenerationInfo));
				foreach (string field in scriptGenerationInfo.ShortcutFields)
				{
					shortcutFields.Add(field);
				}
			}

			allPkColumns.Clear();
			allPkColumns.AddRange(scriptGenerationInfo.KeySetTableInfos.SelectMany(tableInfo => tableInfo.Columns));

			pkColumns = GetKeysetTableKeyColumns(allPkColumns);
			dataColumns = GetKeysetTableDataColumns(scriptGenerationInfo.KeySetDataColumnInfos);

            GenerateConcatenationScript(this.writer);
			ProcessAggregateTables();

			this.isSimpleView = isSimpleView;            

			CreateKeySetTable(writer);
			CreateKeysetSelectionTable(writer);
			CreatePrepareKeySetCursorProc(writer);
			CreateUseKeySetCursorProc(writer);
		}

        private ViewParameters viewParameters;

        private void CollectViewProcParameters()
        {
            viewParameters.Clear();

            viewParameters.Add(new ViewParameter() { Name = "FolderLevel", Type = DataType.Int, Value = "1" });
            viewParameters.Add(new ViewParameter() { Name = "LinkLevel", Type = DataType.Int, Value = "1" });

            foreach (ViewParameter param in view.Parameters)
            {
                viewParameters.Add(param);
            }
        }

        private string GetParametersHeaderScript()
        {
            StringBuilder parametersScript = new StringBuilder();
            foreach (ViewParameterBase param in viewParameters.Parameters)
            {                
                parametersScript.Append(","); // add separator just before param 
                parametersScript.AppendLine(param.GetHeaderScript());
            }

            return parametersScript.ToString();
        }

        private string GetParametersInitScript()
        {
            StringBuilder parametersScript = new StringBuilder();
            foreach (ViewParameterBase param in viewParameters.Parameters)
            {
                parametersScript.AppendLine();
                parametersScript.AppendLine(param.GetInitScript());
            }

            return parametersScript.ToString();
        }

		private void GenerateConcatenationScript(TextWriter writer)
		{
            StringBuilder strBuilder;
            StringWriter stringWriter;
			foreach (ConcatenationInfo concatInfo in scriptGenerationInfo.ConcatenationFunctionInfo)
			{
                strBuilder = new StringBuilder();
                stringWriter = new StringWriter(strBuilder);
                try
				{
                    exprGenerator.GenerateScript(stringWriter, concatInfo.SelectExpresssion);				
				}
				finally
				{
                    if (stringWriter != null)
                        ((IDisposable)stringWriter).Dispose();
				}
                this.concatenationSelectScript = strBuilder.ToString();
                delimiter = concatInfo.Delimiter;
                functionName = concatInfo.FunctionName;
                

				int selectPos = concatenationSelectScript.IndexOf("SELECT ") + "SELECT ".Length;
				concatenationSelectScript = concatenationSelectScript.Substring(selectPos);
				this.BuildConcatenation2000(writer);
			}				
		}

		private void AddColumns(ViewElementTranslator viewElementTranslator)
		{
			if (view.Columns != null)
			{
				Dictionary<string, TypeName> sqlTypes = GetTargetSqlTypes(view.Columns, view.Sortings);
				foreach (ViewColumn column in view.Columns)
				{
					if (column != null)
					{
						viewElementTranslator.AddColumn(column.Name, sqlTypes[column.Name]);
					}
				}
			}
		}

		private string GenerateHelperPrepareScript()
		{
			StringBuilder strBuilder = new StringBuilder();
			using (StringWriter stringWriter = new StringWriter(strBuilder))
			{
				GenerateExpanderScript(stringWriter, scriptGenerationInfo.ExpanderInfos);
				GenerateAggregateScript(stringWriter, scriptGenerationInfo.AggregateTables, true);
			}
			return strBuilder.ToString();
		}

		private string GenerateHelperUseScript()
		{
			StringBuilder strBuilder = new StringBuilder();
			using (StringWriter stringWriter = new StringWriter(strBuilder))
			{
				GenerateAggregateScript(stringWriter, scriptGenerationInfo.AggregateTables, false);
			}
			return strBuilder.ToString();
		}

		private Dictionary<string, TypeName> GetTargetSqlTypes(ViewObjectCollection<ViewColumn> columns, ViewObjectCollection<ViewDataSorting> sortings)
		{
			Dictionary<string, TypeName> sqlTypes = new Dictionary<string, TypeName>();

			if (columns != null)
			{
				var sortColumns = new HashSet<string>(sortings.Select(sorting => sorting.SortColumn));

				var sortColumnsLookup = options.Version < MsSqlVersions.SQL2005
					? columns.ToDictionary(column => column.Name)
					: columns.Where(column => sortColumns.Contains(column.Name)).ToDictionary(column => column.Name);

				int maxKeySizeInBytes = options.Version < MsSqlVersions.SQL2005 ? 7000 : 8000;
				int totalSize = sortColumnsLookup.Sum(item => IsVarSize(item.Value.Type) ? 0 : GetSize(item.Value.Type));
				int varTypeCounter = sortColumnsLookup.Where(item => IsVarSize(item.Value.Type)).Count();
				int bytesForVarTypes = maxKeySizeInBytes > totalSize ? maxKeySizeInBytes - totalSize : 0;
				int varTypeSize = varTypeCounter > 0 ? bytesForVarTypes / varTypeCounter : bytesForVarTypes;

				foreach (ViewColumn col in columns)
				{
					if (!sqlTypes.ContainsKey(col.Name))
					{
						TypeName typeName = new TypeName(GetBaseSqlType(col.Type));

						if (IsVarSize(col.Type))
						{
							typeName.Size = sortColumnsLookup.ContainsKey(col.Name) ? 
								(col.Type == DataType.Unistring ? varTypeSize / 2 : varTypeSize) 
								: 0;
						}
						sqlTypes.Add(col.Name, typeName);
					}
				}
			}

			return sqlTypes;
		}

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
			return (type == DataType.String || type == DataType.Unistring || type == DataType.Binary);
		}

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

        private String TypeNameToString(TypeName node)
		{
            MsSqlTypeName msSqlTypeName = MsSqlTypeName.Create(node.DataType, (int)node.Precision, (int)node.Scale, node.Size, options);
            return msSqlTypeName.ToString();
		}

		private static string GetTargetSqlType(DataType type)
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

		private SelectExpression GetPrepareKeySetSelectExpr(SelectExpression selectExpr, IEnumerable<KeySetColumnInfo> columnInfos, IEnumerable<KeySetDataColumnInfo> columnInfos2, IEnumerable<AggregateTable> aggTables)
		{
			SelectClause selectClause = new SelectClause();

			Dictionary<string, KeySetColumnInfo> pkLookup = columnInfos.ToDictionary(info => info.KeySetColumnName);
			Dictionary<string, KeySetDataColumnInfo> dataLookup = columnInfos2.Where(column => column.SaveInKeySet).ToDictionary(info => info.KeySetColumnName);

			selectClause.Expressions.Add(ExpressionBuilder.Alias(new LiteralExpression(0), "IsSelected"));

			KeySetColumnInfo pkColumn;
			foreach (KeySetColumnInfo col in pkColumns)
			{
				if (pkLookup.TryGetValue(col.KeySetColumnName, out pkColumn))
				{
					selectClause.Expressions.Add(ExpressionBuilder.Alias(ExpressionBuilder.Property(new VariableExpression(pkColumn.TableAlias), pkColumn.Name), String.Empty));
				}
				else
				{
					selectClause.Expressions.Add(ExpressionBuilder.Alias(new LiteralExpression(null), String.Empty));
				}
			}

			KeySetDataColumnInfo dataColumn;
			foreach (KeySetDataColumnInfo col in dataColumns)
			{
				if (dataLookup.TryGetValue(col.KeySetColumnName, out dataColumn))
				{
					selectClause.Expressions.Add(ExpressionBuilder.Alias(dataColumn.FieldExpression, dataColumn.Alias));
				}
				else
				{
					selectClause.Expressions.Add(ExpressionBuilder.Alias(new LiteralExpression(null), String.Empty));
				}
			}

			foreach (AggregateTable aggTable in aggTables)
			{
				if (aggTable.SaveInKeyset)
				{
					aggTable.AppendSourceTableJoin(selectExpr.FromClause);
				}
			}

			SelectExpression result = new SelectExpression(selectClause, selectExpr.FromClause, selectExpr.WhereClause, null, null, selectExpr.OrderByClause);
			return result;
		}

		private SelectExpression GetUseKeySetSelectExpr(SelectExpression selectExpr, IEnumerable<KeySetTableInfo> tableInfos, IEnumerable<KeySetDataColumnInfo> dataColumnInfos, IEnumerable<AggregateTable> aggTables)
		{
			const string KeySetTableV = "@KeySet";
			const string KeySetTable = "tKeyset";
			VariableExpression keySetTable = new VariableExpression(KeySetTable);

			SelectExpression result = new SelectExpression();
			result.SelectClause = new SelectClause();

			exprBuilder.BeginSelectExpression(result);
			exprBuilder.AddTable(new VariableExpression(KeySetTableV), KeySetTable);

			var columns = new List<KeySetDataColumnInfo>();
			columns.AddRange(dataColumnInfos.Where(column => column.System));
			foreach (ViewColumn viewColumn in view.Columns)
			{
				columns.Add(dataColumnInfos.First<KeySetDataColumnInfo>(dataColumn => (string.Compare(dataColumn.Alias, viewColumn.Name) == 0)));
			}
			foreach (KeySetDataColumnInfo dataColumn in columns)
			{
				if (dataColumn.SaveInKeySet)
				{
					exprBuilder.AddSelectField(ExpressionBuilder.Property(keySetTable, dataColumn.KeySetColumnName), dataColumn.Alias);
				}
				else
				{
					exprBuilder.AddSelectField(dataColumn.FieldExpression, dataColumn.Alias);
				}
			}
            exprBuilder.AddSelectField(ExpressionBuilder.Property(keySetTable, "IsSelected"), "_Selected");
            exprBuilder.AddSelectField(ExpressionBuilder.Property(keySetTable, "Order"), "_Order");

			foreach (KeySetTableInfo tableInfo in tableInfos)
			{
				exprBuilder.AddTableJoin(
					tableInfo.MainTable ? JoinType.Inner : JoinType.LeftOuter,
					new VariableExpression(tableInfo.TableName),
					tableInfo.TableAlias,
					tableInfo.Columns.Select(column =>
						ExpressionBuilder.Equal(
							ExpressionBuilder.Property(new VariableExpression(column.TableAlias), column.Name),
							ExpressionBuilder.Property(keySetTable, column.KeySetColumnName)
						)
					).Aggregate(ExpressionBuilder.And) // executed immediately
				);
			}

			foreach (AggregateTable aggTable in aggTables)
			{
				if (!aggTable.SaveInKeyset)
				{
					aggTable.AppendKeysetTableJoin(exprBuilder);
				}
			}

			exprBuilder.EndSelectExpression();

			return result;
		}

		private string GenerateUnion(IEnumerable<SelectExpression> selectExprs)
		{
			StringBuilder strBuilder = new StringBuilder();
			using (StringWriter stringWriter = new StringWriter(strBuilder))
			{
				bool first = true;
				foreach (SelectExpression selectExpr in selectExprs)
				{
					if (first)
					{
						first = false;
					}
					else
					{
						stringWriter.WriteLine();
						stringWriter.WriteLine("UNION ALL");
						stringWriter.WriteLine();
					}
					exprGenerator.GenerateScript(stringWriter, selectExpr);
				}
				string sortColumns = GetSortColumns();
				if (sortColumns.Length > 0)
				{
					stringWriter.Write("ORDER BY ");
					stringWriter.WriteLine(sortColumns);
				}
			}
			return strBuilder.ToString();
		}

		private string GetSortColumns()
		{
			if (view.Sortings.Count > 0)
			{
				StringBuilder strBuilder = new StringBuilder();
				ViewDataSorting[] columns = NormalizeSortColumns(view.Sortings);
				for (int i = 0; i < columns.Length; i++)
				{
					if (columns[i] != null)
					{
						if (strBuilder.Length > 0)
						{
							strBuilder.Append(", ");
						}
						strBuilder.AppendFormat("[{0}] {1}", columns[i].SortColumn, (columns[i].Ascending ? "ASC" : "DESC"));
					}
				}
				return strBuilder.ToString();
			}
			return string.Empty;
		}

		private ViewDataSorting[] NormalizeSortColumns(ViewObjectCollection<ViewDataSorting> sortColumns)
		{
			return
				(from sortColumn in sortColumns
				 orderby sortColumn.Order
				 select sortColumn).ToArray<ViewDataSorting>();
		}

		private string GetTableName(string tableName)
		{
			return FullName("System", options.NamingRules.GetTableName("System", tableName));
		}

		private string GetFuncName(string funcName)
		{
			return FullName("System", options.NamingRules.GetFuncName("System", funcName, false));
		}

		private string GetSectionTableName(Guid shortcuts)
		{
			return FullName("Platform", options.NamingRules.GetSectionTableName("Platform", shortcuts, SectionTableType.Main));
		}

		private string FullName(string schemaName, string name)
		{
			return options.NamingRules.GetDatabaseObjectFullName(schemaName, name);
		}

		private string GetKeySetTableName()
		{
			return string.Format("[dvtable_view_{0}_keyset]", viewId.ToString("B"));
		}

		private string GetPrepareKeySetCursorProcName()
		{
			return string.Format("[dvsp_view_{0}_keyset_prepare_{1}]", viewId.ToString("B"), (isSimpleView ? "simple" : "hierarchy"));
		}

		private string GetDeleteKeySetCursorProcName()
		{
			return string.Format("[dvsp_view_{0}_keyset_delete]", viewId.ToString("B"));
		}

		private string GetKeySet_SetOrderName()
		{
			return string.Format("[dvsp_view_{0}_keyset_set_order]", viewId.ToString("B"));
		}

		private string GetKeySet_GetSdids()
		{
			return string.Format("[dvsp_view_{0}_keyset_get_sdids]", viewId.ToString("B"));
		}

		private string GetUseKeySetCursorProcName()
		{
			return string.Format("[dvsp_view_{0}_keyset_use{1}]", viewId.ToString("B"), (isSimpleView ? string.Empty : "_archive"));
		}

		private string GetKeysetSelectionTableName()
		{
			return string.Format("[dvtable_view_{0}_keyset_selection]", viewId.ToString("B"));
		}

		private string GetFetchSelectionProcName()
		{
			return string.Format("[dvsp_view_{0}_fetch_selection]", viewId.ToString("B"));
		}

		private string GetPrepareKeySetUnion()
		{
			return GenerateUnion(
				allPkColumns
					.ToLookup(col => col.ViewElementIndex)
					.Select(group => GetPrepareKeySetSelectExpr(
						selectExprs[group.Key],
						group.ToList(),
						scriptGenerationInfo.KeySetDataColumnInfos.Where(column => column.ViewElementIndex == group.Key),
						scriptGenerationInfo.AggregateTables.Where(aggTable => aggTable.Info.ViewElementIndex == group.Key))));
		}

		private string GetUseKeySetUnion()
		{
			return GenerateUnion(
				scriptGenerationInfo.KeySetTableInfos
					.ToLookup(table => table.ViewElementIndex)
					.Select(group => GetUseKeySetSelectExpr(
						selectExprs[group.Key],
						group.ToList(),
						scriptGenerationInfo.KeySetDataColumnInfos.Where(column => column.ViewElementIndex == group.Key),
						scriptGenerationInfo.AggregateTables.Where(aggTable => aggTable.Info.ViewElementIndex == group.Key))));
		}

		private bool IsVersionLower(string version)
		{
			return options.Version < new Version(version);
		}

		private string GetBuildVersion()
		{
			return "4.5.1940.0";
		}

		private bool HasInstanceLimit()
		{
			foreach (ViewElement element in view.Elements)
			{
				if (!element.SkipInstanceLimit)
				{
					return true;
				}
			}
			return false;
		}

		private Dictionary<string, string> GetCardsColumns()
		{
			Dictionary<string, string> cardsColumns = new Dictionary<string, string>();
			CardSection shortcutsSection = metadataProvider.GetSection(WellKnownSections.FolderCard_Shortcuts);

			foreach (string fieldName in shortcutFields)
			{
				string sqlType;
				SectionField field = shortcutsSection.FindField(fieldName);
				if (field != null)
				{
					sqlType = GetSqlType(field);
				}
				else if (fieldName == "RowID" || fieldName == "InstanceID" || fieldName == "ParentRowID" || fieldName == "ParentTreeRowID" || fieldName == "SDID")
				{
					sqlType = "uniqueidentifier";
				}
				else
				{
					throw ScriptingError.InvalidFieldName(fieldName);
				}
				cardsColumns.Add(fieldName, sqlType);
			}
			return cardsColumns;
		}

		private static string GetSqlType(SectionField field)
		{
			int maxLength = field.Max;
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
					return maxLength > 8000 ? "text" : string.Format("varchar({0})", maxLength);

				case FieldType.Unistring:
					return maxLength > 4000 ? "ntext" : string.Format("nvarchar({0})", maxLength);

				case FieldType.Binary:
					return maxLength > 8000 ? "image" : string.Format("varbinary({0})", maxLength);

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

		private void GenerateAggregateScript(TextWriter stringWriter, List<AggregateTable> aggregateTables, bool prepareKeyset)
		{
			foreach (AggregateTable aggTable in aggregateTables)
			{
				if (prepareKeyset == aggTable.SaveInKeyset)
				{
					stringWriter.Write(aggTable.GetDeclareScript());
					exprGenerator.GenerateScript(stringWriter, aggTable.GetInitExpression(prepareKeyset));
					stringWriter.WriteLine();
					exprGenerator.GenerateScript(stringWriter, aggTable.ComputeExpression);
					stringWriter.WriteLine();
				}
			}
		}

		private void ProcessAggregateTables()
		{
			foreach (AggregateTable aggTable in scriptGenerationInfo.AggregateTables)
			{
				aggTable.SaveInKeyset = dataColumns
					.Where(column => column.Alias == aggTable.Info.TargetColumn && column.ViewElementIndex == aggTable.Info.ViewElementIndex)
					.Count() > 0;

				aggTable.SourceKeysetColumn = allPkColumns
					.Where(column => column.TableAlias == aggTable.Info.SourceTableAlias && column.ViewElementIndex == aggTable.Info.ViewElementIndex)
					.Select(column => column.KeySetColumnName)
					.First();
			}
		}

		private string GenerateInitCardsScript()
		{
			if (isSimpleView)
			{
				return GenerateInitCardsScriptSimple();
			}

			bool joinShortcuts = false;

			InsertExpression insertExpr = new InsertExpression();
			insertExpr.InsertClause = new InsertClause();
			insertExpr.InsertClause.Target = new VariableExpression("@Cards");
			insertExpr.InsertClause.Columns.AddRange(new string[] { "CardID", "HardLink" });
			foreach (string field in shortcutFields)
			{
				insertExpr.InsertClause.Columns.Add(field);
			}

			SelectExpressionBuilder selectBuilder = new SelectExpressionBuilder();
			selectBuilder.BeginSelectExpression();
			selectBuilder.AddSelectField(ExpressionBuilder.Property(new VariableExpression("tData"), "ID"), "ID");
			selectBuilder.AddSelectField(ExpressionBuilder.Property(new VariableExpression("tData"), "HardLink"), "HardLink");
			foreach (string field in shortcutFields)
			{
				bool useCache;
				selectBuilder.AddSelectField(TranslateShortcutColumn(field, out useCache), "");
				if (!useCache)
				{
					joinShortcuts = true;
				}
			}

			Expression cardsSource = new InvocationExpression(GetFuncName("view_get_cards"), new Expression[]
			{
				new ParameterExpression("Type"),
				new ParameterExpression("SourceID"),
				new ParameterExpression("SessionID"),
				new ParameterExpression("ShowDeleted"),
				new LiteralExpression(true),
				new ParameterExpression("FolderLevel"),
				new ParameterExpression("LinkLevel")
			});
			selectBuilder.AddTable(cardsSource, "tData");

			if (joinShortcuts)
			{
				const string ShortcutAlias = "Shortcut";
				VariableExpression shortcutTable = new VariableExpression(ShortcutAlias);
				selectBuilder.AddTableJoin(
					JoinType.LeftOuter,
					new VariableExpression(GetSectionTableName(WellKnownSections.FolderCard_Shortcuts)),
					ShortcutAlias,
					ExpressionBuilder.Equal(
						ExpressionBuilder.Property(shortcutTable, "RowID"),
						ExpressionBuilder.Property(new VariableExpression("tData"), "ShortcutID")));
			}

			insertExpr.ValueExpression = selectBuilder.EndSelectExpression();
			return GenerateScript(insertExpr);
		}

		private string GenerateInitCardsScriptSimple()
		{
			StringBuilder strBuilder = new StringBuilder();
			using (StringWriter stringWriter = new StringWriter(strBuilder))
			{
				get_card_data_simple(stringWriter);
			}
			return strBuilder.ToString();
		}

		private bool HasShortcutFields()
		{
			foreach (string field in shortcutFields)
			{
				if (field.ToLower() != "rowid")
				{
					return true;
				}
			}
			return false;
		}

		private string UpdateShortcutFields()
		{
			StringBuilder strBuilder = new StringBuilder();
			bool first = true;
			foreach (string field in shortcutFields)
			{
				if (field.ToLower() == "rowid")
				{
					continue;
				}
				if (first)
				{
					first = false;
				}
				else
				{
					strBuilder.Append(",");
				}
				strBuilder.AppendFormat("{0} = Shortcut.{0}", field);
				strBuilder.AppendLine();
			}
			return strBuilder.ToString();
		}

		private void GenerateExpanderScript(StringWriter stringWriter, List<ExpanderInfo> expanderInfos)
		{
			foreach (ExpanderInfo expanderInfo in expanderInfos)
			{
				joinDef = expanderInfo.JoinDef;
				keyField = joinDef.TreeInfo.KeyField;
				parentKeyField = joinDef.TreeInfo.ParentKeyField;
				expandParent = joinDef.TreeInfo.IsParentExpansion;
				tableName = expanderInfo.TableName;
				elemLevel = "@" + expanderInfo.LevelVariable;
				primaryKeyType = GetTargetSqlType(joinDef.PrimaryKeyFieldType);
				destFieldType = GetTargetSqlType(joinDef.DestFieldType);
				treeFieldType = GetTargetSqlType(joinDef.TreeInfo.KeyFieldType);
				fromClauseScript = GenerateScript(expanderInfo.FromClause);
				conditionGroupScript = expanderInfo.ConditionGroupExpression != null
					? GenerateScript(expanderInfo.ConditionGroupExpression)
					: "";
				BuildTreeJoin(stringWriter);
			}
		}

		private string GenerateScript(QueryObject expr)
		{
			StringBuilder strBuilder = new StringBuilder();
			using (StringWriter stringWriter = new StringWriter(strBuilder))
			{
				exprGenerator.GenerateScript(stringWriter, expr);
			}
			return strBuilder.ToString();
		}

		private static Expression TranslateShortcutColumn(string targetColumn, out bool useCache)
		{
			string fieldName = targetColumn;
			useCache = false;
			switch (targetColumn.ToLower())
			{
				case "description":
					fieldName = "ShortcutDescription";
					useCache = true;
					break;

				case "rowid":
					fieldName = "ShortcutID";
					useCache = true;
					break;

				case "deleted":
					fieldName = "ShortcutDeleted";
					useCache = true;
					break;
			}
			return ExpressionBuilder.Property(new VariableExpression(useCache ? "tData" : "Shortcut"), fieldName);
		}

		private bool HasConditionGroupScript()
		{
			return !string.IsNullOrEmpty(conditionGroupScript);
		}

		private string GetJoinDefTableName()
		{
			if (joinDef.SectionId != Guid.Empty)
			{
				return GetSectionTableName(joinDef.SectionId);
			}
			return joinDef.TableName;
		}

		private InsertExpression TranslateAggregate(InsertExpression expr)
		{
			const string KeySetTable = "tKeyset";
			InsertExpression result = new InsertExpression();

			exprBuilder.BeginSelectExpression();
			exprBuilder.AddTable(new VariableExpression(GetKeySetTableName()), KeySetTable);

			result.ValueExpression = exprBuilder.EndSelectExpression();
			result.InsertClause = expr.InsertClause;
			return result;
		}

		private static List<KeySetColumnInfo> GetKeysetTableKeyColumns(List<KeySetColumnInfo> allKeyColumns)
		{
			HashSet<string> names = new HashSet<string>();
			List<KeySetColumnInfo> result = new List<KeySetColumnInfo>();
			foreach (KeySetColumnInfo column in allKeyColumns)
			{
				if (!names.Contains(column.KeySetColumnName))
				{
					names.Add(column.KeySetColumnName);
					result.Add(column);
				}
			}
			return result;
		}

		private static List<KeySetDataColumnInfo> GetKeysetTableDataColumns(List<KeySetDataColumnInfo> allDataColumns)
		{
			HashSet<string> names = new HashSet<string>();
			List<KeySetDataColumnInfo> result = new List<KeySetDataColumnInfo>();
			foreach (KeySetDataColumnInfo column in allDataColumns)
			{
				if (column.SaveInKeySet && !names.Contains(column.KeySetColumnName))
				{
					names.Add(column.KeySetColumnName);
					result.Add(column);
				}
			}
			return result;
		}

		[GeneratedCode("StencilGenerator", "1.0.0.0")]
		private void BuildConcatenation2000(TextWriter writer)
		{
			writer.Write("\r\nIF OBJECT_ID('");
			writer.Write(functionName);
			writer.Write("') IS NOT NULL\r\n    DROP FUNCTION ");
			writer.Write(functionName);
			writer.Write("\r\n\r\n--Delimiter\r\nGO\r\n\r\nCREATE FUNCTION ");
			writer.Write(functionName);
			writer.Write(" (\r\n   @RowID uniqueidentifier\r\n  ,@LocaleID int\r\n)\r\nRETURNS nvarchar(2000)\r\nAS\r\nBEGIN\r\n   DECLARE @Sum nvarchar(2000)\r\n   SET @Sum = N''\r\n   SELECT @Sum = ");
			writer.Write(concatenationSelectScript);
			writer.Write("\r\n\r\n");
			if (delimiter.Length > 0)
			{
				writer.Write("\r\n   DECLARE @Len int\r\n   SET @Len = DATALENGTH(@Sum)/2\r\n\r\n   RETURN RIGHT(@Sum, CASE WHEN @Len > ");
				writer.Write(delimiter.Length);
				writer.Write(" THEN @Len - ");
				writer.Write(delimiter.Length);
				writer.Write(" ELSE 0 END)\r\n");
			}
			else
			{
				writer.Write("\r\n   RETURN @Sum\r\n");
			}
			writer.Write("\r\nEND\r\n\r\n--Delimiter\r\nGO\r\n\r\n");
		}

		[GeneratedCode("StencilGenerator", "1.0.0.0")]
		private void BuildTreeJoin(TextWriter writer)
		{
			string joinFrom = expandParent ? parentKeyField : keyField;
			string joinTo = expandParent ? keyField : parentKeyField;

			writer.Write("\r\n-- Create helper table\r\nDECLARE ");
			writer.Write(tableName);
			writer.Write(" TABLE (\r\n   _ID ");
			writer.Write(primaryKeyType);
			writer.Write("\r\n  ,_GroupID ");
			writer.Write(destFieldType);
			writer.Write("\r\n  ,_Level int\r\n  ,[");
			writer.Write(keyField);
			writer.Write("] ");
			writer.Write(treeFieldType);
			writer.Write("\r\n  ,[");
			writer.Write(parentKeyField);
			writer.Write("] ");
			writer.Write(treeFieldType);
			writer.Write("\r\n)\r\n\r\n-- Populate tree table\r\n");

			if (!IsVersionLower("9.0"))
			{
				writer.Write("\r\n;WITH TreeCTE(_ID, _GroupID, _Level, [");
				writer.Write(keyField);
				writer.Write("], [");
				writer.Write(parentKeyField);
				writer.Write("])\r\nAS\r\n(\r\n   SELECT DISTINCT\r\n      ");
				writer.Write(joinDef.Name);
				writer.Write(".[");
				writer.Write(joinDef.PrimaryKeyField);
				writer.Write("]\r\n     ,");
				writer.Write(joinDef.Name);
				writer.Write(".[");
				writer.Write(joinDef.DestField);
				writer.Write("]\r\n     ,1\r\n     ,");
				writer.Write(joinDef.Name);
				writer.Write(".[");
				writer.Write(keyField);
				writer.Write("]\r\n     ,");
				writer.Write(joinDef.Name);
				writer.Write(".[");
				writer.Write(parentKeyField);
				writer.Write("]\r\n");
				writer.Write(fromClauseScript);
				writer.Write("\r\n   UNION ALL\r\n   SELECT\r\n      ");
				writer.Write(joinDef.Name);
				writer.Write(".[");
				writer.Write(joinDef.PrimaryKeyField);
				writer.Write("]\r\n     ,Tree._GroupID\r\n     ,Tree._Level + 1\r\n     ,");
				writer.Write(joinDef.Name);
				writer.Write(".[");
				writer.Write(keyField);
				writer.Write("]\r\n     ,");
				writer.Write(joinDef.Name);
				writer.Write(".[");
				writer.Write(parentKeyField);
				writer.Write("]\r\n   FROM ");
				writer.Write(GetJoinDefTableName());
				writer.Write(" ");
				writer.Write(joinDef.Name);
				writer.Write(" WITH(NOLOCK)\r\n   JOIN TreeCTE Tree\r\n     ON Tree.[");
				writer.Write(joinFrom);
				writer.Write("] = ");
				writer.Write(joinDef.Name);
				writer.Write(".[");
				writer.Write(joinTo);
				writer.Write("]\r\n)\r\nINSERT ");
				writer.Write(tableName);
				writer.Write(" (\r\n   _ID\r\n  ,_GroupID\r\n  ,_Level\r\n  ,[");
				writer.Write(keyField);
				writer.Write("]\r\n  ,[");
				writer.Write(parentKeyField);
				writer.Write("]\r\n)\r\nSELECT\r\n   Tree._ID\r\n  ,Tree._GroupID\r\n  ,Tree._Level\r\n  ,Tree.[");
				writer.Write(keyField);
				writer.Write("]\r\n  ,Tree.[");
				writer.Write(parentKeyField);
				writer.Write("]\r\nFROM TreeCTE Tree\r\nJOIN ");
				writer.Write(GetJoinDefTableName());
				writer.Write(" ");
				writer.Write(joinDef.Name);
				writer.Write(" WITH(NOLOCK)\r\n  ON ");
				writer.Write(joinDef.Name);
				writer.Write(".[");
				writer.Write(joinDef.PrimaryKeyField);
				writer.Write("] = Tree._ID");
				if (HasConditionGroupScript())
				{
					writer.Write("\r\nWHERE ");
					writer.Write(conditionGroupScript);
				}
				writer.Write("\r\n");
			}
			else
			{
				writer.Write("\r\n-- Init first tree level\r\nDECLARE ");
				writer.Write(elemLevel);
				writer.Write(" int\r\nSET ");
				writer.Write(elemLevel);
				writer.Write(" = 1\r\n\r\nINSERT ");
				writer.Write(tableName);
				writer.Write(" (\r\n   _ID\r\n  ,_GroupID\r\n  ,_Level\r\n  ,[");
				writer.Write(keyField);
				writer.Write("]\r\n  ,[");
				writer.Write(parentKeyField);
				writer.Write("]\r\n)\r\nSELECT DISTINCT\r\n   ");
				writer.Write(joinDef.SourceName);
				writer.Write(".[");
				writer.Write(joinDef.PrimaryKeyField);
				writer.Write("]\r\n  ,");
				writer.Write(joinDef.SourceName);
				writer.Write(".[");
				writer.Write(joinDef.DestField);
				writer.Write("]\r\n  ,1\r\n  ,");
				writer.Write(joinDef.Name);
				writer.Write(".[");
				writer.Write(keyField);
				writer.Write("]\r\n  ,");
				writer.Write(joinDef.Name);
				writer.Write(".[");
				writer.Write(parentKeyField);
				writer.Write("]\r\n");
				writer.Write(fromClauseScript);
				writer.Write("\r\n\r\n-- Expand tree\r\nWHILE @@ROWCOUNT > 0\r\nBEGIN\r\n   SET ");
				writer.Write(elemLevel);
				writer.Write(" = ");
				writer.Write(elemLevel);
				writer.Write(" + 1\r\n   INSERT ");
				writer.Write(tableName);
				writer.Write(" (\r\n      _ID\r\n     ,_GroupID\r\n     ,_Level\r\n     ,[");
				writer.Write(keyField);
				writer.Write("]\r\n     ,[");
				writer.Write(parentKeyField);
				writer.Write("]\r\n   )\r\n   SELECT\r\n      ");
				writer.Write(joinDef.Name);
				writer.Write(".[");
				writer.Write(joinDef.PrimaryKeyField);
				writer.Write("]\r\n     ,Tree._GroupID\r\n     ,");
				writer.Write(elemLevel);
				writer.Write("\r\n     ,");
				writer.Write(joinDef.Name);
				writer.Write(".[");
				writer.Write(keyField);
				writer.Write("]\r\n     ,");
				writer.Write(joinDef.Name);
				writer.Write(".[");
				writer.Write(parentKeyField);
				writer.Write("]\r\n   FROM ");
				writer.Write(GetJoinDefTableName());
				writer.Write(" ");
				writer.Write(joinDef.Name);
				writer.Write(" WITH(NOLOCK)\r\n   JOIN ");
				writer.Write(tableName);
				writer.Write(" Tree\r\n     ON Tree.[");
				writer.Write(joinFrom);
				writer.Write("] = ");
				writer.Write(joinDef.Name);
				writer.Write(".[");
				writer.Write(joinTo);
				writer.Write("]\r\n   WHERE Tree._Level = (");
				writer.Write(elemLevel);
				writer.Write(" - 1)\r\nEND\r\n\r\n");
				if (HasConditionGroupScript())
				{
					writer.Write("\r\n-- Apply conditions on tree section\r\nDELETE Tree\r\nFROM ");
					writer.Write(tableName);
					writer.Write(" Tree\r\nJOIN ");
					writer.Write(GetJoinDefTableName());
					writer.Write(" ");
					writer.Write(joinDef.Name);
					writer.Write(" WITH(NOLOCK)\r\n  ON ");
					writer.Write(joinDef.Name);
					writer.Write(".[");
					writer.Write(joinDef.PrimaryKeyField);
					writer.Write("] = Tree._ID\r\nWHERE NOT ");
					writer.Write(conditionGroupScript);
					writer.Write("\r\n");
				}
				writer.Write("\r\n");
			}
			writer.Write("\r\n\r\n");
		}

		[GeneratedCode("StencilGenerator", "1.0.0.0")]
		private void CreateDeleteKeySetCursorProc(TextWriter writer)
		{
			string procName = GetDeleteKeySetCursorProcName();

			writer.Write("\r\nIF OBJECT_ID('");
			writer.Write(procName);
			writer.Write("') IS NOT NULL\r\n    DROP PROC ");
			writer.Write(procName);
			writer.Write("\r\n\r\n--Delimiter\r\nGO\r\n\r\n-- Preparing Ids. (Guid in name is View Guid)\r\nCREATE PROCEDURE ");
			writer.Write(procName);
			writer.Write(" \r\n(\r\n  @CursorID uniqueidentifier\r\n)\r\nAS\r\nBEGIN\r\nSET NOCOUNT ON\r\n\r\nDELETE ");
			writer.Write(GetKeySetTableName());
			writer.Write(" WITH(ROWLOCK)\r\nWHERE CursorID = @CursorID\r\n\r\nDELETE ");
			writer.Write(GetKeysetSelectionTableName());
			writer.Write(" WITH(ROWLOCK)\r\nWHERE CursorID = @CursorID\r\n\r\nDELETE ");
			writer.Write(GetTableName("keyset_cursor_info"));
			writer.Write("  WITH(ROWLOCK)\r\nWHERE CursorID = @CursorID\r\n\r\nEND\r\n\r\n--Delimiter\r\nGO\r\n\r\n");
		}

		[GeneratedCode("StencilGenerator", "1.0.0.0")]
		private void CreateKeysetSelectionTable(TextWriter writer)
		{
			string selectionTableName = GetKeysetSelectionTableName();

			writer.Write("\r\n-- Guid in name is View Guid \r\nIF OBJECT_ID('");
			writer.Write(selectionTableName);
			writer.Write("') IS NOT NULL\r\n    DROP TABLE ");
			writer.Write(selectionTableName);
			writer.Write("\r\n\r\n--Delimiter    \r\nGO\r\n\r\nCREATE TABLE ");
			writer.Write(selectionTableName);
			writer.Write("\r\n(\r\n\t[CursorID] uniqueidentifier NOT NULL \r\n\t,[OldOrder] int NOT NULL\r\n");
			foreach (KeySetColumnInfo column in pkColumns)
			{
				pkColumn = column;
				writer.Write("\r\n\t,");
				writer.Write(pkColumn.KeySetColumnName);
				writer.Write(" ");
				writer.Write(GetTargetSqlType(pkColumn.SqlType));
				writer.Write(" NULL\r\n");
			}
			writer.Write("\r\n,PRIMARY KEY ([CursorID], [OldOrder])\r\n) \r\n--Delimiter\r\nGO\r\n\r\n");
		}

		[GeneratedCode("StencilGenerator", "1.0.0.0")]
		private void CreateKeySetTable(TextWriter writer)
		{
			string keySetTableName = GetKeySetTableName();

			writer.Write("\r\n-- Guid in name is View Guid \r\nIF OBJECT_ID('");
			writer.Write(keySetTableName);
			writer.Write("') IS NOT NULL\r\n    DROP TABLE ");
			writer.Write(keySetTableName);
			writer.Write("\r\n\r\nGO\r\n\r\nCREATE TABLE ");
			writer.Write(keySetTableName);
			writer.Write("\r\n(\r\n\t[CursorID] uniqueidentifier NOT NULL \r\n\t,[Order] int NOT NULL\r\n\t,[IsSelected] bit NULL\r\n");
			foreach (KeySetColumnInfo column in pkColumns)
			{
				pkColumn = column;
				writer.Write("\r\n\t,");
				writer.Write(pkColumn.KeySetColumnName);
				writer.Write(" ");
				writer.Write(GetTargetSqlType(pkColumn.SqlType));
				writer.Write(" NULL\r\n");
			}
			writer.Write("\r\n");
			foreach (KeySetDataColumnInfo column in dataColumns)
			{
				dataColumn = column;
				writer.Write("\r\n\t,");
				writer.Write(dataColumn.KeySetColumnName);
				writer.Write(" ");
				writer.Write(TypeNameToString(dataColumn.SqlType));
				writer.Write(" NULL\r\n");
			}
			writer.Write("\r\n, PRIMARY KEY ([CursorID], [Order])\r\n) \r\n\r\nGO\r\n\r\n");
		}

		[GeneratedCode("StencilGenerator", "1.0.0.0")]
		private void CreatePrepareKeySetCursorProc(TextWriter writer)
		{
			string procName = GetPrepareKeySetCursorProcName();

			writer.Write("\r\nIF OBJECT_ID('");
			writer.Write(procName);
			writer.Write("') IS NOT NULL\r\n    DROP PROC ");
			writer.Write(procName);
			writer.Write("\r\n\r\n--Delimiter\r\nGO\r\n\r\n-- Preparing Ids. (Guid in name is View Guid)\r\nCREATE PROCEDURE ");
			writer.Write(procName);
			writer.Write(" \r\n(@CursorID uniqueidentifier\r\n ,@Type int\r\n ,@SourceID uniqueidentifier\r\n ,@SessionID uniqueidentifier\r\n ,@ShowDeleted bit\r\n ");
			writer.Write(GetParametersHeaderScript());
			writer.Write("\r\n ,@ShowArchived bit = 1\r\n ,@ShowHidden bit = 0\r\n )\r\nAS\r\n BEGIN\r\n   SET NOCOUNT ON\r\n   -- ");
			writer.Write(GetBuildVersion());
			writer.Write("\r\n\r\n   DECLARE @UserID uniqueidentifier\r\n   DECLARE @LocaleID int\r\n\r\n   SELECT\r\n      @UserID = UserID\r\n     ,@LocaleID = LocaleID\r\n   FROM [dbo].[dvsys_sessions] WITH(NOLOCK)\r\n   WHERE SessionID = @SessionID\r\n\r\n");
			if (HasInstanceLimit())
			{
				writer.Write("\r\n   DECLARE @Cards TABLE (\r\n      CardID uniqueidentifier\r\n     ,HardLink bit");
				foreach (KeyValuePair<string, string> column in GetCardsColumns())
				{
					cardsColumn = column;
					writer.Write("\r\n     ,[");
					writer.Write(cardsColumn.Key);
					writer.Write("] ");
					writer.Write(cardsColumn.Value);
				}
				writer.Write("\r\n   )\r\n");
				writer.Write(GenerateInitCardsScript());
				writer.Write("\r\n");
			}
			writer.Write("\r\n\r\n");
			writer.Write(GetParametersInitScript());
			writer.Write("\r\n\r\n");
			writer.Write(GenerateHelperPrepareScript());
			writer.Write("\r\n \r\n--{-{if IsVersionLower('9.0')}-}\r\n\r\nDECLARE @tempKeyset TABLE\r\n(\r\n  [Order] int IDENTITY\r\n  ,[IsSelected] bit NULL\r\n");
			foreach (KeySetColumnInfo column in pkColumns)
			{
				pkColumn = column;
				writer.Write("\r\n  ,");
				writer.Write(pkColumn.KeySetColumnName);
				writer.Write(" ");
				writer.Write(GetTargetSqlType(pkColumn.SqlType));
				writer.Write(" NULL\r\n");
			}
			writer.Write("\r\n");
			foreach (KeySetDataColumnInfo column in dataColumns)
			{
				dataColumn = column;
				writer.Write("\r\n\t,");
				writer.Write(dataColumn.KeySetColumnName);
				writer.Write(" ");
				writer.Write(TypeNameToString(dataColumn.SqlType));
				writer.Write(" NULL\r\n");
			}
			writer.Write("\r\n)\r\n\r\nINSERT @tempKeyset\r\n");
			writer.Write(GetPrepareKeySetUnion());
			writer.Write("\r\n\r\nUPDATE @tempKeyset\r\nSET [IsSelected] = 1\r\nFROM @tempKeyset tTemp\r\nJOIN ");
			writer.Write(GetKeysetSelectionTableName());
			writer.Write(" tSelection WITH(NOLOCK)\r\nON tSelection.CursorID = @CursorID\r\n   ");
			foreach (KeySetColumnInfo column in pkColumns)
			{
				pkColumn = column;
				writer.Write("\r\n\tAND (tTemp.");
				writer.Write(pkColumn.KeySetColumnName);
				writer.Write(" = tSelection.");
				writer.Write(pkColumn.KeySetColumnName);
				writer.Write("\r\n\t\t  OR (tTemp.");
				writer.Write(pkColumn.KeySetColumnName);
				writer.Write(" IS NULL AND tSelection.");
				writer.Write(pkColumn.KeySetColumnName);
				writer.Write(" IS NULL))\r\n\t");
			}
			writer.Write("\r\n\r\nINSERT ");
			writer.Write(GetKeySetTableName());
			writer.Write(" WITH(ROWLOCK) ([CursorID], [Order], [IsSelected]\r\n");
			foreach (KeySetColumnInfo column in pkColumns)
			{
				pkColumn = column;
				writer.Write("\r\n\t,");
				writer.Write(pkColumn.KeySetColumnName);
				writer.Write(" \r\n");
			}
			writer.Write("\r\n");
			foreach (KeySetDataColumnInfo column in dataColumns)
			{
				dataColumn = column;
				writer.Write("\r\n\t,");
				writer.Write(dataColumn.KeySetColumnName);
				writer.Write(" \r\n");
			}
			writer.Write("\r\n)\r\nSELECT @CursorID, [Order], [IsSelected]\r\n");
			foreach (KeySetColumnInfo column in pkColumns)
			{
				pkColumn = column;
				writer.Write("\r\n\t,tTemp.");
				writer.Write(pkColumn.KeySetColumnName);
				writer.Write(" \r\n");
			}
			writer.Write("\r\n");
			foreach (KeySetDataColumnInfo column in dataColumns)
			{
				dataColumn = column;
				writer.Write("\r\n  ,tTemp.");
				writer.Write(dataColumn.KeySetColumnName);
				writer.Write(" \r\n");
			}
			writer.Write("\r\nFROM @tempKeyset tTemp\r\n\r\n\r\nEND\r\n\r\n--Delimiter\r\nGO\r\n \r\n");
		}

		[GeneratedCode("StencilGenerator", "1.0.0.0")]
		private void CreateUseKeySetCursorProc(TextWriter writer)
		{
			string procName = GetUseKeySetCursorProcName();

			writer.Write("\r\nIF OBJECT_ID('");
			writer.Write(procName);
			writer.Write("') IS NOT NULL\r\n    DROP PROC ");
			writer.Write(procName);
			writer.Write("\r\n\r\n--Delimiter\r\nGO\r\n\r\n-- View procedure\r\nCREATE PROCEDURE ");
			writer.Write(procName);
			writer.Write(" \r\n(@SessionID uniqueidentifier \r\n ,@CursorID uniqueidentifier \r\n ,@Min int \r\n ,@Max int\r\n )\r\nAS\r\n BEGIN\r\n SET NOCOUNT ON\r\n  -- ");
			writer.Write(GetBuildVersion());
			writer.Write("\r\n  \r\n   DECLARE @UserID uniqueidentifier\r\n   DECLARE @LocaleID int\r\n\r\n   SELECT\r\n      @UserID = UserID\r\n     ,@LocaleID = LocaleID\r\n   FROM [dbo].[dvsys_sessions] WITH(NOLOCK)\r\n   WHERE SessionID = @SessionID\r\n\r\nDECLARE @KeySet TABLE\r\n(\r\n[IsSelected] bit NULL\r\n,[Order] int NOT NULL\r\n");
			foreach (KeySetColumnInfo column in pkColumns)
			{
				pkColumn = column;
				writer.Write("\r\n\t,");
				writer.Write(pkColumn.KeySetColumnName);
				writer.Write(" ");
				writer.Write(GetTargetSqlType(pkColumn.SqlType));
				writer.Write(" NULL\r\n");
			}
			writer.Write("\t\r\n");
			foreach (KeySetDataColumnInfo column in dataColumns)
			{
				dataColumn = column;
				writer.Write("\r\n\t,");
				writer.Write(dataColumn.KeySetColumnName);
				writer.Write(" ");
				writer.Write(TypeNameToString(dataColumn.SqlType));
				writer.Write(" NULL\r\n");
			}
			writer.Write("\r\n)\r\n\r\nINSERT @KeySet (\r\n[IsSelected]\r\n,[Order]\r\n");
			foreach (KeySetColumnInfo column in pkColumns)
			{
				pkColumn = column;
				writer.Write("\r\n\t,");
				writer.Write(pkColumn.KeySetColumnName);
				writer.Write(" \r\n");
			}
			writer.Write("\r\n");
			foreach (KeySetDataColumnInfo column in dataColumns)
			{
				dataColumn = column;
				writer.Write("\r\n\t,");
				writer.Write(dataColumn.KeySetColumnName);
				writer.Write(" \r\n");
			}
			writer.Write("\r\n)\r\nSELECT [IsSelected]\r\n,[Order]\r\n");
			foreach (KeySetColumnInfo column in pkColumns)
			{
				pkColumn = column;
				writer.Write("\r\n\t,");
				writer.Write(pkColumn.KeySetColumnName);
				writer.Write(" \r\n");
			}
			writer.Write("\r\n");
			foreach (KeySetDataColumnInfo column in dataColumns)
			{
				dataColumn = column;
				writer.Write("\r\n\t,");
				writer.Write(dataColumn.KeySetColumnName);
				writer.Write("\r\n");
			}
			writer.Write("\r\nFROM ");
			writer.Write(GetKeySetTableName());
			writer.Write(" WITH(NOLOCK)\r\nWHERE CursorID = @CursorID AND [Order] BETWEEN @Min AND @Max\r\n\r\n");
			writer.Write(GenerateHelperUseScript());
			writer.Write("\r\n\r\n");
			writer.Write(GetUseKeySetUnion());
			writer.Write("\r\n \r\nEND\r\n\r\n--Delimiter\r\nGO\r\n\r\n");
		}

		[GeneratedCode("StencilGenerator", "1.0.0.0")]
		private void fetch_selection(TextWriter writer)
		{
			string procName = GetFetchSelectionProcName();

			writer.Write("\r\nIF OBJECT_ID('");
			writer.Write(procName);
			writer.Write("') IS NOT NULL\r\n    DROP PROC ");
			writer.Write(procName);
			writer.Write("\r\n\r\n--Delimiter\r\nGO\r\n\r\nCREATE PROCEDURE ");
			writer.Write(procName);
			writer.Write("\r\n( @NewCursorID uniqueidentifier \r\n  ,@OldCursorID uniqueidentifier)\r\nAS\r\nBEGIN\r\n\r\n -- get old keyset name\r\n DECLARE @OldKeysetTableName sysname\r\n\r\n SELECT @OldKeysetTableName = tCursorInfo.KeysetTableName\r\n FROM ");
			writer.Write(GetTableName("keyset_cursor_info"));
			writer.Write(" tCursorInfo WITH(NOLOCK)\r\n WHERE tCursorInfo.CursorID = @OldCursorID\r\n \r\n --clear old fetched data\r\n DELETE FROM ");
			writer.Write(GetKeysetSelectionTableName());
			writer.Write(" WITH(ROWLOCK)\r\n WHERE CursorID = @NewCursorID\r\n\r\n DECLARE @Script nvarchar(4000)\r\n \r\n SET @Script =\r\n N'INSERT ");
			writer.Write(GetKeysetSelectionTableName());
			writer.Write(" WITH(ROWLOCK) \r\n SELECT @NewCursorID, tSelection.[Order] \r\n ");
			foreach (KeySetColumnInfo column in pkColumns)
			{
				pkColumn = column;
				writer.Write("\r\n\t, tOldKeyset.");
				writer.Write(pkColumn.KeySetColumnName);
				writer.Write(" \r\n ");
			}
			writer.Write("\r\n FROM '+ @OldKeysetTableName + N' tOldKeyset WITH(NOLOCK)\r\n JOIN #ViewSelection tSelection ON tSelection.[Order] = tOldKeyset.[Order]\r\n WHERE tOldKeyset.CursorID = @OldCursorID'\r\n\r\n EXEC [dbo].[sp_executesql] @Script, N'@NewCursorID uniqueidentifier, @OldCursorID uniqueidentifier', @NewCursorID ,@OldCursorID\r\n\r\nEND\r\n--Delimiter\r\nGO");
		}

		[GeneratedCode("StencilGenerator", "1.0.0.0")]
		private void get_card_data_simple(TextWriter writer)
		{
			writer.Write(
				"\r\n\r\n    SELECT\r\n        @ShowDeleted = CASE WHEN @Type = 3 THEN 1 ELSE @ShowDeleted END -- Turn On for Deleted source\r\n" +
				"    FROM [dbo].[dvsys_sessions] WITH(NOLOCK)\r\n" +
				"    WHERE SessionID = @SessionID\r\n\r\n" +
				"IF @Type = 0 -- Folder\r\n" +
				"BEGIN\r\n" +
				" INSERT @Cards (CardID, RowID, HardLink)\r\n" +
				" SELECT tInst.[InstanceID] _InstanceID\r\n" +
				"       ,Shortcut.RowID _ShortcutID\r\n" +
				"       ,CASE WHEN Shortcut.[HardCardID] IS NULL THEN 0 ELSE 1 END _HardLink\r\n" +
				"FROM [dbo].[dvtable_{eb1d77dd-45bd-4a5e-82a7-a0e3b1eb1d74}] Shortcut WITH(NOLOCK) \r\n" +
				"JOIN [dbo].[dvsys_instances] tInst WITH(NOLOCK) ON tInst.[InstanceID] = ISNULL(Shortcut.[HardCardID],Shortcut.[CardID])\r\n" +
				"JOIN dvsys_carddefs tTypes WITH(NOLOCK) ON tTypes.CardTypeID = tInst.CardTypeID  \r\n" +
				"WHERE Shortcut.ParentRowID = @SourceID \r\n" +
				"  AND (ISNULL(tInst.ArchiveState, 0) = 0)\r\n" +
				"  AND ((ISNULL(Shortcut.Deleted, 0) = 0 AND ISNULL(tInst.Deleted, 0) = 0) OR (@ShowDeleted = 1))\r\n" +
				"  AND (Shortcut.[HardCardID] IS NOT NULL OR Shortcut.CardID IS NOT NULL)\r\n\r\n" +
				"END\r\n" +
				"ELSE IF @Type = 1   -- Card type\r\n" +
				"BEGIN\r\n" +
				" INSERT @Cards (CardID, RowID, HardLink)\r\n" +
				" SELECT tInst.InstanceID _InstanceID\r\n" +
				"       ,NULL _ShortcutID\r\n" +
				"       ,NULL _HardLink\r\n" +
				"FROM dvsys_instances tInst WITH(NOLOCK) \r\n" +
				"JOIN dvsys_carddefs tTypes WITH(NOLOCK) ON tTypes.CardTypeID = tInst.CardTypeID \r\n" +
				"WHERE tInst.CardTypeID = @SourceID\r\n" +
				"  AND (ISNULL(tInst.ArchiveState, 0) = 0)\r\n" +
				"  AND (ISNULL(tInst.Deleted, 0) = 0 OR (@ShowDeleted = 1))\r\n\r\n" +
				"END\r\n" +
				"ELSE IF @Type = 3   -- Deleted cards\r\n" +
				"BEGIN\r\n" +
				"INSERT @Cards (CardID, RowID, HardLink)\r\n" +
				"SELECT tInst.InstanceID _InstanceID\r\n" +
				"       ,NULL _ShortcutID\r\n" +
				"       ,NULL _HardLink\r\n" +
				"FROM dvsys_instances tInst WITH(NOLOCK) \r\n" +
				"JOIN dvsys_carddefs tTypes WITH(NOLOCK) ON tTypes.CardTypeID = tInst.CardTypeID \r\n" +
				"WHERE tInst.Deleted = 1\r\n" +
				"  AND (ISNULL(tInst.ArchiveState, 0) = 0) \r\n" +
				"  AND (ISNULL(tInst.Deleted, 0) = 0 OR (@ShowDeleted = 1))\r\n\r\n" +
				"END\r\n" +
				"ELSE IF @Type IN (2,4)   -- Search results\r\n" +
				"BEGIN\r\n" +
				"INSERT @Cards (CardID, RowID, HardLink)\r\n" +
				" SELECT tSearchResult.CardID _InstanceID \r\n" +
				"       ,NULL _ShortcutID\r\n" +
				"       ,NULL _HardLink   \r\n" +
				"FROM dvsys_search_results tSearchResult WITH(NOLOCK)\r\n" +
				"JOIN dvsys_instances tInst WITH(NOLOCK) ON tInst.InstanceID = tSearchResult.CardID\r\n" +
				"JOIN dvsys_carddefs tTypes WITH(NOLOCK) ON tTypes.CardTypeID = tInst.CardTypeID \r\n" +
				"WHERE\r\n" +
				"  tSearchResult.ParentID = @SourceID AND tSearchResult.SessionID = @SessionID\r\n" +
				"  AND (ISNULL(tInst.ArchiveState, 0) = 0)\r\n" +
				"  AND (ISNULL(tInst.Deleted, 0) = 0 OR (@ShowDeleted = 1))\r\n\r\n" +
				"END\r\n" +
				"ELSE IF @Type = 8 -- card instance\r\n" +
				"BEGIN\r\n\r\n" +
				" INSERT @Cards (CardID, RowID, HardLink)\r\n" +
				" VALUES (@SourceID, NULL, NULL)\r\n\r\n" +
				"END\r\n\r\n");
			if (HasShortcutFields())
			{
				writer.Write("\r\nUPDATE tCards\r\nSET ");
				writer.Write(UpdateShortcutFields());
				writer.Write("\r\nFROM @Cards tCards\r\nJOIN [dbo].[dvtable_{eb1d77dd-45bd-4a5e-82a7-a0e3b1eb1d74}] Shortcut WITH(NOLOCK) ON tCards.RowID = Shortcut.RowID\r\n");
			}
			writer.Write("\r\n\r\n\r\n");
		}

		[GeneratedCode("StencilGenerator", "1.0.0.0")]
		private void keyset_get_sdids(TextWriter writer)
		{
			string procName = GetKeySet_GetSdids();

			writer.Write("\r\nIF OBJECT_ID('");
			writer.Write(procName);
			writer.Write("') IS NOT NULL\r\n    DROP PROC ");
			writer.Write(procName);
			writer.Write("\r\n\r\n--Delimiter\r\nGO\r\n\r\nCREATE PROCEDURE ");
			writer.Write(procName);
			writer.Write("\r\n(@CursorID uniqueidentifier)\r\nAS\r\nBEGIN\r\n\r\nSET NOCOUNT ON\r\n\r\nSELECT [Order], [InstanceID], [_SDID] ,[IsSelected]\r\nFROM ");
			writer.Write(GetKeySetTableName());
			writer.Write(" WITH(NOLOCK)\r\nWHERE [CursorID] = @CursorID \r\nORDER BY [Order]\r\n\r\nEND\r\n--Delimiter\r\nGO\r\n\r\n");
		}

		[GeneratedCode("StencilGenerator", "1.0.0.0")]
		private void keyset_set_order(TextWriter writer)
		{
			string procName = GetKeySet_SetOrderName();

			writer.Write("\r\nIF OBJECT_ID('");
			writer.Write(procName);
			writer.Write("') IS NOT NULL\r\n    DROP PROC ");
			writer.Write(procName);
			writer.Write("\r\n\r\n--Delimiter\r\nGO\r\n\r\nCREATE PROCEDURE ");
			writer.Write(procName);
			writer.Write("\r\n(@CursorID uniqueidentifier)\r\nAS\r\nBEGIN\r\nSET NOCOUNT ON\r\n");
			if (IsVersionLower("9.0"))
			{
				writer.Write("\r\n\r\nDELETE tKeyset WITH(ROWLOCK)\r\nFROM ");
				writer.Write(GetKeySetTableName());
				writer.Write(" tKeyset\r\nJOIN #KeysetHelperTable tHelper ON tHelper.[Order] = tKeyset.[Order]\r\nWHERE tKeyset.CursorID = @CursorID\r\n\r\nDECLARE @ReorderTable TABLE\r\n(\r\n [NewOrder] int IDENTITY,\r\n [OldOrder] int\r\n)\r\n\r\nINSERT @ReorderTable (OldOrder)\r\nSELECT [Order]\r\nFROM ");
				writer.Write(GetKeySetTableName());
				writer.Write(" tKeyset WITH(NOLOCK)\r\nWHERE tKeyset.CursorID = @CursorID\r\n\r\nUPDATE tKeyset WITH(ROWLOCK)\r\nSET [Order] = tReorder.[NewOrder]\r\nFROM ");
				writer.Write(GetKeySetTableName());
				writer.Write("  tKeyset\r\nJOIN @ReorderTable tReorder ON tReorder.[OldOrder] = tKeyset.[Order]\r\nWHERE tKeyset.CursorID = @CursorID\r\n\r\n");
			}
			else
			{
				writer.Write("\r\n\r\nUPDATE tKeyset WITH(ROWLOCK)\r\nSET [Order] = ISNULL(Numbered.NewOrder, -tKeyset.[Order])\r\nFROM ");
				writer.Write(GetKeySetTableName());
				writer.Write("  tKeyset\r\nLEFT JOIN\r\n(\r\n\tSELECT -- rows that passed security check\r\n\t\tCursorID\r\n       ,tKeyset1.[Order]\r\n\t   ,ROW_NUMBER() OVER(ORDER BY tKeyset1.[Order] ASC) [NewOrder]\r\n    FROM ");
				writer.Write(GetKeySetTableName());
				writer.Write(" tKeyset1\r\n    LEFT JOIN #KeysetHelperTable tHelper ON tHelper.[Order] = tKeyset1.[Order]\r\n\tWHERE CursorID = @CursorID AND tHelper.[Order] IS NULL\r\n) Numbered ON (Numbered.CursorID = tKeyset.CursorID AND Numbered.[Order] = tKeyset.[Order])\r\nWHERE tKeyset.CursorID = @CursorID\r\n\r\n");
			}
			writer.Write("\r\n\r\nEND\r\n\r\n--Delimiter\r\nGO\r\n\r\n");
		}
	}
}
