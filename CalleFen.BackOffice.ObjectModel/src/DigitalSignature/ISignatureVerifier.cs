using CalleFen.Platform.ObjectModel;
using CalleFen.BackOffice.ObjectModel;
using System.Security.Cryptography.X509Certificates;
using CalleFen.BackOffice.Localization;

namespace CalleFen.BackOffice.DigitalSignature
{
	/// <summary>
	/// Интерфейс для проверки ЭП.
	/// </summary>
	internal interface ISignatureVerifier
	{
		/// <summary>
		/// Проверка подписи.
		/// </summary>
		/// <param name="dataToVerify">Данные для проверки.</param>
		/// <returns>Результат проверки.</returns>
		VerificationResult Verify( IDataToVerify dataToVerify );
	}
}
