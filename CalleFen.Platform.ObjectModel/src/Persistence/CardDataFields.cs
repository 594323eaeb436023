namespace CalleFen.Platform.ObjectModel.Persistence
{
	/// <summary>
	/// InstanceId shares its value, "InstanceID", with RowDataFields.InstanceId, so changing one
	/// makes the two differ.
	/// </summary>
	static public class CardDataFields
	{
		/// <summary>
		/// имя служебного поля InstanceID карточек
		/// </summary>
		public const string InstanceId = "InstanceID";
		public const string Description = "Description";
		/// <summary>
		/// имя служебного поля ChangeDate карточек
		/// </summary>
		public const string ChangeDate = "ChangeDate";
		/// <summary>
		/// имя служебного поля CreateDate карточек
		/// </summary>
		public const string CreateDate = "CreateDate";
		public const string Barcode = "Barcode";
	}
}
