using System.Security.Permissions;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities
{
    /// <summary>
    /// Представляет атрибут метки времени.
    /// </summary>
    [HostProtection(SecurityAction.LinkDemand, MayLeakOnAbort = true)]
    public sealed class TimeStampTokenAttribute : Pkcs9AttributeObject
    {
        /// <summary>
        /// Fixed OID; changing it stops existing timestamp tokens from being recognised.
        /// </summary>
        const string oid = "1.2.840.113549.1.9.16.2.14";

        /// <summary>
        /// Создает экземпляр класса <see cref="TimeStampTokenAttribute"/>.
        /// </summary>
        public TimeStampTokenAttribute() : base(oid, new byte[0]) { }

        /// <summary>
        /// Создает экземпляр класса <see cref="TimeStampTokenAttribute"/> из представления в кодировке DER блоба.
        /// </summary>
        /// <param name="encodedBytes">Представление в кодировке DER блоба.</param>
        public TimeStampTokenAttribute(byte[] encodedBytes) : base(oid, encodedBytes) { }
    }
}
