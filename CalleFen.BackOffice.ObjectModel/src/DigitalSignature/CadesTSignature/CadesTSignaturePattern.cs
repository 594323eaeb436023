/*
 * Recognises a CAdES-T signature by a timestamp among any signer's unsigned attributes and packs
 * signer, certificate and TSP service for CadesTVerifier.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;

namespace CalleFen.BackOffice.DigitalSignature.CadesTSignature
{
	internal class CadesTSignaturePattern : ISignaturePattern
	{
		private const string Pkcs9SignatureTimestampOid = "1.3.6.1.4.1.311.88.5.5";
		private const string TimeStampTokenAttributeOid = "1.2.840.113549.1.9.16.2.14";

		public bool CheckForMatching(SignatureParseResult signatureParseResult)
		{
			var signedCms = signatureParseResult.SignedCms;
			// Without a parsed CMS there are no attributes to inspect, so there is no match.
			if (signedCms == null)
			{
				return false;
			}
			var signerInfoEnumerator = signedCms.SignerInfos.GetEnumerator();
			while (signerInfoEnumerator.MoveNext())
			{
				var signerInfo = signerInfoEnumerator.Current;
				var enumerator = signerInfo.UnsignedAttributes.GetEnumerator();
				while (enumerator.MoveNext())
				{
					var value = enumerator.Current.Oid.Value;
					// Either of the two timestamp attribute OIDs is enough; the first one found on
					// any signer ends the search.
					if (value == Pkcs9SignatureTimestampOid || value == TimeStampTokenAttributeOid)
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// TspService is carried over because CadesTVerifier needs it once a timestamp is found.
		/// </summary>
		public IDataToVerify Pack(SignatureParseResult signatureParseResult)
		{
			return new CadesTDataToVerify
			{
				SignerInfo = signatureParseResult.SignerInfo,
				Certificate = signatureParseResult.Certificate,
				TspService = signatureParseResult.TspService
			};
		}
	}
}
