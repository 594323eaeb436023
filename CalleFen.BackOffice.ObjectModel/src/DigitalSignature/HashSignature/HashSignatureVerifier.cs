/*
 * Checks a hash-type signature by recomputing the SHA-512 digest of the signed stream and
 * comparing it byte for byte with the stored signature. No certificate is involved, so expiry is
 * always reported false.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using CalleFen.Platform.IO;

namespace CalleFen.BackOffice.DigitalSignature.HashSignature
{
	internal class HashSignatureVerifier : ISignatureVerifier
	{
		public VerificationResult Verify(IDataToVerify dataToVerify)
		{
			if (dataToVerify == null)
				throw new ArgumentNullException("dataToVerify");
			if (!(dataToVerify is HashSignatureDataToVerify))
				throw new ArgumentException("dataToVerify");

			HashSignatureDataToVerify hashSignatureDataToVerify = (HashSignatureDataToVerify)dataToVerify;

			using (SHA512Managed shaM = new SHA512Managed())
			{
				// Hashing starts at the stream's current position.
				byte[] hash = shaM.ComputeHash(hashSignatureDataToVerify.SignedData);
				return new VerificationResult()
				{
					IsSignatureValid = hash.SequenceEqual(hashSignatureDataToVerify.Signature),
					IsCertificateExpired = false
				};
			}
		}
	}
}
