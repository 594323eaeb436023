/*
 * Marker subtype of the custom-signature verification data that lets the CAdES-A verifier
 * recognise its input by type.
 */
using CalleFen.BackOffice.DigitalSignature.CadesSignatureBase;

namespace CalleFen.BackOffice.DigitalSignature.CadesASignature
{
	internal class CadesADataToVerify : CadesCustomSignatureDataToVerify
	{
	}
}
