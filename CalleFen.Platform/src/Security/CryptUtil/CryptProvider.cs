using System.Collections.Generic;
using System.Linq;

namespace CalleFen.Platform.Security.CryptUtil
{
	/// <summary>
	/// Поставщик шифрования заданного типа и алгоритмы, которые он поддерживает.
	/// </summary>
	public sealed class CryptProvider
	{
		private readonly IEnumerable<CryptAlgorithmInfo> algorithms;

		internal CryptProvider(int providerType, string name, IEnumerable<CryptAlgorithmInfo> algorithms)
		{
			this.ProviderType = providerType;
			this.Name = name;
			this.algorithms = algorithms;
		}

		/// <summary>
		/// Тип поставщика CryptoAPI (PROV_*).
		/// </summary>
		public int ProviderType { get; }

		/// <summary>
		/// Имя поставщика; пустое имя означает поставщика по умолчанию для типа.
		/// </summary>
		public string Name { get; }

		public IEnumerable<CryptAlgorithmInfo> GetSupportedAlgorithms(CryptAlgorithmType type)
		{
			return this.algorithms.Where(algorithm => algorithm.Type == type).ToList();
		}
	}
}
