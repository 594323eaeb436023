/*
 * Recognises a CAdES-T signature for the custom-signature path by a timestamp token in any
 * signer's unsigned attributes. It then packs the parse result into the input type expected by
 * CadesTVerifierCustomSignature.
 */
namespace CalleFen.BackOffice.DigitalSignature.CadesTSignature
{
	internal class CadesTSignaturePatternCustomSignature : ISignaturePattern
	{
		private const string TimeStampTokenOid = "1.2.840.113549.1.9.16.2.14";

		public bool CheckForMatching(SignatureParseResult signatureParseResult)
		{
			var signedCms = signatureParseResult.SignedCms;
			// A null CMS or one with no signers cannot carry the attribute, so both return false
			// early.
			if (signedCms == null || signedCms.SignerInfos.Count == 0)
			{
				return false;
			}
			var signerInfos = signedCms.SignerInfos;
			var signerInfoEnumerator = signerInfos.GetEnumerator();
			while (signerInfoEnumerator.MoveNext())
			{
				var signerInfo = signerInfoEnumerator.Current;
				var enumerator = signerInfo.UnsignedAttributes.GetEnumerator();
				while (enumerator.MoveNext())
				{
					// Unlike CadesTSignaturePattern, only the timestamp-token OID is accepted
					// here.
					if (enumerator.Current.Oid.Value == TimeStampTokenOid)
					{
						return true;
					}
				}
			}
			return false;
		}

		public IDataToVerify Pack(SignatureParseResult signatureParseResult)
		{
			// No ComplexSignatureService is copied, since the custom CAdES-T verifier works only
			// through CustomSignatureServices.
			return new CadesTDataToVerifyCustomSignature
			{
				Certificate = signatureParseResult.Certificate,
				Content = signatureParseResult.SignatureData,
				Signature = signatureParseResult.Signature,
				CustomSignatureServices = signatureParseResult.CustomSignatureServices,
				Detached = signatureParseResult.Detached
			};
		}
	}
}
