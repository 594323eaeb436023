/*
 * Produces an encoded CMS signature over the whole content stream with the given certificate. The
 * certificate is added to the message, a signing-time attribute is always signed, and any caller
 * attributes follow it.
 */
using System;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;

using CalleFen.Platform.IO;

namespace CalleFen.BackOffice.DigitalSignature.CadesBesSignature
{
	internal sealed class CadesBesSigner : ISigner
	{
		public byte[] Sign(ISignatureData signatureData)
		{
			if (signatureData == null)
			{
				throw new ArgumentNullException(nameof(signatureData));
			}
			if (!(signatureData is CadesBesSignatureData))
			{
				throw new ArgumentException(nameof(signatureData));
			}
			var certificateData = (CadesBesSignatureData)signatureData;
			// The whole stream is read into memory because ContentInfo takes a byte array.
			var contentBytes = StreamHelper.ReadAll(certificateData.Content);
			var contentInfo = new ContentInfo(contentBytes);
			// When Detached is true the encoded output carries the signature without the content,
			// so verification later needs the content supplied separately.
			var signedCms = new SignedCms(contentInfo, certificateData.Detached);
			signedCms.Certificates.Add(certificateData.Certificate);
			var signer = new CmsSigner(certificateData.Certificate);
			signer.SignedAttributes.Add(new Pkcs9SigningTime());
			if (certificateData.SignedAttributes != null)
			{
				foreach (var pkcs9AttributeObject in certificateData.SignedAttributes)
				{
					signer.SignedAttributes.Add(pkcs9AttributeObject);
				}
			}

			// Passing false for silent lets the platform prompt the user, for example for a key
			// PIN, while signing.
			signedCms.ComputeSignature(signer, false);
			return signedCms.Encode();
		}
	}
}
