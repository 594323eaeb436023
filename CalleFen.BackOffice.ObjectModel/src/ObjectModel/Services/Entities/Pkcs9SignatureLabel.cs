using System;
using System.Security;
using System.Security.Cryptography;
using System.Security.Permissions;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Pkcs;
using CalleFen.BackOffice.ObjectModel;
using CalleFen.BackOffice;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities
{
    /// <summary>
    /// Представляет метку подписи.
    /// </summary>
    [HostProtection(SecurityAction.LinkDemand, MayLeakOnAbort = true)]
    public sealed class Pkcs9SignatureLabel : Pkcs9AttributeObject
    {
        /// <summary>
        /// Fixed OID; a change stops existing signature labels from being recognised.
        /// </summary>
        const string oid = "1.3.6.1.4.1.311.88.5.6";

        bool decoded;
        Guid labelId;

        #region Конструкторы

        /// <summary>
        /// Создает экземпляр класса <see cref="Pkcs9SignatureLabel"/>.
        /// </summary>
        public Pkcs9SignatureLabel() : base(oid, new byte[0])
        {
        }

        /// <summary>
        /// Создает экземпляр класса <see cref="Pkcs9SignatureLabel"/>.
        /// </summary>
        public Pkcs9SignatureLabel(Guid labelId) : base(oid, Encode(labelId))
        {
            // The value is known, so the first read of LabelId does no decoding.
            this.labelId = labelId;
            this.decoded = true;
        }

        /// <summary>
        /// Создает экземпляр класса <see cref="Pkcs9SignatureLabel"/> из закодированных данных.
        /// </summary>
        /// <param name="encodedLabel">Encoded label.</param>
        public Pkcs9SignatureLabel(byte[] encodedLabel) : base(oid, encodedLabel)
        {
        }

        #endregion

        #region Свойства

        /// <summary>
        /// Возвращает значение метки.
        /// </summary>
        public Guid LabelId
        {
            get
            {
                // Decodes once, on first read after construction or CopyFrom.
                if (!this.decoded && base.RawData != null)
                {
                    this.Decode();
                }
                return this.labelId;
            }
        }

        #endregion

        #region Методы

        /// <summary>
        /// Копирует содержимое объекта <code>AsnEncodedData</code> в текущий экземпляр <see cref="Pkcs9SignatureLabel"/>.
        /// </summary>
        /// <param name="asnEncodedData">Копируемые закодированные данные.</param>
        public override void CopyFrom(AsnEncodedData asnEncodedData)
        {
            base.CopyFrom(asnEncodedData);
            // New raw data invalidates the cached label.
            this.decoded = false;
        }

        /// <summary>
        /// Декодирует текущий экземпляр <see cref="Pkcs9SignatureLabel"/>.
        /// </summary>
        [SecuritySafeCritical]
        private void Decode()
        {
            // The Guid constructor throws unless the decoded bytes are exactly 16 long; decoded
            // stays false after a failure.
            this.labelId = new Guid(Interop.NativeMethods.DecodeOctetBytes(base.RawData));
            this.decoded = true;
        }

        /// <summary>
        /// Кодирует значение метки.
        /// </summary>
        /// <param name="labelId">Метка.</param>
        /// <returns>Закодированные байты.</returns>
        [SecuritySafeCritical]
        private static byte[] Encode(Guid labelId)
        {
            // ToByteArray gives 16 bytes, which Decode turns back into a Guid.
            return Interop.NativeMethods.EncodeOctetBytes(labelId.ToByteArray());
        }

        #endregion
    }
}
