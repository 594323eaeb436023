namespace CalleFen.Platform.Security.CryptUtil
{
	/// <summary>
	/// Алгоритм, который поддерживает поставщик шифрования.
	/// </summary>
	public sealed class CryptAlgorithmInfo
	{
		internal CryptAlgorithmInfo(int algId, string name, CryptAlgorithmType type)
		{
			this.AlgID = algId;
			this.Name = name;
			this.Type = type;
		}

		/// <summary>
		/// Идентификатор алгоритма CryptoAPI (ALG_ID), например 0x800C для SHA-256; он хранится в
		/// настройках.
		/// </summary>
		public int AlgID { get; }

		/// <summary>
		/// Имя алгоритма в .NET Framework (CryptoConfig), например "SHA256".
		/// </summary>
		public string Name { get; }

		public CryptAlgorithmType Type { get; }
	}
}
