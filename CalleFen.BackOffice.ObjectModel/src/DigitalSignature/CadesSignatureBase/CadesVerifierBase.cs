/*
 * Template for signature verifiers: Verify clears the expiry flag, runs the subclass's VerifyData
 * and wraps its boolean in a VerificationResult. Any exception from VerifyData becomes an invalid
 * result with the exception message. Subclasses call CheckForCertificateExpired in their catch
 * blocks to set the flag the result reports.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

namespace CalleFen.BackOffice.DigitalSignature.CadesSignatureBase
{
	internal abstract class CadesVerifierBase : ISignatureVerifier
	{
		/// <summary>
		/// This flag is reset at the start of each Verify call, so it reflects only that call.
		/// </summary>
		public bool CertificateIsExpired
		{
			get;
			set;
		}

		public virtual VerificationResult Verify(IDataToVerify dataToVerify)
		{
			if (dataToVerify == null)
			{
				throw new ArgumentNullException(nameof(dataToVerify));
			}
			CertificateIsExpired = false;
			try
			{
				var flag = VerifyData(dataToVerify);
				return new VerificationResult
				{
					IsSignatureValid = flag,
					IsCertificateExpired = CertificateIsExpired
				};
			}
			catch (Exception ex)
			{
				return new VerificationResult
				{
					IsSignatureValid = false,
					IsCertificateExpired = CertificateIsExpired,
					Message = ex.Message
				};
			}
		}

		/// <summary>
		/// Sets the expiry flag and returns true only when the exception carries the HRESULT
		/// treated as an expired certificate; callers rethrow when it returns false.
		/// </summary>
		protected bool CheckForCertificateExpired(CryptographicException ex)
		{
			if (Marshal.GetHRForException(ex) == unchecked((int)0x800B0101))
			{
				CertificateIsExpired = true;
				return true;
			}
			return false;
		}

		protected abstract bool VerifyData(IDataToVerify dataToVerify);
	}
}
