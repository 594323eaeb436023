/*
 * Three-valued access result; Unknown is 0, the enum's default value.
 */
namespace CalleFen.Platform.StorageServer.View
{
	internal enum AccessCheckResult
	{
		Unknown,
		Denied,
		Allowed
	}
}
