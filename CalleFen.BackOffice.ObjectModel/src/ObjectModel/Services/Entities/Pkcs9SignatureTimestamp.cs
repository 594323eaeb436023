using System.Security.Permissions;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities
{
    /// <summary>
    /// Представляет доверенную метку времени подписи.
    /// </summary>
    [HostProtection(SecurityAction.LinkDemand, MayLeakOnAbort = true)]
    public sealed class Pkcs9SignatureTimestamp : Pkcs9AttributeObject
    {
        /// <summary>
        /// Fixed OID; changing it makes existing timestamps unreadable as this attribute.
        /// </summary>
        const string oid = "1.3.6.1.4.1.311.88.5.5";

        /// <summary>
        /// Создает экземпляр класса <see cref="Pkcs9SignatureTimestamp"/>.
        /// </summary>
        public Pkcs9SignatureTimestamp() : base(oid, new byte[0]) { }

        /// <summary>
        /// Создает экземпляр класса <see cref="Pkcs9SignatureTimestamp"/> из представления в кодировке DER блоба.
        /// </summary>
        /// <param name="encodedBytes">Представление в кодировке DER блоба.</param>
        public Pkcs9SignatureTimestamp(byte[] encodedBytes) : base(oid, encodedBytes) { }
    }
}
