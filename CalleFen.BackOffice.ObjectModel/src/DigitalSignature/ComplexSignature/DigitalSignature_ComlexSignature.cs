/*
 * Request and response shapes for the complex signature service. A request carries the signature
 * bytes, the separately signed bytes for detached signatures, and an expiry threshold. Responses
 * report the detected type, expiry, result and error text.
 */
using System;
using CalleFen.BackOffice.ObjectModel;
using CalleFen.BackOffice.ObjectModel.Services;

namespace CalleFen.BackOffice.DigitalSignature.ComplexSignature
{
	public class SignatureActionRequest
	{
		public SignatureActionRequest()
		{
		}

		public byte[] SignatureData { get; set; }
		public byte[] SignedData { get; set; }
		public byte[] PublicKey { get; set; }
		public DateTime SignatureExpireDateThreshold { get; set; }
	}

	public class SignatureActionResponse
	{
		public SignatureActionResponse()
		{
		}

		public SignatureType SignatureType { get; set; }

		public DateTime? ExpireDate { get; set; }

		public SignatureVerifyResult? Result { get; set; }

		public byte[] UpdatedSignature { get; set; }

		public string ErrorDetails { get; set; }

		public override string ToString()
		{
			// UpdatedSignature is shown only as its length, 0 when null, so a 2048-byte array
			// prints as "2048 bytes" rather than its contents.
			return $"SignatureType: {SignatureType}, ExpireDate: {ExpireDate}, Result: {Result}, UpdatedSignature: {UpdatedSignature?.Length ?? 0} bytes, ErrorDetails: {ErrorDetails}";
		}
	}

	public class VerificationResponse
	{
		public VerificationResponse()
		{
		}

		public DateTime ExpirationDate { get; set; }
		public SignatureType SignatureType { get; set; }
		public SignatureVerifyResult Result { get; set; }
		public string ErrorDetails { get; set; }

		public override string ToString()
		{
			// ErrorDetails is not part of this summary.
			return $"ExpirationDate: {ExpirationDate}, SignatureType: {SignatureType}, Result: {Result}";
		}
	}
}
