namespace CalleFen.BackOffice.ObjectModel
{
	/// <summary>
	/// All and Custom take the implicit values 1 and 2.
	/// </summary>
	public enum DeputyAccessRights : int
	{
		/// <summary>
		/// None
		/// </summary>
		None = 0,

		/// <summary>
		/// All
		/// </summary>
		All,

		/// <summary>
		/// Custom
		/// </summary>
		Custom
	}
}
