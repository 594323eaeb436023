using System.Security.Cryptography.X509Certificates;

namespace CalleFen.BackOffice.ObjectModel.Services
{
	/// <summary>Defines methods for using implementations of the GostCryptography IKeyContainerFactory interface.
	/// </summary>
	public interface IKeyContainerFactoryAggregatorService
	{
		/// <summary>
		/// Adds a factory to the set this service draws on when it is asked for a container.
		/// </summary>
		void RegisterFactory(IKeyContainerFactory containerFactory);

		IKeyContainer GetMatchingKeyContainerForCertificate(X509Certificate2 cert);
	}
}
