/*
 * Revocation reasons with the X.509 reason-code numbers 0 to 6; default Unspecified.
 */
namespace CalleFen.BackOffice.ObjectModel.Services
{
	public enum RevokeReason
	{
		Unspecified = 0,
		KeyCompromise = 1,
		CaCompromise = 2,
		AffilationChanged = 3,
		Superseded = 4,
		CessationOfOperation = 5,
		CertificateHold = 6
	}
}
