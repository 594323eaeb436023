/*
 * Keeps the available database engines and the registered databases, each looked up by database
 * name; callers can register an existing database or create a new one from an engine name, a
 * connection string and options, and later unregister or delete it by name.
 */
using System.Collections.ObjectModel;

using CalleFen.Platform.Data;

namespace CalleFen.Platform.Tools.CardManager.DatabaseManager
{
	internal interface IDatabaseManager
	{
		ReadOnlyCollection<IDatabaseEngine> DatabaseEngines { get; }
		ReadOnlyCollection<DatabaseInfo> Databases { get; }

		DatabaseInfo GetDatabaseInfo(string databaseName);
		DatabaseInfo RegisterDatabase(string databaseName, string engineName, string connectionString);
		void UnregisterDatabase(string databaseName);

		DatabaseInfo CreateDatabase(string databaseName, string engineName, string connectionString, SqlOptions options);
		void DeleteDatabase(string databaseName);
	}
}
