/*
 * Three replication states: none, publisher and subscriber, with None as zero.
 */
using System.Data.SqlClient;

namespace CalleFen.Platform.StorageServer.Database
{
	public enum DatabaseReplStates
	{
		None = 0,
		ReplPublisher,
		ReplSubscriber
	}
}
