/*
 * Verifies a CAdES-A signature by passing the raw signature and signed bytes to the complex
 * signature service and mapping its result flags onto a VerificationResult. Unlike the other
 * verifiers, failures are not turned into an invalid result here but propagate to the caller.
 */
using System.Security.Cryptography;

using CalleFen.BackOffice.DigitalSignature.ComplexSignature;

namespace CalleFen.BackOffice.DigitalSignature.CadesASignature
{
	internal class CadesAVerifier : ISignatureVerifier
	{
		#region Implementation of ISignatureVerifier

		public VerificationResult Verify(IDataToVerify dataToVerify)
		{
			// A null input also fails this type test, so it raises ArgumentException rather than
			// ArgumentNullException.
			if (!(dataToVerify is CadesADataToVerify data))
			{
				throw new System.ArgumentException(nameof(dataToVerify));
			}
			if (data.ComplexSignatureService == null)
			{
				throw new CryptographicException("CryptoPro integration module is missing.");
			}
			// With no content accessor the signed data is sent as null.
			VerificationResponse response = data.ComplexSignatureService.VerifySignature(new SignatureActionRequest { SignatureData = data.Signature, SignedData = data.Content?.DataBytes });

			return new VerificationResult
			{
				IsSignatureValid = response.Result.HasFlag(SignatureVerifyResult.Ok),
				IsCertificateExpired = response.Result.HasFlag(SignatureVerifyResult.SignatureCertificateExpired),
				ExpireDate = response.ExpirationDate
			};
		}

		#endregion
	}
}
