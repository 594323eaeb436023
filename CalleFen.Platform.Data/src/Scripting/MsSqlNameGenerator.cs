/*
 * Walks a database model as a visitor and records a bracketed SQL Server name and a dbo-qualified
 * full name for each schema, table, column, constraint, index, function, procedure, view and
 * parameter it reaches. Records go into a name table keyed by each object's qualified name. The
 * PreVisit of a schema or table stores the current schema, its prefix, the current table and the
 * table name, and the visits of that element's children read this state. Inside a function's table
 * result, tables are named as @-parameters. Names longer than 116 characters are cut and given a
 * hash suffix.
 */
using System;
using System.Text;

using CalleFen.Platform.Data.Metadata.CardModel;
using CalleFen.Platform.Data.Metadata.DatabaseModel;

namespace CalleFen.Platform.Data.Scripting
{
	internal sealed class MsSqlNameGenerator : Metadata.DatabaseModel.DbObjectVisitor
	{
		/// <summary>
		/// Longest name GetValidName passes unchanged; a longer name is cut so that it ends with an
		/// underscore and a hex hash suffix.
		/// </summary>
		const int MaxTableNameLength = 116;

		readonly MsSqlOptions options;
		readonly Metadata.DatabaseModel.DbNameTable nameTable;
		Metadata.DatabaseModel.DbSchema currentSchema;
		Metadata.DatabaseModel.DbTable currentTable;
		string tableName;
		string schemaPrefix;
		/// <summary>
		/// True between PreVisit and Visit of a function table result, so that tables met there get
		/// parameter names.
		/// </summary>
		bool inlineTable;

		public MsSqlNameGenerator(MsSqlOptions options)
		{
			if (options == null)
				throw Error.ArgumentNull("options");

			this.options = options;
			nameTable = new Metadata.DatabaseModel.DbNameTable();
		}

		public void Generate(Metadata.DatabaseModel.DbModel model)
		{
			if (model == null)
				throw Error.ArgumentNull("model");

			model.Accept(this);
		}

		public Metadata.DatabaseModel.DbNameTable NameTable
		{
			get { return nameTable; }
		}

		public override bool PreVisit(Metadata.DatabaseModel.DbSchema schema)
		{
			// Every schema is recorded as [dbo], and every full name below is also built on [dbo],
			// whatever the model schema is called.
			AddRecord(schema, "[dbo]", "[dbo]");
			currentSchema = schema;
			schemaPrefix = GetSchemaPrefix(schema.Name);
			return true;
		}

		public override bool PreVisit(Metadata.DatabaseModel.DbTable table)
		{
			if (inlineTable)
				tableName = GetParameterName(table.Name);
			else
			{
				// A table carrying a SectionTable in its user data is named from the section id
				// and table type; any other table is named from the schema prefix and its
				// lower-cased name, so table Users in schema System becomes [dvsys_users].
				SectionTable sectionTable = (SectionTable)table.UserData[typeof(SectionTable)];

				if (sectionTable != null)
					tableName = GetQuotedName("dvtable", GetTableName(sectionTable.Section.Id, sectionTable.TableType));

				else					
					tableName = GetQuotedName(schemaPrefix, table.Name.ToLowerInvariant());
			}

			AddRecord(table, tableName, GetQualifiedName("[dbo]", tableName));
			currentTable = table;
			return true;
		}

		public override void Visit(Metadata.DatabaseModel.DbTableColumn column)
		{
			string name = GetQuotedName(column.Name);
			AddRecord(column, name, GetQualifiedName("[dbo]", tableName, name));
		}

		public override void Visit(Metadata.DatabaseModel.DbTableConstraint constraint)
		{
			// Constraint and index names join the schema prefix, table name and object name, so
			// dvsys, users and pk give [dvsys_users_pk]; currentTable must already be set by the
			// table's PreVisit.
			string name = GetQuotedName(schemaPrefix, currentTable.Name.ToLowerInvariant(), constraint.Name.ToLowerInvariant());

			AddRecord(constraint, name, GetQualifiedName("[dbo]", name));
		}

		public override void Visit(Metadata.DatabaseModel.DbTableIndex index)
		{
			string name = GetQuotedName(schemaPrefix, currentTable.Name.ToLowerInvariant(), index.Name.ToLowerInvariant());
			AddRecord(index, name, GetQualifiedName("[dbo]", name));
		}

		public override void Visit(Metadata.DatabaseModel.DbFunction function)
		{
			string name = GetQuotedName("dvfn", function.Name.ToLowerInvariant());
			AddRecord(function, name, GetQualifiedName("[dbo]", name));
		}

		public override bool PreVisit(Metadata.DatabaseModel.DbFunctionTableResult tableResult)
		{
			inlineTable = true;
			return true;
		}

		public override void Visit(Metadata.DatabaseModel.DbFunctionTableResult tableResult)
		{
			inlineTable = false;
		}

		public override void Visit(Metadata.DatabaseModel.DbProcedure procedure)
		{
			string prefix = GetSchemaPrefix(currentSchema.Name);

			// A procedure tied to a Card takes the dvsp prefix, and one tied to a Report loses its
			// prefix entirely; the Report check runs last, so it wins when both are present.
			Card sectionCardType = (Card) procedure.UserData[typeof(Card)];
			if (sectionCardType != null)
				prefix = "dvsp";

			string name = GetQuotedName(prefix, procedure.Name.ToLowerInvariant());

			Report reportCard = (Report) procedure.UserData[typeof(Report)];
			if (reportCard != null)
				name = GetQuotedName(procedure.Name.ToLowerInvariant());

			AddRecord(procedure, name, GetQualifiedName("[dbo]", name));
		}

		public override void Visit(Metadata.DatabaseModel.DbView view)
		{
			string name = view.Name.ToLowerInvariant();
			// The name is lower-cased before the check, so View_Orders becomes view_orders, then
			// orders, then [dvview_orders].
			if (name.StartsWith("view_"))
				name = name.Remove(0, 5);
			name = GetQuotedName("dvview", name);
			AddRecord(view, name, GetQualifiedName("[dbo]", name));
		}

		public override void Visit(Metadata.DatabaseModel.DbParameter parameter)
		{
			string name = GetParameterName(parameter.Name);
			AddRecord(parameter, name, name);
		}

		private bool AddRecord(Metadata.DatabaseModel.DbNamedObject namedObject, string name, string fullName)
		{
			Metadata.DatabaseModel.DbQualifiedName qualifiedName = namedObject.GetQualifiedName();
			// If the record already holds an object, two model objects share a qualified name, and
			// the call throws instead of overwriting the first.
			Metadata.DatabaseModel.DbNameTable.Record record = nameTable.CreateRecord(qualifiedName);

			if (record.Object != null)
				throw ScriptingError.DuplicatedName("namedObject", qualifiedName);

			record.Object = namedObject;
			record.Name = name;
			record.FullName = fullName;

			return true;
		}

		/// <summary>
		/// Any schema other than system or reports also gets the dvsys prefix.
		/// </summary>
		static string GetSchemaPrefix(string schemaName)
		{
			switch (schemaName.ToLowerInvariant())
			{
				case "system":
					return "dvsys";

				case "reports":
					return "dvrep";
			}

			return "dvsys";
		}

		static string GetQualifiedName(params string[] nameParts)
		{
			return string.Join(".", nameParts);
		}

		static string GetQuotedName(string name)
		{
			return "[" + GetValidName(name) + "]";
		}
		
		static string GetQuotedName(params string[] nameParts)
		{
			// The parts are joined with underscores before the length check, so the limit applies
			// to the whole combined name.
			return "[" + GetValidName(string.Join("_", nameParts)) + "]";
		}

		static string GetParameterName(string name)
		{
			return "@" + GetValidName(name);
		}

		static string GetValidName(string name)
		{
			// For a 150-character name with an 8-digit hex hash, the first 108 characters are
			// kept, then "_" and the hash, giving 117 characters.
			if (name.Length > MaxTableNameLength)
			{
				// Укорачиваем имя, добавляем суффикс.
				string s = name.GetHashCode().ToString("X");
				name = name.Substring(0, MaxTableNameLength - s.Length) + "_" + s;
			}

			return name;
		}

		static string GetTableName(Guid sectionId, SectionTableType tableType)
		{
			// Format "B" gives the braced GUID. Both flags set give
			// [dvtable_{guid}_userdependent_archive], with the user-dependent part always first.
			StringBuilder stringBuilder = new StringBuilder(sectionId.ToString("B"));

			if ((tableType & SectionTableType.UserDependent) != 0)
				stringBuilder.Append("_userdependent");

			if ((tableType & SectionTableType.Archive) != 0)
				stringBuilder.Append("_archive");
				
			return stringBuilder.ToString();
		}
	}
}
