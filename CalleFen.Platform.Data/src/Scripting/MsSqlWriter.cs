using System;
using System.CodeDom.Compiler;

namespace CalleFen.Platform.Data.Scripting
{
	/// <summary>
	/// Emits SQL Server script fragments; Start methods raise Indent and matching End methods lower
	/// it, so every Start call must be paired with its End call or later lines are indented
	/// wrongly.
	/// </summary>
	internal sealed class MsSqlWriter : SqlWriter
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="MsSqlWriter"/> class.
		/// </summary>
		public MsSqlWriter()
		{
		}

		#region Common Operations

		/// <summary>
		/// Writes statements delimiter.
		/// </summary>
		public void WriteStatementsDelimiter()
		{
			// A SQL comment line followed by the batch separator; scripts that split on GO rely on
			// this exact pair.
			WriteLine("--Delimiter");
			// GO ends the batch, which CREATE PROCEDURE, FUNCTION and VIEW need because each must
			// be the first statement in its batch.
			WriteLine("GO");
			WriteLine();
		}

		#endregion

		#region Table Operations

		/// <summary>
		/// Writes table header.
		/// </summary>
		/// <param name="tableName">The table name.</param>
		public void WriteTableHeader(string tableName)
		{
			WriteLine("-------------------------------------------------------------------------------");
			WriteLine("-- TABLE: {0}", tableName);
			WriteLine("-------------------------------------------------------------------------------");
			WriteLine();
		}

		/// <summary>
		/// Writes create table start clause.
		/// </summary>
		/// <param name="tableName">The table name.</param>
		public void WriteCreateTableStart(string tableName)
		{
			// Guarded by OBJECT_ID so the script can run again without failing when the table
			// already exists.
			WriteLine("IF OBJECT_ID('{0}') IS NULL", tableName);
			WriteLine("BEGIN");
			Indent++;
			// Written without a newline so that WriteColumnsDeclarationStart puts the opening
			// parenthesis on the same line.
			Write("CREATE TABLE {0} ", tableName);
		}

		/// <summary>
		/// Writes create table end clause.
		/// </summary>
		public void WriteCreateTableEnd()
		{
			// Closes the Indent opened in WriteCreateTableStart.
			Indent--;
			WriteLine("END");
		}

		/// <summary>
		/// Writes alter table add constraint start clause.
		/// </summary>
		/// <param name="tableName">The table name.</param>
		/// <param name="constraintFullName">Constraint full name (or any identifying name).</param>
		/// <param name="constraintName">Constraint name.</param>
		public void WriteAlterTableAddConstraintStart(string tableName, string constraintFullName, string constraintName)
		{
			// The check uses the full name because OBJECT_ID needs the schema-qualified constraint
			// name, while ADD CONSTRAINT takes the bare name.
			WriteLine("IF OBJECT_ID('{0}') IS NULL", constraintFullName);
			WriteLine("BEGIN");
			Indent++;
			WriteLine("ALTER TABLE {0} ADD CONSTRAINT {1}", tableName, constraintName);
		}

		/// <summary>
		/// Writes alter table add constraint end clause.
		/// </summary>
		public void WriteAlterTableAddConstraintEnd()
		{
			Indent--;
			WriteLine("END");
		}

		/// <summary>
		/// Writes table options clause if any.
		/// </summary>
		/// <param name="fileGroup">Table filegroup (<c>null</c> if absent).</param>
		/// <param name="blobFileGroup">Blob filegroup (<c>null</c> if absent).</param>
		public void WriteTableOptions(string fileGroup, string blobFileGroup)
		{
			// Null and empty both mean no ON clause, so the server default filegroup is used.
			if (!String.IsNullOrEmpty(fileGroup))
			{
				WriteLine("ON {0}", fileGroup);
			}

			if (!String.IsNullOrEmpty(blobFileGroup))
			{
				WriteLine("TEXTIMAGE_ON {0}", blobFileGroup);
			}
		}

		/// <summary>
		/// Writes columns declaration start clause.
		/// </summary>
		public void WriteColumnsDeclarationStart()
		{
			WriteLine("(");
			Indent++;
		}

		/// <summary>
		/// Writes column declaration clause.
		/// </summary>
		/// <param name="columnName">The column name.</param>
		/// <param name="columnType">The column type.</param>
		/// <param name="isIdentity">The column is identity.</param>
		/// <param name="isRowGuid">The column is row guid.</param>
		/// <param name="isNullable">The column is null-able.</param>
		public void WriteColumnDeclaration(string columnName, MsSqlTypeName columnType, bool isIdentity, bool isRowGuid, bool isNullable)
		{
			// Column type is written through its string form, so MsSqlTypeName must render valid
			// T-SQL type text.
			Write("{0} {1}", columnName, columnType);

			if (isIdentity)
			{
				Write(" IDENTITY");
			}

			if (isRowGuid)
			{
				Write(" ROWGUIDCOL");
			}

			// NULL or NOT NULL is always stated explicitly, so the result never depends on the
			// server's ANSI_NULL_DFLT setting.
			if (isNullable)
			{
				Write(" NULL");
			}
			else
			{
				Write(" NOT NULL");
			}
		}

		/// <summary>
		/// Writes columns delimiter.
		/// </summary>
		public void WriteColumnsDelimiter()
		{
			WriteLine(",");
		}

		/// <summary>
		/// Writes columns declaration end clause.
		/// </summary>
		public void WriteColumnsDeclarationEnd()
		{
			Indent--;
			WriteLine(")");
		}

		/// <summary>
		/// Writes unique constraint clause.
		/// </summary>
		/// <param name="isPrimaryKey">Primary key constraint.</param>
		/// <param name="isClustered">The constarint is clustered.</param>
		/// <param name="columnNames">Constraint column names.</param>
		/// <param name="sortOrders">Constraint column sort orders.</param>
		public void WriteUniqueConstraint(bool isPrimaryKey, bool isClustered, string[] columnNames, bool[] sortOrders)
		{
			// columnNames and sortOrders are read index by index, so sortOrders must be at least
			// as long as columnNames; true means ASC.
			Write("{0} {1} (", isPrimaryKey ? "PRIMARY KEY" : "UNIQUE", isClustered ? "CLUSTERED" : "NONCLUSTERED");

			for (int i = 0; i < columnNames.Length; i++)
			{
				Write(columnNames[i]);
				Write(sortOrders[i] ? " ASC" : " DESC");

				// A comma goes between items only, never after the last one; for example, A and B
				// give "A ASC, B DESC".
				if (i != columnNames.Length - 1)
				{
					Write(", ");
				}
			}

			WriteLine(")");
		}

		/// <summary>
		/// Writes foreign key constraint clause.
		/// </summary>
		/// <param name="sourceColumnName">The source column name.</param>
		/// <param name="targetTableName">The target table name.</param>
		/// <param name="targetColumnName">The target column name.</param>
		/// <param name="onDeleteAction">The "on delete" action.</param>
		/// <param name="onUpdateAction">The "on update" action.</param>
		public void WriteForeignKeyConstraint(string sourceColumnName, string targetTableName, string targetColumnName, string onDeleteAction, string onUpdateAction)
		{
			WriteLine("FOREIGN KEY ({0}) REFERENCES {1} ({2})", sourceColumnName, targetTableName, targetColumnName);

			Indent++;

			if (!String.IsNullOrEmpty(onDeleteAction))
			{
				WriteLine("ON DELETE {0}", onDeleteAction);
			}

			if (!String.IsNullOrEmpty(onUpdateAction))
			{
				WriteLine("ON UPDATE {0}", onUpdateAction);
			}

			// Always emitted, so replication agents never enforce the foreign key.
			WriteLine("NOT FOR REPLICATION");
			Indent--;
		}

		/// <summary>
		/// Writes check constraint clause.
		/// </summary>
		/// <param name="expression">The constraint expression.</param>
		public void WriteCheckConstraint(string expression)
		{
			// Parenthesize is applied because CHECK needs its expression in parentheses.
			WriteLine("CHECK {0}", Parenthesize(expression));
		}

		/// <summary>
		/// Writes default constraint clause.
		/// </summary>
		/// <param name="columnName">The constraint column name.</param>
		/// <param name="expression">The constraint expression.</param>
		public void WriteDefaultConstraint(string columnName, string expression)
		{
			WriteLine("DEFAULT {0} FOR {1}", Parenthesize(expression), columnName);
		}

		/// <summary>
		/// Writes create index clause.
		/// </summary>
		/// <param name="indexName">The index name.</param>
		/// <param name="tableName">The table name.</param>
		/// <param name="isUnique">The index is unique.</param>
		/// <param name="isClustered">The index is clustered.</param>
		/// <param name="columnNames">The index column names.</param>
		/// <param name="sortOrders">The index column sort orders.</param>
		public void WriteCreateIndex(string indexName, string tableName, bool isUnique, bool isClustered, string[] columnNames, bool[] sortOrders)
		{
			WriteLine("IF NOT EXISTS (");
			Indent++;
			WriteLine("SELECT *");
			WriteLine("FROM [dbo].[sysindexes] WITH(NOLOCK)");
			// sysindexes stores names without brackets, so a name like [IX_A] is compared as IX_A.
			WriteLine("WHERE [name] = '{0}'", Unquote(indexName));
			WriteLine("AND [id] = OBJECT_ID('{0}')", tableName);
			Indent--;
			WriteLine(")");
			WriteLine("BEGIN");
			Indent++;
			// Each optional keyword carries its own leading space, so a plain index reads "CREATE
			// INDEX".
			WriteLine("CREATE{0}{1} INDEX {2} ON {3} (", isUnique ? " UNIQUE" : string.Empty, isClustered ? " CLUSTERED" : string.Empty, indexName, tableName);

			for (int i = 0; i < columnNames.Length; i++)
			{
				Write(columnNames[i]);
				Write(sortOrders[i] ? " ASC" : " DESC");

				if (i != columnNames.Length - 1)
				{
					Write(", ");
				}
			}

			WriteLine(")");
			Indent--;
			WriteLine("END");
		}

		#endregion

		#region Procedure Operations

		/// <summary>
		/// Writes procedure header.
		/// </summary>
		/// <param name="procedureName">Procedure name.</param>
		public void WriteProcedureHeader(string procedureName)
		{
			WriteLine("-------------------------------------------------------------------------------");
			WriteLine("-- PROCEDURE: {0}", procedureName);
			WriteLine("-------------------------------------------------------------------------------");
			WriteLine();
		}

		/// <summary>
		/// Writes create procedure clause.
		/// </summary>
		/// <param name="procedureName">Procedure name.</param>
		public void WriteCreateProcedure(string procedureName)
		{
			// Procedures, functions and views are dropped and recreated instead of being skipped,
			// so every run replaces an existing definition.
			WriteLine("IF NOT OBJECT_ID('{0}') IS NULL", procedureName);
			Indent++;
			WriteLine("DROP PROCEDURE {0}", procedureName);
			Indent--;
			// The delimiter is required here because the following CREATE must open a new batch.
			WriteStatementsDelimiter();

			Write("CREATE PROCEDURE {0} ", procedureName);
		}

		/// <summary>
		/// Writes procedure options clause if any.
		/// </summary>
		/// <param name="encryption">Encrypted procedure.</param>
		public void WriteProcedureOptions(bool encryption)
		{
			if (encryption)
			{
				WriteLine("WITH ENCRYPTION");
			}
		}

		#endregion

		#region Function Operations

		/// <summary>
		/// Writes function header.
		/// </summary>
		/// <param name="functionName">Function name.</param>
		public void WriteFunctionHeader(string functionName)
		{
			WriteLine("-------------------------------------------------------------------------------");
			WriteLine("-- FUNCTION: {0}", functionName);
			WriteLine("-------------------------------------------------------------------------------");
			WriteLine();
		}

		/// <summary>
		/// Writes create function clause.
		/// </summary>
		/// <param name="functionName">Function name.</param>
		public void WriteCreateFunction(string functionName)
		{
			WriteLine("IF NOT OBJECT_ID('{0}') IS NULL", functionName);
			Indent++;
			WriteLine("DROP FUNCTION {0}", functionName);
			Indent--;
			WriteStatementsDelimiter();

			Write("CREATE FUNCTION {0} ", functionName);
		}

		/// <summary>
		/// Writes scalar returns clause.
		/// </summary>
		/// <param name="returnType">The type name to return.</param>
		public void WriteReturnsScalar(MsSqlTypeName returnType)
		{
			WriteLine("RETURNS {0}", returnType);
		}

		/// <summary>
		/// Writes table returns clause.
		/// </summary>
		/// <param name="tableName">The result table name.</param>
		public void WriteReturnsTable(string tableName)
		{
			// tableName is expected to be a table variable name such as @t; the column list
			// follows through WriteColumnsDeclarationStart.
			Write("RETURNS {0} TABLE ", tableName);
		}

		/// <summary>
		/// Writes function options clause if any.
		/// </summary>
		/// <param name="encryption">Encrypted function.</param>
		public void WriteFunctionOptions(bool encryption)
		{
			if (encryption)
			{
				WriteLine("WITH ENCRYPTION");
			}
		}

		#endregion

		#region Parameter Operations

		/// <summary>
		/// Writes parameter declaration start clause.
		/// </summary>
		public void WriteParametersDeclarationStart()
		{
			WriteLine("(");
			Indent++;
		}

		/// <summary>
		/// Writes parameter declaration clause.
		/// </summary>
		/// <param name="parameterName">The parameter name.</param>
		/// <param name="parameterType">The parameter type.</param>
		/// <param name="isOutput">The parameter is output.</param>
		/// <param name="defaultValue">The parameter default value.</param>
		public void WriteParameterDeclaration(string parameterName, MsSqlTypeName parameterType, bool isOutput, string defaultValue)
		{
			// The default goes before OUTPUT, which matches the order T-SQL requires.
			Write("{0} {1}", parameterName, parameterType);

			if (!String.IsNullOrEmpty(defaultValue))
			{
				Write(" = {0}", defaultValue);
			}

			if (isOutput)
			{
				Write(" OUTPUT");
			}
		}

		/// <summary>
		/// Writes parameter delimiter.
		/// </summary>
		public void WriteParametersDelimiter()
		{
			WriteLine(",");
		}

		/// <summary>
		/// Writes parameter declaration end clause.
		/// </summary>
		public void WriteParametersDeclarationEnd()
		{
			Indent--;
			WriteLine(")");
		}

		#endregion

		#region View Operations

		/// <summary>
		/// Writes view header.
		/// </summary>
		/// <param name="viewName">The view name.</param>
		public void WriteViewHeader(string viewName)
		{
			WriteLine("-------------------------------------------------------------------------------");
			WriteLine("-- VIEW: {0}", viewName);
			WriteLine("-------------------------------------------------------------------------------");
			WriteLine();
		}

		/// <summary>
		/// Writes create view clause.
		/// </summary>
		/// <param name="viewName">The view name.</param>
		public void WriteCreateView(string viewName)
		{
			WriteLine("IF NOT OBJECT_ID('{0}') IS NULL", viewName);
			Indent++;
			WriteLine("DROP VIEW {0}", viewName);
			Indent--;
			WriteStatementsDelimiter();

			WriteLine("CREATE VIEW {0}", viewName);
			WriteLine("AS");
		}

		#endregion

		#region Service Functions

		/// <summary>
		/// Unquotes name string.
		/// </summary>
		/// <param name="name">The name to unquote.</param>
		/// <returns>Unquoted name.</returns>
		private static string Unquote(string name)
		{
			// Brackets are stripped only when the name both starts and ends with them; "[a" is
			// returned unchanged.
			if (name.StartsWith("[") && name.EndsWith("]"))
			{
				return name.Substring(1, name.Length - 2);
			}

			return name;
		}

		/// <summary>
		/// Parenthesizes expression.
		/// </summary>
		/// <param name="expr">An expression.</param>
		/// <returns>Parenthesized expression.</returns>
		private static string Parenthesize(string expr)
		{
			// Only an expression whose leading "(" closes at its very end is left as written, so
			// "(a) OR (b)" is wrapped as a whole.
			expr = expr.Trim();

			if (!IsWrapped(expr))
			{
				return '(' + expr + ')';
			}

			return expr;
		}

		/// <summary>
		/// Determines whether the whole expression is enclosed in one pair of parentheses.
		/// </summary>
		/// <param name="expr">A trimmed expression.</param>
		/// <returns><c>true</c> if the leading parenthesis closes at the end.</returns>
		private static bool IsWrapped(string expr)
		{
			if (!expr.StartsWith("(") || !expr.EndsWith(")"))
			{
				return false;
			}

			int depth = 0;

			for (int i = 0; i < expr.Length; i++)
			{
				if (expr[i] == '(')
				{
					depth++;
				}
				else if (expr[i] == ')')
				{
					depth--;
				}

				if (depth <= 0 && i < expr.Length - 1)
				{
					return false;
				}
			}

			return depth == 0;
		}

		#endregion
	}
}
