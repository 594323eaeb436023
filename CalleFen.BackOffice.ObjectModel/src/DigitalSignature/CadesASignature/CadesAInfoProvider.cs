/*
 * Reuses all the info building inherited from the long-type-1 provider and changes only the
 * reported signature type, to CAdES-A.
 */
using CalleFen.BackOffice.DigitalSignature.CadesXLongType1Signature;
using CalleFen.BackOffice.ObjectModel;

namespace CalleFen.BackOffice.DigitalSignature.CadesASignature
{
	internal class CadesAInfoProvider : CadesXLongType1InfoProvider
	{
		#region Overrides of CadesXLongType1InfoProvider
		protected override SignatureType GetSignatureType()
		{
			return SignatureType.Cades_A;
		}
		#endregion
	}
}
