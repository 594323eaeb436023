/*
 * Writes Microsoft SQL Server scripts for a `DbModel` by walking its schemas as a
 * `DbObjectVisitor`. Each public entry point stores the target writer and creates the name table
 * and helper generators on first use. For every schema, tables, views, functions and procedures
 * are visited in a fixed order. Their text is built in buffer writers and copied to the target
 * writer once each object is complete. Foreign keys are held back and written at the end of the
 * schema. The `cardId` filter limits output to objects tied to one card, and `inlineTable` reuses
 * the table-visiting code to write a function's returned table columns.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text;
using CalleFen.Platform.Data.Metadata.CardModel;
using CalleFen.Platform.Data.Metadata.DatabaseModel;
using CalleFen.Platform.Data.Scripting.Database.Platform;
using CalleFen.Platform.Data.Scripting.Database.SecurityReport;
using CalleFen.Platform.Data.Scripting.Database;
using CalleFen.Platform.Data.Scripting.Database.User;
using CalleFen.Platform.Data.Scripting.Database.Workflow;

namespace CalleFen.Platform.Data.Scripting
{
	internal sealed class MsSqlScriptGenerator : DbObjectVisitor, ISqlScriptGenerator
	{
		/// <summary>
		/// `sqlWriter` holds one view, procedure or function at a time. It is cleared before each
		/// one and copied to `writer` when that object is finished.
		/// </summary>
		private readonly MsSqlOptions options;
		private readonly MsSqlWriter sqlWriter;
		/// <summary>
		/// `tableWriter` holds the CREATE TABLE text, or the column list of a function's result
		/// table. `tableObjectsWriter` holds that table's non-foreign-key constraints and indexes.
		/// </summary>
		private readonly MsSqlWriter tableWriter;
		private readonly MsSqlWriter tableObjectsWriter;
		/// <summary>
		/// Gathers every foreign key of the current schema. It is cleared when a schema starts and
		/// written when the schema ends.
		/// </summary>
		private readonly MsSqlWriter foreignKeyWriter;

		/// <summary>
		/// Set by every public entry method before any visiting, and read by all visit methods.
		/// </summary>
		private TextWriter writer;
		/// <summary>
		/// Stays null until `InitGenerators` runs; the visit methods rely on it and on the five
		/// helper generators being set.
		/// </summary>
		private DbNameTable nameTable;
		private DbModel model;

		/// <summary>
		/// Current-object state shared between a `PreVisit` and the later calls for that object's
		/// columns, constraints, parameters and result.
		/// </summary>
		private DbTable currentTable;
		private DbFunction currentFunction;
		private bool firstColumn;
		private bool firstParameter;
		/// <summary>
		/// True while a function's table result is being visited. Its table is then written as a
		/// column list inside the function, not as a standalone CREATE TABLE.
		/// </summary>
		private bool inlineTable;

		private PlatformScriptGenerator platformScriptGenerator;
		private SystemScriptGenerator systemScriptGenerator;
		private UserScriptGenerator userScriptGenerator;
		private WorkflowScriptGenerator workflowScriptGenerator;
		private SecurityReportScriptGenerator securityReportScriptGenerator;

		/// <summary>
		/// `Guid.Empty` means no card filter. `GenerateCardScript` sets it only for the length of
		/// one script.
		/// </summary>
		private Guid cardId;

		public MsSqlScriptGenerator(DbModel model, MsSqlOptions options)
		{
			if (model == null)
				throw Error.ArgumentNull("model");
			if (options == null)
				throw Error.ArgumentNull("options");

			this.model = model;
			this.options = options;
			sqlWriter = new MsSqlWriter();
			tableWriter = new MsSqlWriter();
			tableObjectsWriter = new MsSqlWriter();
			foreignKeyWriter = new MsSqlWriter();
			cardId = Guid.Empty;
		}

		/// <summary>
		/// "System" and "Reports" always come first. With `includeLibrarySchemas`, every other
		/// model schema follows in model order, and a name already listed is not added again.
		/// </summary>
		public void GenerateDatabaseScript(TextWriter writer, bool includeLibrarySchemas)
		{
			if (writer == null)
				throw Error.ArgumentNull("writer");

			this.writer = writer;
				
			var schemaNames = new List<string>();
			schemaNames.Add("System");
			schemaNames.Add("Reports");

			if (includeLibrarySchemas)
				foreach (DbSchema schema in model.Schemas)
					if (!schemaNames.Contains(schema.Name))
						schemaNames.Add(schema.Name);

			GenerateScript(true, schemaNames.ToArray());
		}

		public void GenerateSchemaScript(TextWriter writer, string schemaName)
		{
			if (writer == null)
				throw Error.ArgumentNull("writer");

			this.writer = writer;

			// `createDatabase` is false, so no database start, file groups or database end are
			// written.
			GenerateScript(false, schemaName);
		}

		public void GenerateCardScript(TextWriter writer, string schemaName, Card card)
		{
			if (writer == null)
				throw Error.ArgumentNull("writer");
			if (card == null)
				throw Error.ArgumentNull("card");

			this.writer = writer;
			cardId = card.Id;
			GenerateScript(false, schemaName);
			cardId = Guid.Empty;
		}

		public void GenerateJobs(TextWriter writer)
		{
			if (writer == null)
				throw Error.ArgumentNull("writer");

			this.writer = writer;
			// `InitGenerators` must run before any helper generator field is used.
			InitGenerators();
			systemScriptGenerator.GenerateSystemJobs(writer);
		}

		public void GenerateFullTextScript(TextWriter writer, ScriptMode mode, CardLibrary library)
		{
			if (writer == null)
				throw Error.ArgumentNull("writer");
			if (library == null)
				throw Error.ArgumentNull("library");

			this.writer = writer;
			InitGenerators();

			// Any mode other than `Create` or `Delete` throws `ArgumentException`.
			switch (mode)
			{
				case ScriptMode.Create:
					userScriptGenerator.CreateLibraryFT(writer, library);
					break;
				case ScriptMode.Delete:
					userScriptGenerator.DeleteLibraryFT(writer, library);
					break;
				default:
					throw new ArgumentException("mode");
			}
		}

		public void GenerateFullTextScript(TextWriter writer, ScriptMode mode, CardSection section)
		{
			if (writer == null)
				throw Error.ArgumentNull("writer");
			if (section == null)
				throw Error.ArgumentNull("section");

			this.writer = writer;
			InitGenerators();

			switch (mode)
			{
				case ScriptMode.Create:
					userScriptGenerator.CreateSectionFT(writer, section);
					break;
				case ScriptMode.Delete:
					userScriptGenerator.DeleteSectionFT(writer, section);
					break;
				default:
					throw new ArgumentException("mode");
			}
		}

		public void GenerateFullTextScript(TextWriter writer, ScriptMode mode)
		{
			if (writer == null)
				throw Error.ArgumentNull("writer");

			this.writer = writer;
			InitGenerators();

			switch (mode)
			{
				case ScriptMode.Create:
					systemScriptGenerator.CreateSystemFT(writer);
					break;
				case ScriptMode.Delete:
					systemScriptGenerator.DeleteSystemFT(writer);
					break;
				default:
					throw new ArgumentException("mode");
			}
		}

		#region IDbObjectVisitor implementation

		/// <summary>
		/// Drives the whole schema from here. It calls `Visit(schema)` directly and returns false,
		/// so the schema's children and its closing step are not started again by the traversal.
		/// </summary>
		public override bool PreVisit(DbSchema schema)
		{
			foreignKeyWriter.Clear();

			if (schema.Name != "System" && schema.Name != "Reports")
				userScriptGenerator.GenerateLibraryScriptStart(writer, schema);

			// The four `help_drop_*` procedures are written before the tables. The second loop
			// below writes every other procedure after the functions.
			foreach (DbProcedure procedure in schema.Procedures)
				if (procedure.Name == "help_drop_statistics" ||
				    procedure.Name == "help_drop_constraints" ||
				    procedure.Name == "help_drop_indexes" ||
				    procedure.Name == "help_drop_triggers")
					procedure.Accept(this);

			schema.Tables.Accept(this);
			schema.Views.Accept(this);
			schema.Functions.Accept(this);

			foreach (DbProcedure procedure in schema.Procedures)
				if (procedure.Name != "help_drop_statistics" &&
				    procedure.Name != "help_drop_constraints" &&
				    procedure.Name != "help_drop_indexes" &&
				    procedure.Name != "help_drop_triggers")
					procedure.Accept(this);

			Visit(schema);
			return false;
		}

		/// <summary>
		/// The foreign keys are emitted after every table of this schema has been written. Then the
		/// library end, or the extra System or Platform script, is added.
		/// </summary>
		public override void Visit(DbSchema schema)
		{
			writer.Write(foreignKeyWriter);

			if (schema.Name != "System" && schema.Name != "Reports")
				userScriptGenerator.GenerateLibraryScriptEnd(writer, schema);

			if (schema.Name == "System")
				systemScriptGenerator.GenerateSystemScript(writer);
			else if (schema.Name == "Platform")
				platformScriptGenerator.GeneratePlatformScript(writer);
		}

		/// <summary>
		/// For a function's result table (`inlineTable`), the card filter, the update script, the
		/// header and the CREATE TABLE start are skipped. Only the column list is opened.
		/// </summary>
		public override bool PreVisit(DbTable table)
		{
			if (!inlineTable && !MustGenerate(table))
				return false;

			tableWriter.Clear();
			tableObjectsWriter.Clear();

			if (!inlineTable)
			{
				string tableName = nameTable.GetFullName(table);
				systemScriptGenerator.GenerateTableUpdateScript(writer, table);
				tableWriter.WriteTableHeader(tableName);
				tableWriter.WriteCreateTableStart(tableName);
			}

			tableWriter.WriteColumnsDeclarationStart();

			currentTable = table;
			firstColumn = true;
			return true;
		}

		/// <summary>
		/// In inline mode the column list is left in `tableWriter`, and
		/// `Visit(DbFunctionTableResult)` copies it into the function text.
		/// </summary>
		public override void Visit(DbTable table)
		{
			if (!inlineTable)
			{
				tableWriter.WriteColumnsDeclarationEnd();
				tableWriter.WriteTableOptions(table.FileGroup, table.BlobFileGroup);
				tableWriter.WriteCreateTableEnd();
				tableWriter.WriteStatementsDelimiter();
				tableObjectsWriter.WriteStatementsDelimiter();

				writer.Write(tableWriter);
				writer.Write(tableObjectsWriter);
			}
			else
				tableWriter.Write(Environment.NewLine);
		}

		/// <summary>
		/// A delimiter goes before every column except the first; `firstColumn` is reset by
		/// `PreVisit(DbTable)`.
		/// </summary>
		public override void Visit(DbTableColumn column)
		{
			if (!firstColumn)
				tableWriter.WriteColumnsDelimiter();
			firstColumn = false;
			tableWriter.WriteColumnDeclaration(nameTable.GetName(column),
				MsSqlTypeName.Create(column, options),
				(column.Modifiers & DbTableColumnModifiers.Identity) != 0,
				(column.Modifiers & DbTableColumnModifiers.RowGuid) != 0,
				column.Nullable);
		}

		/// <summary>
		/// Shared start called by each constraint subtype through `base.Visit`. A foreign key
		/// always opens its ALTER TABLE in `foreignKeyWriter`, even inline. Other constraints get
		/// an ALTER TABLE only outside inline mode.
		/// </summary>
		public override void Visit(DbTableConstraint constraint)
		{
			if (!inlineTable && !(constraint is DbTableForeignKeyConstraint))
				tableObjectsWriter.WriteAlterTableAddConstraintStart(nameTable.GetFullName(currentTable), nameTable.GetFullName(constraint), nameTable.GetName(constraint));
			
			if (constraint is DbTableForeignKeyConstraint)
				foreignKeyWriter.WriteAlterTableAddConstraintStart(nameTable.GetFullName(currentTable), nameTable.GetFullName(constraint), nameTable.GetName(constraint));
		}

		/// <summary>
		/// Inside a function's result table the constraint clause is written bare, with no ALTER
		/// TABLE start or end.
		/// </summary>
		public override void Visit(DbTableUniqueConstraint constraint)
		{
			base.Visit(constraint);

			string[] columns;
			bool[] sortOrders;
			GetIndexColumnInfo(constraint.Columns, out columns, out sortOrders);
			tableObjectsWriter.WriteUniqueConstraint(constraint.PrimaryKey, constraint.Clustered, columns, sortOrders);

			if (!inlineTable)
				tableObjectsWriter.WriteAlterTableAddConstraintEnd();
		}

		public override void Visit(DbTableForeignKeyConstraint constraint)
		{
			base.Visit(constraint);

			// The target column is looked up in the name table, and its owning table supplies the
			// referenced table name.
			DbTableColumn targetColumn = nameTable.GetObject<DbTableColumn>(constraint.TargetColumn);
			DbTable targetTable = targetColumn.GetParent<DbTable>(true);
			foreignKeyWriter.WriteForeignKeyConstraint(
					nameTable.GetName(DbQualifiedName.Create(currentTable.GetQualifiedName(), constraint.SourceColumn)),
					nameTable.GetFullName(targetTable),
					nameTable.GetName(constraint.TargetColumn),
					GetForeignKeyAction(constraint.OnDeleteAction),
					GetForeignKeyAction(constraint.OnUpdateAction));

			if (!inlineTable)
				foreignKeyWriter.WriteAlterTableAddConstraintEnd();
		}

		public override void Visit(DbTableCheckConstraint constraint)
		{
			base.Visit(constraint);

			tableObjectsWriter.WriteCheckConstraint(GetBody(constraint, constraint.Name, constraint.Expression));

			if (!inlineTable)
				tableObjectsWriter.WriteAlterTableAddConstraintEnd();
		}

		public override void Visit(DbTableDefaultConstraint constraint)
		{
			base.Visit(constraint);

			tableObjectsWriter.WriteDefaultConstraint(
				nameTable.GetName(DbQualifiedName.Create(currentTable.GetQualifiedName(), constraint.Column)),
				GetBody(constraint, constraint.Name, constraint.Expression));

			if (!inlineTable)
				tableObjectsWriter.WriteAlterTableAddConstraintEnd();
		}

		/// <summary>
		/// Indexes are written only for standalone tables; they are dropped for a function's result
		/// table.
		/// </summary>
		public override void Visit(DbTableIndex index)
		{
			if (!inlineTable)
			{
				string[] columns;
				bool[] sortOrders;
				GetIndexColumnInfo(index.Columns, out columns, out sortOrders);
				tableObjectsWriter.WriteCreateIndex(nameTable.GetName(index), nameTable.GetFullName(currentTable), index.Unique, index.Clustered, columns, sortOrders);
			}
		}

		public override bool PreVisit(DbView view)
		{
			return MustGenerate(view);
		}

		public override void Visit(DbView view)
		{
			sqlWriter.Clear();

			string viewName = nameTable.GetFullName(view);
			sqlWriter.WriteViewHeader(viewName);
			sqlWriter.WriteCreateView(viewName);
			sqlWriter.Write(GetBody(view, view.Name, view.Body));
			sqlWriter.WriteStatementsDelimiter();
			writer.Write(sqlWriter);
		}

		public override bool PreVisit(DbProcedure procedure)
		{
			if (!MustGenerate(procedure))
				return false;

			sqlWriter.Clear();

			string procedureName = nameTable.GetFullName(procedure);
			sqlWriter.WriteProcedureHeader(procedureName);
			sqlWriter.WriteCreateProcedure(procedureName);
			
			if (procedure.Parameters.Count > 0)
				sqlWriter.WriteParametersDeclarationStart();

			firstParameter = true;
			return true;
		}

		public override void Visit(DbProcedure procedure)
		{
			if (procedure.Parameters.Count > 0)
				sqlWriter.WriteParametersDeclarationEnd();

			// Encryption is requested only when `options.UseEncryption` is set and the procedure
			// does not set `NotEncrypt`.
			sqlWriter.WriteProcedureOptions(!procedure.NotEncrypt && options.UseEncryption);
			sqlWriter.WriteLine("AS");
			sqlWriter.Write(GetBody(procedure, procedure.Name, procedure.Body));
			sqlWriter.WriteStatementsDelimiter();

			writer.Write(sqlWriter);
		}

		public override bool PreVisit(DbFunction function)
		{
			if (!MustGenerate(function))
				return false;

			sqlWriter.Clear();

			string functionName = nameTable.GetFullName(function);
			sqlWriter.WriteFunctionHeader(functionName);
			sqlWriter.WriteCreateFunction(functionName);
			
			if (function.Parameters.Count > 0)
				sqlWriter.WriteParametersDeclarationStart();

			firstParameter = true;
			currentFunction = function;
			return true;
		}

		/// <summary>
		/// When the function returned a table, the column list is closed first. `inlineTable` is
		/// then cleared so later tables are written standalone again.
		/// </summary>
		public override void Visit(DbFunction function)
		{
			if (inlineTable)
				sqlWriter.WriteColumnsDeclarationEnd();

			sqlWriter.WriteFunctionOptions(!function.NotEncrypt && options.UseEncryption);
			sqlWriter.WriteLine("AS");
			sqlWriter.Write(GetBody(function, function.Name, function.Body));
			sqlWriter.WriteStatementsDelimiter();

			inlineTable = false;
			writer.Write(sqlWriter);
		}

		/// <summary>
		/// The parameter list of a function is closed here, not in `Visit(DbFunction)`, because
		/// RETURNS follows the parameters. It relies on `currentFunction` set in
		/// `PreVisit(DbFunction)`.
		/// </summary>
		public override bool PreVisit(DbFunctionScalarResult scalarResult)
		{
			if (currentFunction.Parameters.Count > 0)
				sqlWriter.WriteParametersDeclarationEnd();
			sqlWriter.WriteReturnsScalar(MsSqlTypeName.Create(scalarResult, options));
			return true;
		}

		/// <summary>
		/// Turns on inline mode, so the result table's visits fill `tableWriter` with columns only.
		/// </summary>
		public override bool PreVisit(DbFunctionTableResult tableResult)
		{
			if (currentFunction.Parameters.Count > 0)
				sqlWriter.WriteParametersDeclarationEnd();
			sqlWriter.WriteReturnsTable(nameTable.GetName(tableResult.Table));
			inlineTable = true;
			return true;
		}

		/// <summary>
		/// Copies the buffered column list and constraint clauses into the function text after
		/// RETURNS.
		/// </summary>
		public override void Visit(DbFunctionTableResult tableResult)
		{
			sqlWriter.Write(tableWriter);
			sqlWriter.Write(tableObjectsWriter);
		}

		/// <summary>
		/// Procedure and function parameters share `firstParameter`, which is reset in each
		/// `PreVisit`.
		/// </summary>
		public override void Visit(DbParameter parameter)
		{
			if (!firstParameter)
				sqlWriter.WriteColumnsDelimiter();
			firstParameter = false;
			sqlWriter.WriteParameterDeclaration(nameTable.GetName(parameter), MsSqlTypeName.Create(parameter, options), parameter.Direction == DbParameterDirection.Out, parameter.DefaultValue);
		}
		#endregion

		#region Private utilities
		private bool MustGenerate(DbProcedure proc)
		{
			if (cardId == Guid.Empty)
				return true;

			// Objects that are not tied to a card are skipped when a card filter is active. The
			// cast of a null entry gives a null card.
			object userData = proc.UserData[typeof(Card)];
			Card card = (Card) userData;
			return card != null && card.Id == cardId;
		}

		private bool MustGenerate(DbFunction func)
		{
			if (cardId == Guid.Empty)
				return true;

			object userData = func.UserData[typeof(Card)];
			Card card = (Card) userData;
			return card != null && card.Id == cardId;
		}

		private bool MustGenerate(DbView view)
		{
			if (cardId == Guid.Empty)
				return true;

			object userData = view.UserData[typeof(Card)];
			Card card = (Card) userData;
			return card != null && card.Id == cardId;
		}

		/// <summary>
		/// A table is tied to a card through its `SectionTable` user data. The section's parent
		/// card is compared with `cardId`.
		/// </summary>
		private bool MustGenerate(DbTable table)
		{
			if (cardId == Guid.Empty)
				return true;

			object userData = table.UserData[typeof(SectionTable)];
			CardSection section = ((SectionTable)userData).Section;
			Card card = section.GetParent<Card>();
			return card.Id == cardId;
		}

		/// <summary>
		/// Name generation over the whole model runs once per instance; later calls reuse the same
		/// name table and generators.
		/// </summary>
		private void InitGenerators()
		{
			if (nameTable == null)
			{
				var nameGenerator = new MsSqlNameGenerator(options);
				nameGenerator.Generate(model);
				nameTable = nameGenerator.NameTable;

				platformScriptGenerator = new PlatformScriptGenerator(options, nameTable);
				systemScriptGenerator = new SystemScriptGenerator(options, nameTable);
				userScriptGenerator = new UserScriptGenerator(options, nameTable);
				workflowScriptGenerator = new WorkflowScriptGenerator(options, nameTable);
				securityReportScriptGenerator = new SecurityReportScriptGenerator(options, nameTable);
			}
		}

		/// <summary>
		/// `createDatabase` wraps the schemas with the database start, the file groups and the
		/// database end. Each schema name is looked up in `model.Schemas`.
		/// </summary>
		private void GenerateScript(bool createDatabase, params string[] schemaNames)
		{
			if (model == null)
				throw Error.ArgumentNull("model");

			InitGenerators();

			if (createDatabase)
			{
				systemScriptGenerator.GenerateDatabaseScriptStart(writer);
				GenerateFileGroupScript();
			}
			foreach (string schemaName in schemaNames)
			{
				DbSchema schema = model.Schemas[schemaName];
				schema.Accept(this);
			}
			if (createDatabase)
				systemScriptGenerator.GenerateDatabaseScriptEnd(writer);
		}

		/// <summary>
		/// Collects distinct file group names, skipping empty names and any spelling of "primary".
		/// For tables on "Data", "Data" and "PRIMARY", one ADD is written, for "Data".
		/// </summary>
		private void GenerateFileGroupScript()
		{
			var fileGroups = new HashSet<string>();

			foreach (DbSchema schama in model.Schemas)
				foreach (DbTable table in schama.Tables)
					if (!String.IsNullOrEmpty(table.FileGroup) && String.Compare(table.FileGroup, "primary", true) != 0)
						fileGroups.Add(table.FileGroup);

			foreach (string fileGroup in fileGroups)
				systemScriptGenerator.GenerateAddFileGroup(writer, fileGroup);
		}

		/// <summary>
		/// `NoAction` and any unlisted value give an empty string, so no action clause text is
		/// produced.
		/// </summary>
		private static string GetForeignKeyAction(DbTableForeignKeyAction action)
		{
			switch (action)
			{
				case DbTableForeignKeyAction.NoAction:
					return string.Empty;
				case DbTableForeignKeyAction.Cascade:
					return "CASCADE";
				case DbTableForeignKeyAction.SetDefault:
					return "SET DEFAULT";
				case DbTableForeignKeyAction.SetNull:
					return "SET NULL";
			}
			return String.Empty;
		}

		[SuppressMessage("Microsoft.Design", "CA1045:DoNotPassTypesByReference", MessageId = "2#")]
		[SuppressMessage("Microsoft.Design", "CA1045:DoNotPassTypesByReference", MessageId = "1#")]
		private void GetIndexColumnInfo(DbNamedObjectCollection<DbTableIndexColumn> columns, out string[] columnNames, out bool[] sortOrders)
		{
			int count = columns.Count;
			columnNames = new string[count];
			sortOrders = new bool[count];
			for (int i = 0; i < count; i++)
			{
				columnNames[i] = nameTable.GetName(DbQualifiedName.Create(currentTable.GetQualifiedName(), columns[i].Name));
				sortOrders[i] = columns[i].SortOrder == DbSortOrder.Ascending;
			}
		}

		/// <summary>
		/// An empty text means the body comes from the stencil named after the object. Text
		/// starting with "{{" and holding a later "}}" uses the name between them, and anything
		/// after "}}" is ignored. For "{{Foo}}", `i` is 5 and the stencil is "Foo". Any other text,
		/// including "{{" with no closing "}}", is used as given.
		/// </summary>
		private string GetBody(DbNamedObject obj, string name, string text)
		{
			if (string.IsNullOrEmpty(text))
				return GetBody(obj, name);
			else if (text.StartsWith("{{"))
			{
				int i = text.IndexOf("}}", 2);
				if (i > 0)
				{
					string customName = text.Substring(2, i - 2);
					return GetBody(obj, customName);
				}
			}
			return text;
		}

		/// <summary>
		/// The helper generators are tried in order, and the first one that runs a stencil with
		/// this name supplies the text. If none of them does, `InvalidStencilName` is thrown.
		/// </summary>
		private string GetBody(DbNamedObject currentObject, string name)
		{
			StringBuilder builder = new StringBuilder();

			using (var writer = new StringWriter(builder))
			{
				bool found =
					userScriptGenerator.ExecuteStencil(writer, currentObject, name) ||
					systemScriptGenerator.ExecuteStencil(writer, currentObject, name) ||
					platformScriptGenerator.ExecuteStencil(writer, currentObject, name) ||
					workflowScriptGenerator.ExecuteStencil(writer, currentObject, name) || 
					securityReportScriptGenerator.ExecuteStencil(writer, currentObject, name);

				if (!found)
					throw ScriptingError.InvalidStencilName("name", name);
			}

			return builder.ToString();
		}
		#endregion
	}
}
