/*
 * Verifies a CAdES-T signature: first the signer's signature, then any embedded timestamp through
 * the TSP service. Signature checking follows CadesBesVerifier: it checks against the supplied
 * certificate or the message's own certificates. On the HRESULT treated as an expired certificate
 * it retries on the signature alone and sets the expiry flag. A timestamp found without a TSP
 * service is an error. Every exception, including a failed timestamp check, ends as an invalid
 * result with the message and the expiry flag as far as it got.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;

using CalleFen.BackOffice.ObjectModel.Services.Entities;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.DigitalSignature.CadesTSignature
{
	internal class CadesTVerifier : ISignatureVerifier
	{
		public VerificationResult Verify(IDataToVerify dataToVerify)
		{
			if (dataToVerify == null)
			{
				throw new ArgumentNullException(nameof(dataToVerify));
			}
			if (!(dataToVerify is CadesTDataToVerify))
			{
				throw new ArgumentException(nameof(dataToVerify));
			}
			var customData = (CadesTDataToVerify)dataToVerify;
			var certificateIsExpired = false;
			VerificationResult result;
			try
			{
				if (customData.Certificate != null)
				{
					try
					{
						// With false both the signature and the certificate are validated.
						customData.SignerInfo.CheckSignature(new X509Certificate2Collection(customData.Certificate), false);
					}
					catch (CryptographicException ex1)
					{
						if (Marshal.GetHRForException(ex1) == unchecked((int)0x800B0101))
						{
							// The signature-only retry keeps an expired certificate from making
							// the signature invalid.
							customData.SignerInfo.CheckSignature(new X509Certificate2Collection(customData.Certificate), true);
							certificateIsExpired = true;
						}
						else
						{
							throw;
						}
					}
				}
				else
				{
					try
					{
						// Without a supplied certificate the message's own certificates are used.
						customData.SignerInfo.CheckSignature(false);
					}
					catch (CryptographicException ex2)
					{
						if (Marshal.GetHRForException(ex2) == unchecked((int)0x800B0101))
						{
							customData.SignerInfo.CheckSignature(true);
							certificateIsExpired = true;
						}
						else
						{
							throw;
						}
					}
				}
				// A signer without any timestamp attribute skips this step and can still be
				// reported valid.
				var timestampRawData = GetTimestampRawData(customData.SignerInfo);
				if (timestampRawData != null)
				{
					if (customData.TspService != null)
					{
						// Verify is expected to throw on a bad timestamp; the outer catch then
						// reports the signature invalid.
						customData.TspService.Verify(timestampRawData);
					}
					else
					{
						throw new ServiceNotAvailableException("TSP service unavailable.");
					}
				}
				result = new VerificationResult
				{
					IsSignatureValid = true,
					IsCertificateExpired = certificateIsExpired,
					ExpireDate = customData.SignerInfo.Certificate?.NotAfter
				};
			}
			catch (Exception ex)
			{
				result = new VerificationResult
				{
					IsSignatureValid = false,
					IsCertificateExpired = certificateIsExpired,
					Message = ex.Message,
					ExpireDate = customData.SignerInfo.Certificate?.NotAfter
				};
			}
			return result;
		}

		/// <summary>
		/// Prefers the signature-timestamp attribute over the timestamp-token attribute when both
		/// are present and returns null when neither is found.
		/// </summary>
		private static byte[] GetTimestampRawData(SignerInfo signerInfo)
		{
			var signatureTimestamp = GetSignerAttribute<Pkcs9SignatureTimestamp>(signerInfo.UnsignedAttributes);
			var timestampTokenAttribute = GetSignerAttribute<TimeStampTokenAttribute>(signerInfo.UnsignedAttributes);
			if (signatureTimestamp != null)
			{
				return signatureTimestamp.RawData;
			}
			if (timestampTokenAttribute != null)
			{
				return timestampTokenAttribute.RawData;
			}
			return null;
		}

		/// <summary>
		/// Builds an empty T only to learn its OID, then scans every value of every attribute for
		/// the first one with that OID, compared ignoring case. The match is copied into the new T
		/// and returned; no match gives null.
		/// </summary>
		private static T GetSignerAttribute<T>(CryptographicAttributeObjectCollection attributes) where T : Pkcs9AttributeObject, new()
		{
			var item = new T();
			var enumerator = attributes.GetEnumerator();
			while (enumerator.MoveNext())
			{
				var enumerator2 = enumerator.Current.Values.GetEnumerator();
				while (enumerator2.MoveNext())
				{
					if (enumerator2.Current is Pkcs9AttributeObject pkcs9AttributeObject && pkcs9AttributeObject.Oid != null && item.Oid != null && string.Equals(pkcs9AttributeObject.Oid.Value, item.Oid.Value, StringComparison.OrdinalIgnoreCase))
					{
						item.CopyFrom(pkcs9AttributeObject);
						return item;
					}
				}
			}
			return default;
		}
	}
}
