/*
 * Declares the rules for turning schema, table, column, routine, view, index, constraint,
 * parameter and temporary-table names into the names that generated scripts use. Script generators
 * can then depend on these rules rather than on one fixed scheme. Each method takes plain name
 * strings, and some also take a Guid or an archive flag, and returns the resulting name as a
 * string.
 */
using System;


namespace CalleFen.Platform.Data.Scripting
{
	#region Interface INamingRules


	public interface INamingRules
	{
		string GetSchemaName(string schemaName);

		string GetTableName(string schemaName, string tableName);

		/// <summary>
		/// Section tables are named from a section Guid and a SectionTableType rather than from a
		/// table name string.
		/// </summary>
		string GetSectionTableName(string schemaName, Guid sectionId, SectionTableType tableType);

		string GetDatabaseObjectFullName(string schemaName, string dbName);

		string GetColumnFullName(string dbTableName, string columnName);

		string GetColumnName(string columnName);

		string GetConstraintName(string schemaName, string tableName, string constraintName);

		string GetIndexName(string schemaName, string tableName, string indexName);

		string GetFuncName(string schemaName, string functionName, bool isArchive);

		string GetProcName(string schemaName, string procName, bool isArchive);

		string GetCardProcName(string schemaName, string procName, bool isArchive);

		string GetReportProcName(string schemaName, string procName);

	 	string GetViewName(string schemaName, string viewName);

		string GetParameterName(string paramName);

		string GetTempTableName(string tableName);

		string GetVarTableName(string tableName);

		string GetSectionViewName(string schemaName, Guid sectionId);

		string GetProcName(string schemaName, string procName, Guid id, bool isArchive);

		string GetFuncName(string schemaName, string funcName, Guid id, bool isArchive);
	}


	#endregion
}
