namespace CalleFen.Platform.ObjectModel
{
	/// <summary>
	/// Incapsulates initial deta for collections of objects.
	/// </summary>
	public class ObjectCollectionInitializationData
	{
		/// <summary>
		/// Gets/sets delegate to retrieve items of collection.
		/// </summary>
		public ObjectCollectionItemsGettingDelegate ItemsGettingDelegate { get; set; }
	}
}
