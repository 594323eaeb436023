/*
 * Verifies an X.509 certificate and reports, with an info string, whether the certificate is
 * supported.
 */
using System.Security.Cryptography.X509Certificates;

namespace CalleFen.BackOffice.ObjectModel.Services
{
	public interface IOcspService
	{
		void Verify(X509Certificate2 certificate);

		bool IsCertificateSupported(X509Certificate2 certificate, out string info);
	}
}
