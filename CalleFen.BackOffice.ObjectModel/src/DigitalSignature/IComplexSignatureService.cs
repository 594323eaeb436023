using System;
using CalleFen.BackOffice.ObjectModel;

using CalleFen.BackOffice.DigitalSignature.ComplexSignature;

namespace CalleFen.BackOffice.DigitalSignature
{
	/// <summary>
	/// Интерфейс для реализации сервиса для проверки или подпифывания ЭП.
	/// </summary>
	public interface IComplexSignatureService : IServiceWithWorkingState
	{
		/// <summary>
		/// Извлечение времени окончания действия сертификата.
		/// </summary>
		/// <param name="request">Запрос.</param>
		/// <returns>Время окончания действия сертификата.</returns>
		DateTime GetExpirationDate(SignatureActionRequest request);

		/// <summary>
		/// Определение типа подписи.
		/// </summary>
		/// <param name="signatureBytes">Массив с байтами подписи.</param>
		/// <returns>Определенный тип подписи.</returns>
		SignatureType GetSignatureType(byte[] signatureBytes);

		/// <summary>
		/// Проверка подписи.
		/// </summary>
		/// <param name="request">Запрос.</param>
		/// <returns>Ответ.</returns>
		VerificationResponse VerifySignature(SignatureActionRequest request);

		/// <summary>
		/// Улучшение подписи.
		/// </summary>
		/// <param name="request">Запрос.</param>
		/// <returns>Ответ.</returns>
		/// Метод не проверяет получаемую подпись.
		SignatureActionResponse EnhanceSignature(SignatureActionRequest request);

		/// <summary>
		/// Проверка и улучшение подписи.
		/// </summary>
		/// <param name="request">Запрос.</param>
		/// <returns>Ответ.</returns>
		SignatureActionResponse VerifyAndEnhanceSignature(SignatureActionRequest request);
		/// <summary>
		/// Возвращает информацию о подписи
		/// </summary>
		/// <param name="request">Запрос.</param>
		SignatureInfo GetSignatureInfo(SignatureActionRequest request);
	}
}

namespace CalleFen.BackOffice.ObjectModel
{
	/// <summary>
	/// Типы подписей.
	/// </summary>
	public enum SignatureType
	{
		/// <summary>
		/// Members have no explicit values, so each value is its position in the list. Inserting a
		/// member anywhere but the end renumbers every member after it.
		/// </summary>
		Unknown,

		/// <summary>
		/// Members run from a plain hash through the CAdES levels in declaration order.
		/// </summary>
		Hash,

		Cades_BES,

		Cades_T,

		Cades_C,

		Cades_XLT1,

		Cades_A
	}
}
