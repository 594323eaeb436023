namespace CalleFen.Platform.StorageServer
{
	/// <summary>
	/// Values that mark an optional setting as not set.
	/// </summary>
	internal enum UninitializedValues
	{
		DefaultIntValue = int.MinValue,
	}
}
