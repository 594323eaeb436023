/*
 * Holds the category and counter name strings for performance counters in three categories: server
 * totals, per-area processing in the methods category, and workflow. Counters are addressed by
 * these exact strings, so changing a value changes which counter is meant rather than renaming an
 * existing one.
 */
namespace CalleFen.Platform.StorageServer.Constants
{
	internal static class PerformanceCounters
	{
		/// <summary>
		/// The three names that follow, method calls and the two operation times, sit with this
		/// totals category; the per-area names start after the methods category below.
		/// </summary>
		public const string ServerTotalsCategory       = "CalleFen Storage Server Totals";
		public const string MethodCalls         = "Method calls";
		public const string OperationTime       = "Operation Time";
		public const string SQLOperationTime    = "SQL Operation Time";
		public const string ServerMethodsCategory      = "CalleFen Storage Server Methods";
		/// <summary>
		/// The four search names cover separate stages of one search: query translation, query
		/// execution, security check of results and result processing.
		/// </summary>
		public const string SearchTranslation           = "% Search Query Translation";
		public const string SearchRun                   = "% Search Query Execution";
		public const string SearchSecurityCheck         = "% Search Results Security Check";
		public const string SearchProcessResults        = "% Search Results Processing";
		/// <summary>
		/// From here on the names come in pairs, a general Processing name followed by its SQL
		/// Processing name for the same area; Security adds an access-check name between its pair.
		/// </summary>
		public const string DataProcessing              = "% Data Processing";
		public const string DataSQLProcessing           = "% Data SQL Processing";
		public const string CardProcessing              = "% Card Processing";
		public const string CardSQLProcessing           = "% Card SQL Processing";
		public const string CursorProcessing            = "% Cursor Processing";
		public const string CursorSQLProcessing         = "% Cursor SQL Processing";
		public const string FileProcessing              = "% File Processing";
		public const string FileSQLProcessing           = "% File SQL Processing";
		public const string LinkProcessing              = "% Link Processing";
		public const string LinkSQLProcessing           = "% Link SQL Processing";
		public const string LockProcessing              = "% Lock Processing";
		public const string LockSQLProcessing           = "% Lock SQL Processing";
		public const string LogProcessing               = "% Log Processing";
		public const string LogSQLProcessing            = "% Log SQL Processing";
		public const string NumeratorProcessing         = "% Numerator Processing";
		public const string NumeratorSQLProcessing      = "% Numerator SQL Processing";
		public const string FolderProcessing            = "% Folder Processing";
		public const string FolderSQLProcessing         = "% Folder SQL Processing";
		public const string CryptoProcessing            = "% Crypto Processing";
		public const string CryptoSQLProcessing         = "% Crypto SQL Processing";
		public const string SecurityProcessing          = "% Security Processing";
		public const string SecurityAccessCheckProcessing = "% Security Access Check Processing";
		public const string SecuritySQLProcessing       = "% Security SQL Processing";
		public const string ViewProcessing              = "% View Processing";
		public const string ViewSQLProcessing           = "% View SQL Processing";
		public const string TransformationProcessing    = "% Transformation Processing";
		public const string TransformationSQLProcessing = "% Transformation SQL Processing";
		public const string ReportProcessing            = "% Report Processing";
		public const string ReportSQLProcessing         = "% Report SQL Processing";
		
		/// <summary>
		/// Workflow has a category of its own with a single counter name.
		/// </summary>
		public const string WorkflowCategory = "CalleFen Workflow";
		public const string WorkflowProcessing = "% Workflow Processing";
	}
}
