/*
 * Verifies a long-type-1 signature through the custom signature services via the base class, then
 * sets the result's expiry date. When the complex signature service is present and reports a
 * working state, the date comes from that service. Otherwise it comes from the supplied
 * certificate.
 */
using System;
using System.Diagnostics;

using CalleFen.BackOffice.Attributes;
using CalleFen.BackOffice.DigitalSignature.CadesSignatureBase;
using CalleFen.BackOffice.DigitalSignature.ComplexSignature;
using CalleFen.BackOffice.ObjectModel;

namespace CalleFen.BackOffice.DigitalSignature.CadesXLongType1Signature
{
	internal class CadesXLongType1Verifier : CadesVerifierCustomSignatureBase
	{
		public CadesXLongType1Verifier() : base(DigitalSignatureKind.CadesXLongType1Signature)
		{
		}

		public override VerificationResult Verify(IDataToVerify dataToVerify)
		{
			var custom = dataToVerify as CadesXLongType1DataToVerify;
			if (custom == null)
			{
				throw new ArgumentException(nameof(dataToVerify));
			}
			// The base call never throws on verification failure; it returns an invalid result,
			// and the expiry date is still filled in below.
			var base_result = base.Verify(dataToVerify);
			if (custom.ComplexSignatureService != null && custom.ComplexSignatureService.IsInWorkingState(out _))
			{
				try
				{
					// Only the date lookup is guarded, so a failure here leaves the base result
					// unchanged apart from the missing date.
					base_result.ExpireDate = custom.ComplexSignatureService.GetExpirationDate(new SignatureActionRequest { SignatureData = custom.Signature, SignedData = custom.Content?.DataBytes });
				}
				catch (Exception ex)
				{
					// The failure is logged to the trace and otherwise ignored, so it cannot turn
					// a valid signature into an error.
					Trace.TraceError(ex.ToString());
				}
			}
			else
			{
				// Falls back to the supplied certificate's end date, or null when no certificate
				// was given.
				base_result.ExpireDate = custom.Certificate?.NotAfter;
			}
			return base_result;
		}
	}
}
