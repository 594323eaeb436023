using System.IO;

namespace CalleFen.BackOffice.DigitalSignature.HashSignature
{
	/// <summary>
	/// Класс, содержащий данные, необходимые для проверки электронно-цифровой подписи типа Hash
	/// </summary>
	internal class HashSignatureDataToVerify : IDataToVerify
	{
		
		/// <summary>
		/// Expected SHA-512 hash of the signed data.
		/// </summary>
		public byte[] Signature
		{
			get;
			set;
		}

		/// <summary>
		/// Данные для проверки
		/// </summary>
		public Stream SignedData
		{
			get;
			set;
		}
	}
}
