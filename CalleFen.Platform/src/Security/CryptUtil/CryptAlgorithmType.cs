namespace CalleFen.Platform.Security.CryptUtil
{
	/// <summary>
	/// Класс алгоритма поставщика шифрования.
	/// </summary>
	public enum CryptAlgorithmType
	{
		/// <summary>
		/// Алгоритм хэширования.
		/// </summary>
		Hash,

		/// <summary>
		/// Алгоритм шифрования данных.
		/// </summary>
		Encryption
	}
}
