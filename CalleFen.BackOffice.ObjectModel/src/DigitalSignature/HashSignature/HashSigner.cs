/*
 * Produces a hash-type signature: the 64-byte SHA-512 digest of the content stream, with no key or
 * certificate. Null input and any data object other than HashSignatureData are rejected.
 */
using System;
using System.Security.Cryptography;
using CalleFen.Platform.IO;

namespace CalleFen.BackOffice.DigitalSignature.HashSignature
{
    internal class HashSigner : ISigner
    {
        #region ISigner members

        public byte[] Sign(ISignatureData signatureData)
        {
            if (signatureData == null)
                throw new ArgumentNullException("signatureData");
            if (!(signatureData is HashSignatureData))
                throw new ArgumentException("signatureData");
            var hashSignatureData = (HashSignatureData)signatureData;
            using (var sha512 = new SHA512Managed())
            {
                // The digest covers the stream from its current position to its end.
                return sha512.ComputeHash(hashSignatureData.Content);
            }
        }
        #endregion
    }
}
