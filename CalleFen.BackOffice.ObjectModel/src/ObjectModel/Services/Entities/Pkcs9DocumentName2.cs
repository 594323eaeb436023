using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;

using System.Security.Permissions;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities
{
    /// <summary>
    /// PKCS#9 document name attribute that decodes lazily and reads several encodings.
    /// </summary>
    [HostProtection(SecurityAction.LinkDemand, MayLeakOnAbort=true)]
    public sealed class Pkcs9DocumentName2 : Pkcs9AttributeObject
    {
        /// <summary>
        /// Attribute OID written into and matched against signed data; changing it breaks reading
        /// of existing signatures.
        /// </summary>
        const string oid = "1.3.6.1.4.1.311.88.2.1";

        bool decoded;
        string documentName;
        
        #region Методы

        /// <summary>
        /// Creates an instance of Pkcs9DocumentName2 and initializes it to empty string.
        /// </summary>
        public Pkcs9DocumentName2() : base(oid, new byte[0])
        {
        }

        /// <summary>
        /// Creates a new instance of the Pkcs9DocumentName2 class by using the specified name.
        /// </summary>
        /// <param name="documentName">The document name to encode.</param>
        public Pkcs9DocumentName2(string documentName) : base(oid, Encode(documentName))
        {
            // The name is already known, so decoding is skipped.
            this.documentName = documentName;
            this.decoded = true;
        }

        /// <summary>
        /// Creates a new instance of the Pkcs9DocumentName2 class by using encoded data.
        /// </summary>
        /// <param name="encodedDocumentName">Encoded document name.</param>
        public Pkcs9DocumentName2(byte[] encodedDocumentName) : base(oid, encodedDocumentName)
        {
        }

        #endregion

        #region Свойства

        /// <summary>
        /// Gets the document name of the attribute.
        /// </summary>
        public string DocumentName
        {
            get 
            {
                // Decodes once, on first read after construction or CopyFrom.
                if (!this.decoded && this.RawData != null)
                {
                    this.Decode();
                }
                return this.documentName;
            }
        }

        #endregion

        /// <summary>
        /// Copies the contents of an <code>AsnEncodedData</code> object to the current Pkcs9DocumentName2 instance.
        /// </summary>
        /// <param name="asnEncodedData">The encoded data to be copied.</param>
        public override void CopyFrom(AsnEncodedData asnEncodedData)
        {
            base.CopyFrom(asnEncodedData);
            // New raw data makes the cached name stale, so the next read decodes again.
            this.decoded = false;
        }

        /// <summary>
        /// Decodes the current Pkcs9DocumentName2 instance.
        /// </summary>
        [SecuritySafeCritical]
        private void Decode()
        {
            try
            {
                // Standard encoding is tried first; a CryptographicException falls back to BER
                // decoding with the "{a}" format.
                var pkcs9DocumentName = new Pkcs9DocumentName(base.RawData);
                this.documentName = pkcs9DocumentName.DocumentName;
            }
            catch (CryptographicException)
            {
                try
                {
                    object[] items = System.DirectoryServices.Protocols.BerConverter.Decode("{a}", this.RawData);
                    this.documentName = items[0] as string;
                }
                // Для совместимости со старым форматом кодирования
                catch
                {
                    // Last resort for data neither decoder above reads; errors from this call are
                    // not caught.
                    this.documentName = Interop.NativeMethods.DecodeBerString(this.RawData);
                }
            }
            // Set after any successful path, so a failing decoder is tried again on the next read.
            this.decoded = true;
        }

        /// <summary>
        /// Encodes a document name.
        /// </summary>
        /// <param name="documentName">Document name to encode.</param>
        /// <returns>Encoded bytes.</returns>
        [SecuritySafeCritical]
        private static byte[] Encode(string documentName)
        {
            // Encoding always uses the standard format, whatever format the data was read in.
            var pkcs9DocumentName = new Pkcs9DocumentName(documentName);
            return pkcs9DocumentName.RawData;
        }
    }
}
