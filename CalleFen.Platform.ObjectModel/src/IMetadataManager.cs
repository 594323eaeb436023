namespace CalleFen.Platform.Data.Metadata
{
	/// <summary>
	/// Metadata service of an object context, added next to its <see cref="IMetadataProvider"/>.
	/// </summary>
	public interface IMetadataManager
	{
	}
}
