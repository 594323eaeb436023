/*
 * Decides whether a parsed signature is CAdES-A and, if so, packs its parts for the CAdES-A
 * verifier. Matching collects the unsigned-attribute OIDs of every signer into one set and
 * requires all seven OIDs below to be present. Packing copies the certificate, content, raw
 * signature, detached flag and both signature services from the parse result into a
 * CadesADataToVerify, which is the only type CadesAVerifier accepts.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;

namespace CalleFen.BackOffice.DigitalSignature.CadesASignature
{
	internal class CadesAPattern : ISignaturePattern
	{
		private const string TimeStampTokenOid = "1.2.840.113549.1.9.16.2.14";
		private const string CompleteCertificateReferencesOid = "1.2.840.113549.1.9.16.2.21";
		private const string CompleteRevocationRefsOid = "1.2.840.113549.1.9.16.2.22";
		private const string AttributeCertificateRefsOid = "1.2.840.113549.1.9.16.2.23";
		private const string AttributeRevocationRefsOid = "1.2.840.113549.1.9.16.2.24";
		private const string ArchiveTimeStampOid = "1.2.840.113549.1.9.16.2.25";
		private const string DriverGostR3411TokenAttribute = "0.4.0.1733.2.4";

		#region Implementation of ISignaturePattern

		public bool CheckForMatching(SignatureParseResult signatureParseResult)
		{
			// The set merges the attributes of all signers, so the seven OIDs may be spread across
			// different signers and still match.
			var HashSet = GetUnsignedAttributes(signatureParseResult.SignedCms);
			// A null SignedCms gives an empty set, so such a result never matches here.
			return HashSet.Contains(TimeStampTokenOid)
				&& HashSet.Contains(CompleteCertificateReferencesOid)
				&& HashSet.Contains(CompleteRevocationRefsOid)
				&& HashSet.Contains(AttributeCertificateRefsOid)
				&& HashSet.Contains(AttributeRevocationRefsOid)
				&& HashSet.Contains(ArchiveTimeStampOid)
				&& HashSet.Contains(DriverGostR3411TokenAttribute);
		}

		public IDataToVerify Pack(SignatureParseResult signatureParseResult)
		{
			// ComplexSignatureService must be carried over because CadesAVerifier verifies only
			// through it and throws when it is null.
			return new CadesADataToVerify
			{
				Certificate = signatureParseResult.Certificate,
				Content = signatureParseResult.SignatureData,
				Signature = signatureParseResult.Signature,
				CustomSignatureServices = signatureParseResult.CustomSignatureServices,
				Detached = signatureParseResult.Detached,
				ComplexSignatureService = signatureParseResult.ComplexSignatureService
			};
		}

		/// <summary>
		/// Returns an empty set for a null SignedCms or a CMS without signers; repeated OIDs
		/// collapse into one entry.
		/// </summary>
		private static HashSet<string> GetUnsignedAttributes(SignedCms signedCms)
		{
			var hashSet = new HashSet<string>();
			if (signedCms != null)
			{
				var signerInfoEnumerator = signedCms.SignerInfos.GetEnumerator();
				while (signerInfoEnumerator.MoveNext())
				{
					var signerInfo = signerInfoEnumerator.Current;
					var enumerator = signerInfo.UnsignedAttributes.GetEnumerator();
					while (enumerator.MoveNext())
					{
						var cryptographicAttributeObject = enumerator.Current;
						hashSet.Add(cryptographicAttributeObject.Oid.Value);
					}
				}
			}
			return hashSet;
		}

		#endregion
	}
}
