/*
 * Input for the hash signer: the stream whose SHA-512 digest becomes the signature.
 */
namespace CalleFen.BackOffice.DigitalSignature.HashSignature
{
    using System.IO;

    internal class HashSignatureData : ISignatureData
    {
        #region Properties

        public Stream Content { get; set; }
        #endregion
    }
}
