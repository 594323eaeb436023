/*
 * Keeps all the info building inherited from the CAdES-BES provider and reports the signature type
 * as CAdES-T.
 */
using CalleFen.BackOffice.DigitalSignature.CadesBesSignature;
using CalleFen.BackOffice.ObjectModel;

namespace CalleFen.BackOffice.DigitalSignature.CadesTSignature
{
	internal class CadesTInfoProvider : CadesBesInfoProvider
	{
		#region Overrides of InfoProviderBase
		protected override SignatureType GetSignatureType()
		{
			return SignatureType.Cades_T;
		}
		#endregion
	}
}
