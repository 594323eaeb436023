/*
 * Matches a parsed signature as CAdES-BES and packs its signer and certificate for
 * CadesBesVerifier.
 */
namespace CalleFen.BackOffice.DigitalSignature.CadesBesSignature
{
	internal class CadesBesSignaturePattern : ISignaturePattern
	{
		private const string Pkcs9SignatureTimestampOid = "1.3.6.1.4.1.311.88.5.5";
		private const string TimeStampTokenAttributeOid = "1.2.840.113549.1.9.16.2.14";

		public bool CheckForMatching(SignatureParseResult signatureParseResult)
		{
			// Any parsed CMS matches regardless of its attributes; only a result without a
			// SignedCms is rejected.
			return signatureParseResult.SignedCms != null;
		}

		public IDataToVerify Pack(SignatureParseResult signatureParseResult)
		{
			return new CadesBesDataToVerify
			{
				SignerInfo = signatureParseResult.SignerInfo,
				Certificate = signatureParseResult.Certificate
			};
		}
	}
}
