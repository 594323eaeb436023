/*
 * Outcome of a verification: validity, certificate expiry, a message and an optional expiry date.
 */
using System;

namespace CalleFen.BackOffice.DigitalSignature
{
	public class VerificationResult
	{
		public bool IsSignatureValid { get; set; }

		public bool IsCertificateExpired { get; set; }

		public string Message { get; set; }

		public DateTime? ExpireDate { get; set; }
	}
}
