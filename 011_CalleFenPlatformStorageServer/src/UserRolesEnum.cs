namespace CalleFen.Platform.StorageServer
{
}
