using System;
using System.Security;

namespace CalleFen.BackOffice.ObjectModel.Services
{
	/// <summary>Provides methods for getting the key of the identifying certificate.</summary>
	public interface IKeyContainer : IDisposable
	{
		/// <summary>
		/// The password arrives as a SecureString rather than a plain string. The container is
		/// IDisposable, so whoever holds it should dispose it.
		/// </summary>
		void SetPassword(SecureString password);

		void OpenKeyContex();
	}
}
