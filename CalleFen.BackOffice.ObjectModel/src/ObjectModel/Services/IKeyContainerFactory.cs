using System.Security.Cryptography.X509Certificates;

namespace CalleFen.BackOffice.ObjectModel.Services
{
	/// <summary>Defines METHODS for getting the key of the identifying certificate.</summary>
	public interface IKeyContainerFactory
	{
		/// <summary>
		/// The returned container implements IDisposable.
		/// </summary>
		IKeyContainer GetKeyContainerForCertificate(X509Certificate2 certificate);
	}
}
