/*
 * Describes one database back end: its name, display name, supported versions and server names,
 * how to build connection strings, SqlOptions and data services for it, and operations that each
 * take a connection string, from checking the connection and listing databases to creating,
 * scripting and deleting databases, card libraries and cards.
 */
using System;
using System.Collections.ObjectModel;
using System.Data.Common;

using System.Resources;
using System.Security.Permissions;

using CalleFen.Platform.Data;

namespace CalleFen.Platform.Tools.CardManager.DatabaseManager
{
	internal interface IDatabaseEngine
	{
		string Name { get; }
		string DisplayName { get; }

		VersionInfo[] GetSupportedVersions();
        string[] GetServerNames();

		Version GetServerVersion(string connectionString);
		void SetServerEdition(SqlOptions options, string connectionString);
        DbConnectionStringBuilder CreateConnectionStringBuilder();
        /// <summary>
        /// Options are created from a server version, such as the one GetServerVersion returns for
        /// a connection string.
        /// </summary>
        SqlOptions CreateSqlOptions(Version version);
        IDataServices CreateDataServices(SqlOptions options);

		bool CheckConnection(string connectionString);

		string[] GetDatabaseNames(string connectionString);
		bool IsFullTextSearchInstalled(string connectionString);
		void CreateDatabase(string connectionString, string databaseName, SqlOptions options);
		void DeleteDatabase(string connectionString);
		/// <summary>
		/// ExecuteScript returns nothing, so progress reaches the caller only through the supplied
		/// handler.
		/// </summary>
		void ExecuteScript(string connectionString, string script, EventHandler<ProgressEventArgs> progressHandler);

		ReadOnlyCollection<CardLibraryInfo> GetLibraries(string connectionString);
		ReadOnlyCollection<CardInfo> GetCards(string connectionString);

		void DeleteLibrary(string connectionString, Guid cardLibraryId);
		void DeleteCard(string connectionString, Guid cardId);
    }
}
