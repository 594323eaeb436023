/*
 * One item of a group operation: name, IDs, data and a writable error code.
 */
using System;

namespace CalleFen.Platform.StorageServer.GroupOperations
{
	internal interface IGroupItem
	{
		string Name { get; }
		Guid ID { get; }
		Guid TypeID { get; }

		string Data { get; }

		int Error { get; set; }
	}
}
