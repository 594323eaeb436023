using System;

namespace CalleFen.BackOffice.Helpers
{
    /// <summary>
    /// Содержит сведения о результате работы метода CheckSignaturePart.
    /// </summary>
    internal sealed class CheckSignaturePartResult
    {
        /// <summary>
        /// Возвращает сведения о результате.
        /// </summary>
        public string Result { get; set; }

        /// <summary>
        /// Возвращает признак истечения срока действия сертификата.
        /// </summary>
        public bool IsExpiredCertificate { get; set;}
        
        /// <summary>
        /// Возвращает признак отзыва сертификата.
        /// </summary>
        public bool IsRevokedCertificate { get; set;}

        /// <summary>
        /// Nullable: stays null when no such date applies.
        /// </summary>
        public DateTime? ClrEntryDate { get; set; }

        /// <summary>
        /// Возвращает дату истечения срока действия сертификата.
        /// </summary>
        public DateTime? ExpireDate { get; set; }
    }
}
