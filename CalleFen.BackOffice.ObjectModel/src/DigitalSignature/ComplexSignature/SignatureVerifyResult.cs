/*
 * Combinable signature check flags: each is a distinct bit, so Ok with SignatureCertificateExpired
 * gives 5.
 */
using System;

namespace CalleFen.BackOffice.DigitalSignature.ComplexSignature
{
	[Flags]
	public enum SignatureVerifyResult
	{
		None = 0,

		Ok = 1,

		SignatureMatchesData = 2,

		SignatureCertificateExpired = 4,

		SignatureCertificateRevoked = 8,

		TimestampCertificateExpired = 16,

		TimestampCertificateRevoked = 32
	}
}
