namespace CalleFen.Platform.ObjectModel
{
	/// <summary>
	/// Provides access to the owning object context.
	/// </summary>
	internal interface IObjectContextHolder
	{
		/// <summary>
		/// Gets the object context.
		/// </summary>
		ObjectContext ObjectContext { get; }
	}
}
