using System.Collections.Generic;
using System.Security.Cryptography;

namespace CalleFen.Platform.Security.CryptUtil
{
	/// <summary>
	/// Создает поставщиков шифрования по типу CryptoAPI из настроек. Поставщики работают на
	/// криптографии .NET Framework: RSA-поставщики PROV_RSA_FULL и PROV_RSA_AES с теми алгоритмами их
	/// типа, которые вычисляет .NET Framework (без MD2, MD4 и RC4).
	/// </summary>
	public static class CryptProviderFactory
	{
		private const int PROV_RSA_FULL = 1;
		private const int PROV_RSA_AES = 24;

		// NTE_PROV_TYPE_NOT_DEF: CryptAcquireContext's answer for a provider type it does not know.
		private const int NTE_PROV_TYPE_NOT_DEF = unchecked((int)0x80090017);

		private static readonly CryptAlgorithmInfo[] RsaFullAlgorithms =
		{
			new CryptAlgorithmInfo(0x8003, "MD5", CryptAlgorithmType.Hash),
			new CryptAlgorithmInfo(0x8004, "SHA1", CryptAlgorithmType.Hash),
			new CryptAlgorithmInfo(0x6602, "RC2", CryptAlgorithmType.Encryption),
			new CryptAlgorithmInfo(0x6601, "DES", CryptAlgorithmType.Encryption),
			new CryptAlgorithmInfo(0x6609, "TripleDES", CryptAlgorithmType.Encryption),
			new CryptAlgorithmInfo(0x6603, "TripleDES", CryptAlgorithmType.Encryption)
		};

		private static readonly CryptAlgorithmInfo[] RsaAesAlgorithms =
		{
			new CryptAlgorithmInfo(0x800C, "SHA256", CryptAlgorithmType.Hash),
			new CryptAlgorithmInfo(0x800D, "SHA384", CryptAlgorithmType.Hash),
			new CryptAlgorithmInfo(0x800E, "SHA512", CryptAlgorithmType.Hash),
			new CryptAlgorithmInfo(0x660E, "AES", CryptAlgorithmType.Encryption),
			new CryptAlgorithmInfo(0x660F, "AES", CryptAlgorithmType.Encryption),
			new CryptAlgorithmInfo(0x6610, "AES", CryptAlgorithmType.Encryption)
		};

		/// <summary>
		/// Создает поставщика шифрования.
		/// </summary>
		/// <param name="providerType">Тип поставщика CryptoAPI.</param>
		/// <param name="providerName">Имя поставщика.</param>
		/// <exception cref="CryptographicException">Тип поставщика не поддерживается.</exception>
		public static CryptProvider CreateProvider(int providerType, string providerName)
		{
			var algorithms = new List<CryptAlgorithmInfo>(RsaFullAlgorithms);
			switch (providerType)
			{
				case PROV_RSA_FULL:
					break;
				case PROV_RSA_AES:
					algorithms.AddRange(RsaAesAlgorithms);
					break;
				default:
					throw new CryptographicException(NTE_PROV_TYPE_NOT_DEF);
			}
			return new CryptProvider(providerType, providerName, algorithms);
		}
	}
}
