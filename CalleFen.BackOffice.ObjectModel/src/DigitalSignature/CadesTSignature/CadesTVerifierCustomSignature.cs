/*
 * Verifies CAdES-T signatures through the custom signature services by fixing the signature kind
 * to CAdES-T in the shared base verifier.
 */
using CalleFen.BackOffice.DigitalSignature.CadesSignatureBase;
using CalleFen.BackOffice.ObjectModel;

namespace CalleFen.BackOffice.DigitalSignature.CadesTSignature
{
	internal class CadesTVerifierCustomSignature : CadesVerifierCustomSignatureBase
	{
		public CadesTVerifierCustomSignature() : base(DigitalSignatureKind.CadesTSignature)
		{
		}
	}
}
