using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities
{
	/// <summary>
	/// Представляет результат проверки подписей документа.
	/// </summary>
	public sealed class BaseCardSignatureVerification
	{
		#region Private fields

        /// <summary>
        /// Only the Message text of this exception is used: IsExpiredCertificate and IsValid
        /// compare result strings to it, so a result counts as expiry only if it holds exactly this
        /// message.
        /// </summary>
        private static readonly CryptographicException expiredException = new CryptographicException(unchecked((int)0x800B0101));

		private bool isExpiredCertificate;
		private bool isRevokedCertificate;
		private DateTime? revokeClrEntryDate;
		private DateTime signatureDate;
		#endregion

		#region Internal constructors
		/// <summary>
		/// Results starts empty, and IsValid is false until at least one result is added.
		/// </summary>
		internal BaseCardSignatureVerification(DateTime signatureDate)
		{
			Results = new Dictionary<BaseCardSignaturePart, string>();
			this.signatureDate = signatureDate;
		}
		#endregion
		/// <summary>
		/// Получает словарь, в котором сопоставляется проверяемое вложение с результатом проверки подписи для него.
		/// </summary>
		public IDictionary<BaseCardSignaturePart, string> Results
		{
			get;
			private set;
		}

		/// <summary>
		/// Получает признак неподписанного основного файла.
		/// </summary>
		public bool IsNotAllMainFilesSigned
		{
			get;
			internal set;
		}

		/// <summary>
		/// Получает признак валидного сертификата.
		/// </summary>
		public bool IsValidCertificate
		{
			get;
			internal set;
		}

		/// <summary>
		/// Получает признак просроченного сертификата.
		/// </summary>
		public bool IsExpiredCertificate
		{
			get
			{
				if (!isExpiredCertificate)
				{
					// Without an explicit mark, expiry is inferred from any result whose text
					// equals the expired message.
					return Results.Count > 0 ? Results.Any(r => r.Value == expiredException.Message) : false;
				}
				return true;
			}
		}

		/// <summary>
		/// Получает признак отозванного сертификата.
		/// </summary>
		public bool IsRevokedCertificate
		{
			get { return isRevokedCertificate; }
		}

		/// <summary>
		/// Получает штамп отзыва сертификата.
		/// </summary>
		public DateTime? RevokeClrEntryDate
		{
			get { return revokeClrEntryDate; }
		}

		/// <summary>
		/// True only when there is at least one result, every non-empty result is one of the
		/// accepted texts, and any revocation is dated after signing. The expired message is among
		/// the accepted texts, so expiry alone does not make this false.
		/// </summary>
		public bool IsValid
		{
			get
			{
				if (this.Results.Count > 0)
				{
					if (!this.Results.Any(r=> !string.IsNullOrEmpty(r.Value) &&
						r.Value != BaseCardSignatureVerification.expiredException.Message
						&& r.Value != Resources.BaseCardService_SignatureCorrect
						&& r.Value != Resources.BaseCardService_HashCorrect
						&& r.Value != Resources.BaseCardService_SignatureCanNotBeValidated
						))
					{
                        if (IsRevokedCertificate)
                        {
                            // Документ подписан отозванным сертификатом. Необходимо проверить, когда была проставлена дата отзыва:
                            // Если подписан после отзыва - то подпись не валидна.
                            // Если подписан до отзыва - еще надо проверить наличие штампа отзыва и его дату:
                            // Если штамп отзыва отсутствует - нельзя считать подпись валидной.
                            // Если штамп отзыва присутствует, но его дата больше, чем дата подписи - подпись считается валидной.
                            return this.revokeClrEntryDate.HasValue && this.revokeClrEntryDate.Value > this.signatureDate;
                        }
                        return true;
                    }
					else
					{
						return false;
					}
				}
				return false;
			}
		}
		/// <summary>
		/// Выставляет признак просроченного сертификата.
		/// </summary>
		internal void MarkCertificateExpired()
		{
			isExpiredCertificate = true;
		}

		/// <summary>
		/// Выставляет признак отозванного сертификата.
		/// </summary>
		/// <param name="revokeClrEntryDate">
		/// Дата отзыва сертификата из штампа об отзыве. Если неизвестна - будет null.
		/// </param>
		internal void MarkCertificateRevoked(DateTime? revokeClrEntryDate)
		{
			isRevokedCertificate = true;
			// A repeated call overwrites the stored date, including with null.
			this.revokeClrEntryDate = revokeClrEntryDate;
		}
	}
}
