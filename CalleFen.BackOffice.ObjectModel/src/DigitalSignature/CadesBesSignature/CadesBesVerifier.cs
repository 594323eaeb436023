/*
 * Checks a CAdES-BES signer's signature and reports validity, certificate expiry and the signer
 * certificate's end date. It validates against the supplied certificate when there is one,
 * otherwise against the certificates in the message. If validation fails with the HRESULT the code
 * treats as an expired certificate, the check is repeated on the signature alone and the
 * certificate is marked expired. Any other exception becomes an invalid result carrying the
 * exception message instead of being thrown.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace CalleFen.BackOffice.DigitalSignature.CadesBesSignature
{
	internal class CadesBesVerifier : ISignatureVerifier
	{
		public VerificationResult Verify(IDataToVerify dataToVerify)
		{
			if (dataToVerify == null)
			{
				throw new ArgumentNullException(nameof(dataToVerify));
			}
			if (!(dataToVerify is CadesBesDataToVerify))
			{
				throw new ArgumentException(nameof(dataToVerify));
			}
			var customData = (CadesBesDataToVerify)dataToVerify;
			var certificateIsExpired = false;
			VerificationResult result;
			try
			{
				if (customData.Certificate != null)
				{
					try
					{
						// With false the certificate is validated as well as the signature.
						customData.SignerInfo.CheckSignature(new X509Certificate2Collection(customData.Certificate), false);
					}
					catch (CryptographicException ex1)
					{
						if (Marshal.GetHRForException(ex1) == unchecked((int)0x800B0101))
						{
							// The retry with true checks only the signature, so an expired but
							// otherwise correct signature still counts as valid.
							customData.SignerInfo.CheckSignature(new X509Certificate2Collection(customData.Certificate), true);
							certificateIsExpired = true;
						}
						else
						{
							throw;
						}
					}
				}
				else
				{
					try
					{
						// Without a supplied certificate the check uses the certificates found in
						// the signed message.
						customData.SignerInfo.CheckSignature(false);
					}
					catch (CryptographicException ex2)
					{
						if (Marshal.GetHRForException(ex2) == unchecked((int)0x800B0101))
						{
							customData.SignerInfo.CheckSignature(true);
							certificateIsExpired = true;
						}
						else
						{
							throw;
						}
					}
				}
				result = new VerificationResult
				{
					IsSignatureValid = true,
					IsCertificateExpired = certificateIsExpired,
					ExpireDate = customData.SignerInfo.Certificate?.NotAfter
				};
			}
			catch (Exception ex)
			{
				result = new VerificationResult
				{
					IsSignatureValid = false,
					IsCertificateExpired = certificateIsExpired,
					Message = ex.Message,
					ExpireDate = customData.SignerInfo.Certificate?.NotAfter
				};
			}
			return result;
		}
	}
}
