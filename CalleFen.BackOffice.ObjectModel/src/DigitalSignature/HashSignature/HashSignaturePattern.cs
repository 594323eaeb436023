namespace CalleFen.BackOffice.DigitalSignature.HashSignature
{
	/// <summary>
	/// Matches only input flagged as a hash; no CMS decoding is involved.
	/// </summary>
	internal class HashSignaturePattern : ISignaturePattern
	{
		/// <summary>
		/// Проверяет, соответствуют ли данные разбора подписи шаблону
		/// </summary>
		/// <param name="signatureParseResult">Данные разбора подписи</param>
		public bool CheckForMatching(SignatureParseResult signatureParseResult)
		{
			return signatureParseResult.IsHash;
		}

		/// <summary>
		/// Упаковывает экземпляр класса SignatureParseResult в экземпляр класса DataToVerifyBase
		/// </summary>
		/// <param name="signatureParseResult">Данные результата разбора подписи</param>
		/// <returns>Типизованные данные результата разбора подписи</returns>
		public IDataToVerify Pack(SignatureParseResult signatureParseResult)
		{
			// The raw signature bytes are the stored hash, and the content is hashed again when
			// verified.
			return new HashSignatureDataToVerify()
			{
				Signature = signatureParseResult.Signature,
				SignedData = signatureParseResult.Content
			};
		}
	}
}
