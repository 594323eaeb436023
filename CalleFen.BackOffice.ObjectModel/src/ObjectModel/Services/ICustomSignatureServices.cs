using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography.X509Certificates;

using CalleFen.BackOffice.DigitalSignature;

namespace CalleFen.BackOffice.ObjectModel.Services
{
	/// <summary>
	/// Предоставляет сервисы, связанные с реализацией механизма ЭЦП, характерного для модуля Управление информацией, в независимости от выбранного провайдера сервисов ЭЦП.
	/// </summary>
	[Obsolete("This interface will be removed. Do not use it for any purpose.")]
	public interface ICustomSignatureServices : IServiceWithWorkingState
	{
		/// <summary>
		/// Создает присоединенную (к подписываемым данным) электронную подпись данных.
		/// Присоединенная электронная подпись содержит сами подписываемые данные.
		/// </summary>
		/// <param name="certificate">Сертификат.</param>
		/// <param name="attributes">Атрибуты.</param>
		/// <param name="content">Подписываемое содержимое.</param>
		byte[] Sign(X509Certificate2 certificate, IDictionary<string, byte[]> attributes, string tsaAddress, Stream content, bool detached);

        /// <summary>
        /// Same as the Sign overload without signatureKind, but produces a signature of the given
        /// kind. The interface is marked Obsolete, so new code should not call it.
        /// </summary>
        byte[] Sign(
            X509Certificate2 certificate,
            IDictionary<string, byte[]> attributes,
            string tsaAddress,
            Stream content,
            bool detached,
            DigitalSignatureKind signatureKind);

        /// <summary>
        /// Проверяет присоединенную (к подписываемым данным) электронную подпись данных.
        /// Присоединенная электронная подпись должна содержать сами подписываемые данные.
        /// </summary>
        /// <param name="data">Интерфейс, предоставляющий доступ к проверяемому содержимому.</param>
        void VerifyAttached(ISignatureDataAccessor data);

        /// <summary>
        /// Verifies an attached signature, in which the signed data travels inside the signature,
        /// expecting the given signature kind.
        /// </summary>
        void VerifyAttached(ISignatureDataAccessor data, DigitalSignatureKind signatureKind);

        /// <summary>
        /// Проверяет отсоединенную (к подписываемым данным) электронную подпись данных.
        /// </summary>
        /// <remarks>
        /// <para>Метод не проверяет сертификат.</para> 
        /// </remarks>
        /// <param name="data">Интерфейс, предоставляющий доступ к проверяемому содержимому.</param>
		/// <param name="signature">Проверяемая подпись.</param>
        void VerifyDetached(ISignatureDataAccessor data, byte[] signature);
		/// <summary>
		/// Verifies a detached signature against the data, expecting the given signature kind. Per
		/// the overload above, the certificate is not checked here.
		/// </summary>
		void VerifyDetached(ISignatureDataAccessor data, byte[] signature, DigitalSignatureKind signatureKind);
	}
}
