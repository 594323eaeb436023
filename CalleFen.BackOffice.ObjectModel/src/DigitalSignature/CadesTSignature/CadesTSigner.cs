/*
 * Produces a CMS signature carrying a timestamp obtained from the TSP service for the content.
 * Content, certificate and caller attributes are assembled as in CadesBesSigner, except that no
 * signing-time attribute is added. The timestamp is attached as an unsigned attribute before
 * signing.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;

using CalleFen.BackOffice.ObjectModel.Services.Entities;
using CalleFen.Platform.IO;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.DigitalSignature.CadesTSignature
{
	internal class CadesTSigner : ISigner
	{
		public byte[] Sign(ISignatureData signatureData)
		{
			if (signatureData == null)
			{
				throw new ArgumentNullException(nameof(signatureData));
			}
			if (!(signatureData is CadesTSignatureData))
			{
				throw new ArgumentException(nameof(signatureData));
			}
			var certificateData = (CadesTSignatureData)signatureData;
			var contentBytes = StreamHelper.ReadAll(certificateData.Content);
			var contentInfo = new ContentInfo(contentBytes);
			var signedCms = new SignedCms(contentInfo, certificateData.Detached);
			signedCms.Certificates.Add(certificateData.Certificate);
			var signer = new CmsSigner(certificateData.Certificate);
			if (certificateData.SignedAttributes != null)
			{
				foreach (var pkcs9AttributeObject in certificateData.SignedAttributes)
				{
					signer.SignedAttributes.Add(pkcs9AttributeObject);
				}
			}
			// Signing is refused with ServiceNotAvailableException when the TSP service returns no
			// timestamp, so no signature is produced without one.
			var signatureTimestamp = certificateData.TspService.GetSignatureTimestamp(certificateData.Content) ?? throw new ServiceNotAvailableException("TSP service did not return timestamp.");
			var tts = new TimeStampTokenAttribute(signatureTimestamp);
			// As an unsigned attribute the timestamp is not covered by the signature itself.
			signer.UnsignedAttributes.Add(tts);
			// Passing false for silent allows the platform to prompt the user while signing.
			signedCms.ComputeSignature(signer, false);
			return signedCms.Encode();
		}
	}
}
