/*
 * Verifies CAdES signatures through the custom signature services, in attached or detached mode
 * depending on the input. The constructor fixes the signature kind passed to those services. An
 * expired-certificate failure is recorded and the signature still counts as valid; any other
 * failure escapes to the base class, which turns it into an invalid result.
 */
using System;
using System.Security.Cryptography;

using CalleFen.BackOffice.ObjectModel;

namespace CalleFen.BackOffice.DigitalSignature.CadesSignatureBase
{
	internal class CadesVerifierCustomSignatureBase : CadesVerifierBase
	{
		private readonly DigitalSignatureKind signatureKind;

		public CadesVerifierCustomSignatureBase(DigitalSignatureKind signatureKind)
		{
			// Auto (no kind chosen) and hash signatures have no CAdES verification path through the
			// module.
			if (signatureKind == DigitalSignatureKind.Auto || signatureKind == DigitalSignatureKind.HashSignature)
			{
				throw new ArgumentOutOfRangeException(nameof(signatureKind));
			}
			this.signatureKind = signatureKind;
		}

		/// <summary>
		/// Raising here rather than returning false lets the base class put the exception message
		/// into the result.
		/// </summary>
		protected override bool VerifyData(IDataToVerify dataToVerify)
		{
			if (!(dataToVerify is CadesCustomSignatureDataToVerify))
			{
				throw new ArgumentException(nameof(dataToVerify));
			}
			var customData = (CadesCustomSignatureDataToVerify)dataToVerify;
			if (customData.CustomSignatureServices == null)
			{
				throw new CryptographicException("CryptoPro integration module is missing.");
			}
			try
			{
				// Detached signatures need the raw signature alongside the content; attached ones
				// carry the content inside the signature data.
				if (customData.Detached)
				{
					customData.CustomSignatureServices.VerifyDetached(customData.Content, customData.Signature, signatureKind);
				}
				else
				{
					customData.CustomSignatureServices.VerifyAttached(customData.Content, signatureKind);
				}
			}
			catch (CryptographicException ex)
			{
				if (!CheckForCertificateExpired(ex))
				{
					throw;
				}
			}
			// Reaching this point means the services raised nothing, or only the expiry error, so
			// the signature is reported valid.
			return true;
		}
	}
}
