/*
 * Marker subtype telling the custom-signature CAdES-T path its input apart by type.
 */
using CalleFen.BackOffice.DigitalSignature.CadesSignatureBase;

namespace CalleFen.BackOffice.DigitalSignature.CadesTSignature
{
	internal class CadesTDataToVerifyCustomSignature : CadesCustomSignatureDataToVerify
	{
	}
}
