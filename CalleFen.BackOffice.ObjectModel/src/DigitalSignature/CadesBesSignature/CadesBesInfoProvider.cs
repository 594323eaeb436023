/*
 * Keeps all the info building inherited from InfoProviderBase and reports the signature type as
 * CAdES-BES.
 */
using CalleFen.BackOffice.DigitalSignature.CadesSignatureBase;
using CalleFen.BackOffice.ObjectModel;

namespace CalleFen.BackOffice.DigitalSignature.CadesBesSignature
{
	internal class CadesBesInfoProvider : InfoProviderBase
	{
		#region Overrides of InfoProviderBase
		protected override SignatureType GetSignatureType()
		{
			return SignatureType.Cades_BES;
		}
		#endregion
	}
}
