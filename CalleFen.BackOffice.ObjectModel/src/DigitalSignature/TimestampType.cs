namespace CalleFen.BackOffice.DigitalSignature
{
	/// <summary>
	/// Типы меток времени.
	/// </summary>
	public enum TimestampType
	{
		/// <summary>
		/// У метки не удалось определить тип.
		/// </summary>
		Unknown,

		/// <summary>
		/// Метка имеет тип CAdES-T.
		/// </summary>
		Cades_T,

		/// <summary>
		/// Метка имеет тип CAdES-X Long с типом 1.
		/// </summary>
		Cades_XLT1,

		/// <summary>
		/// Метка имеет тип CAdES-A.
		/// </summary>
		Cades_A
	}
}
