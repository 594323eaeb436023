/*
 * Holds SQL Server text as constants: connection string templates, routine names, and composite
 * format strings whose placeholders are filled by string.Format. Many statements start with a
 * space, so they can be appended to each other in one batch.
 */
using System.Data.Common;

namespace CalleFen.Platform.Tools.CardManager.DatabaseManager
{
	internal static class MsSqlHelper
	{
		#region Fields
		public const string Connection = "Initial Catalog={0}; Data Source={1};";
		public const string WindowsAuthentication = "Integrated Security=SSPI; ";
		/// <summary>
		/// Its placeholders are 2 and 3, so it follows Connection in one format string; with "Db",
		/// "srv", "u", "p" the result is "Initial Catalog=Db; Data Source=srv;User ID=u;
		/// Password=p; ".
		/// </summary>
		public const string SqlAuthentication = "User ID={2}; Password={3}; ";

		public const int ErrorDropNonExistingObject = 14262;

		public const string GetGlobalInfo = "dvsys_global_get_info";
		public const string SetGlobalInfo = "dvsys_global_set_info";

		public const string GetCardTypeInfo = "dvsys_cardtype_get_info";
		public const string SetCardTypeInfo = "dvsys_cardtype_set_info";
		public const string ListCardTypes = "dvsys_cardtype_list";

		public const string ListCardLibraries = "dvsys_lib_list";

		public const string UninstallCard = "dvsp_card_uninstall_";
		public const string UninstallLib = "dvsys_lib_uninstall";

		public const string CreateDatabase = " CREATE DATABASE [{0}]";
		public const string DeleteDatabase = " DROP DATABASE [{0}]";

		/// <summary>
		/// SIMPLE recovery truncates the log at checkpoints, so point-in-time restore is lost.
		/// </summary>
		public const string DisableTransactionLog = " ALTER DATABASE [{0}] SET RECOVERY SIMPLE";
		public const string IsFulltextInstalled = " SELECT FULLTEXTSERVICEPROPERTY('IsFulltextInstalled')";

		/// <summary>
		/// The job name uses DB_NAME(), the connection's current database, and the job is deleted
		/// only if msdb lists it, so a missing job raises no error.
		/// </summary>
		public const string DeleteFullTextJob =
			" DECLARE @JobName varchar(256) SET @JobName = 'dvftjob_' + DB_NAME() + '_{0}' " +
			"IF EXISTS(SELECT * FROM msdb.dbo.sysjobs WHERE name = @JobName) EXECUTE msdb.dbo.sp_delete_job @job_name=@JobName";
		/// <summary>
		/// Unlike the checked form above, the database name is passed as 0, and nothing tests
		/// whether the job exists.
		/// </summary>
		public const string DeleteFullTextJobDirect = " EXECUTE msdb.dbo.sp_delete_job @job_name='dvftjob_{0}_{1}'";
		public const string DeleteSystemJobDirect =
			" EXEC msdb.dbo.sp_delete_job @job_name='dvjob_{0}_clear_log' " +
			"EXEC msdb.dbo.sp_delete_job @job_name='dvjob_{0}_purge_deleted_cards' " +
			"EXEC msdb.dbo.sp_delete_job @job_name='dvjob_{0}_archive'";

		public const string SetDatabaseOptions =
			" ALTER DATABASE [{0}] SET ANSI_NULLS ON " +
			"ALTER DATABASE [{0}] SET ANSI_PADDING ON " +
			"ALTER DATABASE [{0}] SET ANSI_WARNINGS ON " +
			"ALTER DATABASE [{0}] SET CONCAT_NULL_YIELDS_NULL ON " +
			"ALTER DATABASE [{0}] SET NUMERIC_ROUNDABORT OFF " +
			"ALTER DATABASE [{0}] SET QUOTED_IDENTIFIER ON " +
			"ALTER DATABASE [{0}] SET ARITHABORT ON";

		/// <summary>
		/// NOLOCK reads without shared locks, so it may return uncommitted rows.
		/// </summary>
		public const string GetXsdSchema = " SELECT XSDSchema FROM [dbo].[dvsys_carddefs] WITH(NOLOCK) WHERE CardTypeID = '{0}'";

		public const string GetSqlServerEdition = "select ServerProperty('EngineEdition')";
		#endregion
	}
}
