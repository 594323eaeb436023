using System.IO;
using CalleFen.Platform.Data.Metadata.DatabaseModel;

namespace CalleFen.Platform.Data.Scripting.Database
{
	/// <summary>
	/// Writes the database-wide parts of the install script around the schemas: database options,
	/// file groups, the upgrade of existing tables, the global info row, the system jobs and the
	/// system full-text indexes. Its private stencils answer the bodies of the System schema's
	/// procedures, functions and views (see the System database model).
	/// </summary>
	internal sealed class SystemScriptGenerator : ScriptGeneratorBase
	{
		public SystemScriptGenerator(MsSqlOptions options, DbNameTable nameTable)
			: base(options, nameTable)
		{
		}

		public void GenerateDatabaseScriptStart(TextWriter writer)
		{
			if (writer == null)
				throw Error.ArgumentNull("writer");

			database_start(writer);
		}

		public void GenerateDatabaseScriptEnd(TextWriter writer)
		{
			if (writer == null)
				throw Error.ArgumentNull("writer");

			database_end(writer);
		}

		public void GenerateAddFileGroup(TextWriter writer, string fileGroup)
		{
			if (writer == null)
				throw Error.ArgumentNull("writer");

			if (fileGroup == null)
				throw Error.ArgumentNull("fileGroup");

			string name = EncodeSingleQuotes(Unquote(fileGroup));
			writer.Write("\r\n-------------------------------------------------------------------------------\r\n-- FILEGROUP: ");
			writer.Write(name);
			writer.Write("\r\n-------------------------------------------------------------------------------\r\n\r\nIF NOT EXISTS(SELECT * FROM [dbo].[sysfilegroups] WHERE [groupname] = N'");
			writer.Write(name);
			writer.Write("')\r\nBEGIN\r\n    DECLARE @DbName sysname\r\n    DECLARE @Path nvarchar(260)\r\n    DECLARE @Sql nvarchar(4000)\r\n\r\n    -- The new file goes beside the primary data file\r\n    SELECT @DbName = DB_NAME()\r\n    SELECT @Path = RTRIM([filename]) FROM [dbo].[sysfiles] WHERE [fileid] = 1\r\n    SELECT @Path = LEFT(@Path, LEN(@Path) - CHARINDEX('\\', REVERSE(@Path)) + 1)\r\n\r\n    SELECT @Sql = N'ALTER DATABASE ' + QUOTENAME(@DbName) + N' ADD FILEGROUP ' + QUOTENAME(N'");
			writer.Write(name);
			writer.Write("')\r\n    EXECUTE (@Sql)\r\n\r\n    SELECT @Sql = N'ALTER DATABASE ' + QUOTENAME(@DbName) + N' ADD FILE (NAME = N''' + @DbName + N'_");
			writer.Write(name);
			writer.Write("'', FILENAME = N''' + @Path + @DbName + N'_");
			writer.Write(name);
			writer.Write(".ndf'') TO FILEGROUP ' + QUOTENAME(N'");
			writer.Write(name);
			writer.Write("')\r\n    EXECUTE (@Sql)\r\nEND\r\n\r\n--Delimiter\r\nGO\r\n\r\n");
		}

		public void GenerateSystemScript(TextWriter writer)
		{
			if (writer == null)
				throw Error.ArgumentNull("writer");

			system_data(writer);
		}

		/// <summary>
		/// Written before the CREATE TABLE of every table: an existing table (an upgrade) gets the
		/// columns the model adds, as the CREATE TABLE that follows is skipped for it.
		/// </summary>
		public void GenerateTableUpdateScript(TextWriter writer, DbTable table)
		{
			if (writer == null)
				throw Error.ArgumentNull("writer");

			if (table == null)
				throw Error.ArgumentNull("table");

			string tableName = nameTable.GetFullName(table);
			var sql = new MsSqlWriter();
			sql.WriteLine("IF OBJECT_ID('{0}') IS NOT NULL", tableName);
			sql.WriteLine("BEGIN");
			sql.Indent++;
			foreach (DbTableColumn column in table.Columns)
			{
				string columnName = nameTable.GetName(column);
				sql.WriteLine("IF COL_LENGTH('{0}', '{1}') IS NULL", tableName, Unquote(columnName));
				sql.Indent++;
				sql.Write("ALTER TABLE {0} ADD ", tableName);
				sql.WriteColumnDeclaration(columnName, MsSqlTypeName.Create(column, options),
					(column.Modifiers & DbTableColumnModifiers.Identity) != 0,
					(column.Modifiers & DbTableColumnModifiers.RowGuid) != 0,
					column.Nullable);
				sql.WriteLine();
				sql.Indent--;
			}
			sql.Indent--;
			sql.WriteLine("END");
			sql.WriteStatementsDelimiter();
			writer.Write(sql.ToString());
		}

		public void GenerateSystemJobs(TextWriter writer)
		{
			if (writer == null)
				throw Error.ArgumentNull("writer");

			system_jobs(writer);
		}

		public void CreateSystemFT(TextWriter writer)
		{
			if (writer == null)
				throw Error.ArgumentNull("writer");

			create_system_full_text(writer);
		}

		public void DeleteSystemFT(TextWriter writer)
		{
			if (writer == null)
				throw Error.ArgumentNull("writer");

			delete_system_full_text(writer);
		}

		#region Database

		private void database_start(TextWriter writer)
		{
			writer.Write("\r\n-------------------------------------------------------------------------------\r\n-- DATABASE: options\r\n-------------------------------------------------------------------------------\r\n\r\nDECLARE @DbName sysname\r\nDECLARE @Sql nvarchar(4000)\r\nSELECT @DbName = QUOTENAME(DB_NAME())\r\n\r\nSELECT @Sql =\r\n    N'ALTER DATABASE ' + @DbName + N' SET ANSI_NULLS ON ' +\r\n    N'ALTER DATABASE ' + @DbName + N' SET ANSI_PADDING ON ' +\r\n    N'ALTER DATABASE ' + @DbName + N' SET ANSI_WARNINGS ON ' +\r\n    N'ALTER DATABASE ' + @DbName + N' SET CONCAT_NULL_YIELDS_NULL ON ' +\r\n    N'ALTER DATABASE ' + @DbName + N' SET NUMERIC_ROUNDABORT OFF ' +\r\n    N'ALTER DATABASE ' + @DbName + N' SET QUOTED_IDENTIFIER ON ' +\r\n    N'ALTER DATABASE ' + @DbName + N' SET ARITHABORT ON'\r\nEXECUTE (@Sql)\r\n");
			if (IsFullTextSearch())
			{
				writer.Write("\r\nIF FULLTEXTSERVICEPROPERTY('IsFulltextInstalled') = 1\r\n    EXECUTE [dbo].[sp_fulltext_database] 'enable'\r\n");
			}
			writer.Write("\r\n--Delimiter\r\nGO\r\n\r\nSET ANSI_NULLS ON\r\nSET ANSI_PADDING ON\r\nSET ANSI_WARNINGS ON\r\nSET CONCAT_NULL_YIELDS_NULL ON\r\nSET NUMERIC_ROUNDABORT OFF\r\nSET QUOTED_IDENTIFIER ON\r\nSET ARITHABORT ON\r\n\r\n--Delimiter\r\nGO\r\n\r\n");
		}

		/// <summary>
		/// The database version is the build number of this assembly, which the storage server
		/// compares with its own; it is written last, once every object is in place.
		/// </summary>
		private void database_end(TextWriter writer)
		{
			writer.Write("\r\n-------------------------------------------------------------------------------\r\n-- DATABASE: version ");
			writer.Write(GetScriptVersion());
			writer.Write(".");
			writer.Write(GetBuildNumber());
			writer.Write("\r\n-------------------------------------------------------------------------------\r\n\r\nUPDATE ");
			writer.Write(GetFullName("system.globalinfo"));
			writer.Write(" WITH(ROWLOCK)\r\nSET [Version] = ");
			writer.Write(GetBuildNumber());
			writer.Write("\r\n\r\n--Delimiter\r\nGO\r\n\r\n");
		}

		/// <summary>
		/// The one row of the global info table, written once; an upgrade keeps the row it finds.
		/// </summary>
		private void system_data(TextWriter writer)
		{
			writer.Write("\r\n-------------------------------------------------------------------------------\r\n-- DATA: global info\r\n-------------------------------------------------------------------------------\r\n\r\nIF NOT EXISTS(SELECT * FROM ");
			writer.Write(GetFullName("system.globalinfo"));
			writer.Write(")\r\nBEGIN\r\n    DECLARE @DbLCID int\r\n");
			if (GetLocaleId() == -1)
			{
				writer.Write("    SELECT @DbLCID = CAST(DATABASEPROPERTYEX(DB_NAME(), 'LCID') AS int)\r\n");
			}
			else
			{
				writer.Write("    SELECT @DbLCID = ");
				writer.Write(GetLocaleId());
				writer.Write("\r\n");
			}
			writer.Write("\r\n    INSERT ");
			writer.Write(GetFullName("system.globalinfo"));
			writer.Write(" WITH(ROWLOCK) ([Version], [LCID], [FullTextEnabled])\r\n    VALUES (0, @DbLCID, ");
			writer.Write(IsFullTextSearch() ? "1" : "0");
			writer.Write(")\r\nEND\r\n\r\n--Delimiter\r\nGO\r\n\r\n");
		}

		#endregion

		#region System objects

		/// <summary>
		/// The body of a procedure that the model declares with the parameters its callers pass:
		/// its T-SQL is not part of these sources, so it does nothing and returns success.
		/// </summary>
		private void declared(TextWriter writer)
		{
			writer.Write("\r\n-- declared: the callers' parameters only, no body in these sources\r\nBEGIN\r\n    SET NOCOUNT ON\r\n    RETURN 0\r\nEND\r\n\r\n");
		}

		/// <summary>
		/// The body of a declared scalar function (see <see cref="declared"/>): it returns NULL.
		/// </summary>
		private void declared_function(TextWriter writer)
		{
			writer.Write("\r\n-- declared: the callers' parameters only, no body in these sources\r\nBEGIN\r\n    RETURN NULL\r\nEND\r\n\r\n");
		}

		/// <summary>
		/// The body of a declared table-valued function (see <see cref="declared"/>): it returns
		/// its table empty.
		/// </summary>
		private void declared_table_function(TextWriter writer)
		{
			writer.Write("\r\n-- declared: the callers' parameters only, no body in these sources\r\nBEGIN\r\n    RETURN\r\nEND\r\n\r\n");
		}

		/// <summary>
		/// Every card instance, in use or archived.
		/// </summary>
		private void view_instances(TextWriter writer)
		{
			WriteWithArchive(writer, "system.instances");
		}

		/// <summary>
		/// Every file, in use or archived.
		/// </summary>
		private void view_files(TextWriter writer)
		{
			WriteWithArchive(writer, "system.files");
		}

		/// <summary>
		/// The rows of a table and of its archive table, which has the same columns.
		/// </summary>
		private void WriteWithArchive(TextWriter writer, string table)
		{
			writer.Write("SELECT * FROM ");
			writer.Write(GetFullName(table));
			writer.Write(" WITH(NOLOCK)\r\nUNION ALL\r\nSELECT * FROM ");
			writer.Write(GetFullName(table + "_archive"));
			writer.Write(" WITH(NOLOCK)\r\n");
		}

		#endregion

		#region Jobs

		/// <summary>
		/// The SQL Agent jobs of the database, named as the database manager deletes them:
		/// dvjob_&lt;database&gt;_clear_log and dvjob_&lt;database&gt;_purge_deleted_cards.
		/// </summary>
		private void system_jobs(TextWriter writer)
		{
			system_job(writer, "clear_log", "ClearLog", "EXECUTE " + GetFullName("system.log_clear"));
			system_job(writer, "purge_deleted_cards", "PurgeDeletedCards",
				"DECLARE @MaxDate datetime SELECT @MaxDate = GETDATE() EXECUTE " + GetFullName("system.card_purge_deleted") + " @MaxDate");
		}

		private void system_job(TextWriter writer, string jobName, string stepName, string command)
		{
			writer.Write("\r\n-------------------------------------------------------------------------------\r\n-- JOB: ");
			writer.Write(jobName);
			writer.Write("\r\n-------------------------------------------------------------------------------\r\n\r\nDECLARE @CurDBName varchar(256)\r\nSELECT @CurDBName = DB_NAME()\r\n\r\nDECLARE @JobName varchar(256)\r\nSELECT @JobName = 'dvjob_' + @CurDBName + '_");
			writer.Write(jobName);
			writer.Write("'\r\n\r\n-- Delete job if it exists\r\nIF EXISTS (SELECT * FROM msdb.dbo.sysjobs WHERE name = @JobName)\r\n    EXECUTE msdb.dbo.sp_delete_job @job_name=@JobName\r\n\r\n-- Create job\r\nEXECUTE msdb.dbo.sp_add_job @job_name=@JobName\r\nEXECUTE msdb.dbo.sp_add_jobstep @job_name=@JobName, @step_name='");
			writer.Write(stepName);
			writer.Write("', @command='");
			writer.Write(EncodeSingleQuotes(command));
			writer.Write("', @database_name=@CurDBName\r\nEXECUTE msdb.dbo.sp_add_jobschedule @job_name=@JobName, @name='Nightly@3AM', @freq_type=4, @freq_interval=1, @freq_subday_type=1, @active_start_time=030000\r\nEXECUTE msdb.dbo.sp_add_jobserver @job_name=@JobName\r\n\r\n--Delimiter\r\nGO\r\n\r\n");
		}

		#endregion

		#region Full-text search

		/// <summary>
		/// The system full-text catalog indexes the card descriptions of the instances table and
		/// the file contents of the binaries table, which the full-text searches read.
		/// </summary>
		private void create_system_full_text(TextWriter writer)
		{
			writer.Write("\r\nIF FULLTEXTSERVICEPROPERTY('IsFulltextInstalled') = 1\r\nBEGIN\r\n    DECLARE @FTRootDir nvarchar(100)\r\n    SELECT @FTRootDir = ");
			writer.Write(GetFullTextSearchRootDirectory() == "" ? "NULL" : "'" + EncodeSingleQuotes(GetFullTextSearchRootDirectory()) + "'");
			writer.Write("\r\n\r\n    DECLARE @BaseLCID int\r\n    SELECT @BaseLCID = ");
			if (GetFullTextSearchLocaleId() == -1)
				writer.Write("CAST(DATABASEPROPERTYEX(DB_NAME(), 'LCID') AS int)");
			else
				writer.Write(GetFullTextSearchLocaleId());
			writer.Write("\r\n\r\n    IF FULLTEXTCATALOGPROPERTY('dvcatalog_system', 'ItemCount') IS NULL\r\n        EXECUTE [dbo].[sp_fulltext_catalog] 'dvcatalog_system', 'create', @FTRootDir\r\n");
			WriteCreateFullTextIndex(writer, "system.instances", "pk_instanceid", "'Description', 'add', @BaseLCID");
			WriteCreateFullTextIndex(writer, "system.binaries", "pk_id", "'Data', 'add', @BaseLCID, 'Type'");
			writer.Write("END\r\n\r\n--Delimiter\r\nGO\r\n\r\n");
		}

		/// <summary>
		/// Indexes one column of a system table in the system catalog, keyed by its primary key.
		/// </summary>
		private void WriteCreateFullTextIndex(TextWriter writer, string table, string primaryKey, string columnArguments)
		{
			string tableName = GetFullName(table);
			writer.Write("\r\n    IF OBJECTPROPERTY(OBJECT_ID('");
			writer.Write(tableName);
			writer.Write("'), 'TableHasActiveFulltextIndex') = 0\r\n    BEGIN\r\n        EXECUTE [dbo].[sp_fulltext_table] '");
			writer.Write(tableName);
			writer.Write("', 'create', 'dvcatalog_system', '");
			writer.Write(Unquote(GetName(table + "." + primaryKey)));
			writer.Write("'\r\n        EXECUTE [dbo].[sp_fulltext_column] '");
			writer.Write(tableName);
			writer.Write("', ");
			writer.Write(columnArguments);
			writer.Write("\r\n        EXECUTE [dbo].[sp_fulltext_table] '");
			writer.Write(tableName);
			writer.Write("', 'activate'\r\n    END\r\n");
		}

		private void delete_system_full_text(TextWriter writer)
		{
			writer.Write("\r\nIF FULLTEXTSERVICEPROPERTY('IsFulltextInstalled') = 1\r\nBEGIN\r\n    IF OBJECTPROPERTY(OBJECT_ID('");
			writer.Write(GetFullName("system.instances"));
			writer.Write("'), 'TableHasActiveFulltextIndex') = 1\r\n        EXECUTE [dbo].[sp_fulltext_table] '");
			writer.Write(GetFullName("system.instances"));
			writer.Write("', 'drop'\r\n\r\n    IF OBJECTPROPERTY(OBJECT_ID('");
			writer.Write(GetFullName("system.binaries"));
			writer.Write("'), 'TableHasActiveFulltextIndex') = 1\r\n        EXECUTE [dbo].[sp_fulltext_table] '");
			writer.Write(GetFullName("system.binaries"));
			writer.Write("', 'drop'\r\n\r\n    IF FULLTEXTCATALOGPROPERTY('dvcatalog_system', 'ItemCount') IS NOT NULL\r\n        EXECUTE [dbo].[sp_fulltext_catalog] 'dvcatalog_system', 'drop'\r\nEND\r\n\r\n--Delimiter\r\nGO\r\n\r\n");
		}

		#endregion
	}
}
