// Part of the stand-in for the CryptoPro integration module of part 006's signatures (CadesServices.cs): what
// CryptoPro's CAdES library does for it. One CMS signature (its first signer) with the CAdES unsigned
// attributes (ETSI TS 101 733): the signature time-stamp over the signature value (CAdES-T); the complete
// certificate and revocation references, the certificate values, the revocation values (OCSP answers) and the
// CAdES-C time-stamp over the signature value, the signature time-stamp and the two references (CAdES-X Long
// Type 1); and the archive time-stamp v3 (CAdES-A). The archive time-stamp of this stand-in stamps the content,
// the certificates and CRLs of the message and the signer info without its archive time-stamps; it carries no
// ATSHashIndex.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using CalleFen.BackOffice.DigitalSignature;
using CalleFen.BackOffice.ObjectModel;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Cms;
using Org.BouncyCastle.Asn1.Esf;
using Org.BouncyCastle.Asn1.Nist;
using Org.BouncyCastle.Asn1.Ocsp;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Ocsp;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Tsp;
using Org.BouncyCastle.Utilities;
using Attribute = Org.BouncyCastle.Asn1.Cms.Attribute;
using AttributeTable = Org.BouncyCastle.Asn1.Cms.AttributeTable;
using ContentInfo = Org.BouncyCastle.Asn1.Cms.ContentInfo;
using BcCertificate = Org.BouncyCastle.X509.X509Certificate;

namespace CalleFen.Stubs.CryptoPro
{
	internal sealed class CadesSignature
	{
		private static readonly DerObjectIdentifier SignatureTimeStamp = PkcsObjectIdentifiers.IdAASignatureTimeStampToken;
		private static readonly DerObjectIdentifier ArchiveTimeStampV3 = new DerObjectIdentifier("0.4.0.1733.2.4");
		private static readonly DerObjectIdentifier[] LongType1 =
		{
			SignatureTimeStamp, EsfAttributes.CertificateRefs, EsfAttributes.RevocationRefs,
			EsfAttributes.CertValues, EsfAttributes.RevocationValues, EsfAttributes.EscTimeStamp
		};
		private static readonly AlgorithmIdentifier Sha256 = new AlgorithmIdentifier(NistObjectIdentifiers.IdSha256);

		private readonly byte[] content;
		private CmsSignedData message;

		/// <param name="signature">The encoded CMS message.</param>
		/// <param name="detachedContent">The signed content of a detached signature, else null.</param>
		public CadesSignature(byte[] signature, byte[] detachedContent)
		{
			this.message = detachedContent != null ? new CmsSignedData(new CmsProcessableByteArray(detachedContent), signature) : new CmsSignedData(signature);
			this.content = detachedContent;
			if (content == null)
			{
				using (var attached = new MemoryStream())
				{
					message.SignedContent?.Write(attached);
					this.content = attached.ToArray();
				}
			}
		}

		public byte[] Encoded
		{
			get { return message.GetEncoded(); }
		}

		private SignerInformation Signer
		{
			get { return message.GetSignerInfos().GetSigners().First(); }
		}

		private BcCertificate SignerCertificate
		{
			get
			{
				return message.GetCertificates().EnumerateMatches(Signer.SignerID).FirstOrDefault()
					?? throw new CryptographicException("The signature carries no certificate of its signer.");
			}
		}

		public SignatureType Type
		{
			get
			{
				if (LongType1.All(Has))
					return Has(ArchiveTimeStampV3) ? SignatureType.Cades_A : SignatureType.Cades_XLT1;
				if (Has(EsfAttributes.CertificateRefs) && Has(EsfAttributes.RevocationRefs))
					return SignatureType.Cades_C;
				return Has(SignatureTimeStamp) ? SignatureType.Cades_T : SignatureType.Cades_BES;
			}
		}

		/// <summary>
		/// The end of the validity of the certificate of the latest time-stamp's authority, or of the signer's
		/// certificate where there is no time-stamp.
		/// </summary>
		public DateTime ExpireDate
		{
			get
			{
				DerObjectIdentifier latest = new[] { ArchiveTimeStampV3, EsfAttributes.EscTimeStamp, SignatureTimeStamp }.FirstOrDefault(Has);
				return latest != null ? TimeStamps.Certificate(TimeStamps.Read(Value(latest))).NotAfter : SignerCertificate.NotAfter;
			}
		}

		public SignatureInfo GetInfo()
		{
			var timestamps = new List<TimestampInfo>();
			if (Has(SignatureTimeStamp))
				timestamps.Add(GetTimestampInfo(Value(SignatureTimeStamp), TimestampType.Cades_T));
			if (Has(EsfAttributes.EscTimeStamp))
				timestamps.Add(GetTimestampInfo(Value(EsfAttributes.EscTimeStamp), TimestampType.Cades_XLT1));
			if (Has(ArchiveTimeStampV3))
				timestamps.Add(GetTimestampInfo(Value(ArchiveTimeStampV3), TimestampType.Cades_A));
			return new SignatureInfo(Type, ExpireDate, GetCertificateInfo(SignerCertificate), timestamps);
		}

		public static TimestampInfo GetTimestampInfo(byte[] tokenBytes, TimestampType type)
		{
			TimeStampToken token = TimeStamps.Read(tokenBytes);
			BcCertificate authority = TimeStamps.Certificate(token);
			return new TimestampInfo(token.TimeStampInfo.GenTime, authority.NotAfter, GetCertificateInfo(authority), type);
		}

		private static CertificateInfo GetCertificateInfo(BcCertificate certificate)
		{
			var framework = new X509Certificate2(certificate.GetEncoded());
			return new CertificateInfo(framework.SerialNumber, framework.Subject, framework.NotBefore, framework.NotAfter, framework.Issuer);
		}

		/// <summary>
		/// Adds the signature time-stamp (CAdES-T).
		/// </summary>
		public void AddSignatureTimeStamp(string tsaAddress)
		{
			AddTimeStamp(SignatureTimeStamp, tsaAddress, Signer.GetSignature());
		}

		/// <summary>
		/// Adds the references to and the values of the signer's certificate path and its OCSP answers, and the
		/// CAdES-C time-stamp over them (CAdES-X Long Type 1). Needs the signature time-stamp.
		/// </summary>
		public void AddValidationData(string tsaAddress)
		{
			X509Certificate2 signer = new X509Certificate2(SignerCertificate.GetEncoded());
			List<X509Certificate2> path = OcspClient.GetPath(signer);
			var answers = new List<BasicOcspResp>();
			// Every certificate but a root gets an OCSP answer; a self-signed signer is asked of itself.
			for (int i = 0; i < Math.Max(1, path.Count - 1); i++)
			{
				answers.Add(OcspClient.GetStatus(path[i], i + 1 < path.Count ? path[i + 1] : path[i]));
			}
			List<BcCertificate> certificates = path.Skip(1).Select(DotNetUtilities.FromX509Certificate)
				.Concat(answers.SelectMany(answer => answer.GetCerts())).ToList();

			Add(EsfAttributes.CertificateRefs, new CompleteCertificateRefs(certificates.Select(certificate => new OtherCertID(Hash(certificate.GetEncoded()))).ToArray()));
			Add(EsfAttributes.RevocationRefs, new CompleteRevocationRefs(answers.Select(answer => new CrlOcspRef(null,
				new OcspListID(new[] { new OcspResponsesID(new OcspIdentifier(answer.ResponderId.ToAsn1Object(), answer.ProducedAt), Hash(answer.GetEncoded())) }), null)).ToArray()));
			Add(EsfAttributes.CertValues, new CertificateValues(certificates.Select(certificate => certificate.CertificateStructure).ToArray()));
			Add(EsfAttributes.RevocationValues, new RevocationValues(null, answers.Select(answer => BasicOcspResponse.GetInstance(Asn1Object.FromByteArray(answer.GetEncoded()))).ToArray(), null));
			AddTimeStamp(EsfAttributes.EscTimeStamp, tsaAddress, GetEscStamped());
		}

		/// <summary>
		/// Adds the archive time-stamp (CAdES-A).
		/// </summary>
		public void AddArchiveTimeStamp(string tsaAddress)
		{
			AddTimeStamp(ArchiveTimeStampV3, tsaAddress, GetArchiveStamped());
		}

		/// <summary>
		/// Checks the signature over the content and each time-stamp and the validation data that the
		/// signature holds; a failure throws. The signer's certificate path is not checked.
		/// </summary>
		public void Check()
		{
			if (!Signer.Verify(SignerCertificate))
			{
				throw new CryptographicException("The signature does not match the data.");
			}
			if (Has(SignatureTimeStamp))
			{
				TimeStamps.Check(Value(SignatureTimeStamp), Signer.GetSignature());
			}
			if (LongType1.All(Has))
			{
				TimeStamps.Check(Value(EsfAttributes.EscTimeStamp), GetEscStamped());
				CheckValidationData();
			}
			if (Has(ArchiveTimeStampV3))
			{
				TimeStamps.Check(Value(ArchiveTimeStampV3), GetArchiveStamped());
			}
		}

		private void CheckValidationData()
		{
			var certificates = CertificateValues.GetInstance(Attribute(EsfAttributes.CertValues).AttrValues[0]).GetCertificates();
			var answers = RevocationValues.GetInstance(Attribute(EsfAttributes.RevocationValues).AttrValues[0]).GetOcspVals().Select(answer => new BasicOcspResp(answer)).ToList();
			var certificateHashes = certificates.Select(certificate => Hash(certificate.GetEncoded()).GetHashValue()).ToList();
			var answerHashes = answers.Select(answer => Hash(answer.GetEncoded()).GetHashValue()).ToList();
			bool referencesHold = CompleteCertificateRefs.GetInstance(Attribute(EsfAttributes.CertificateRefs).AttrValues[0]).GetOtherCertIDs()
					.All(reference => certificateHashes.Any(hash => Arrays.AreEqual(hash, reference.OtherCertHash.GetHashValue())))
				&& CompleteRevocationRefs.GetInstance(Attribute(EsfAttributes.RevocationRefs).AttrValues[0]).GetCrlOcspRefs()
					.SelectMany(reference => reference.OcspIDs.GetOcspResponses())
					.All(reference => answerHashes.Any(hash => Arrays.AreEqual(hash, reference.OcspRepHash.GetHashValue())));
			if (!referencesHold)
			{
				throw new CryptographicException("The validation data do not match their references.");
			}
			OcspClient.Check(answers.First(), SignerCertificate.SerialNumber);
		}

		private byte[] GetEscStamped()
		{
			return Arrays.ConcatenateAll(Signer.GetSignature(), Attribute(SignatureTimeStamp).GetEncoded(),
				Attribute(EsfAttributes.CertificateRefs).GetEncoded(), Attribute(EsfAttributes.RevocationRefs).GetEncoded());
		}

		private byte[] GetArchiveStamped()
		{
			var stamped = new List<byte[]> { content };
			stamped.AddRange(message.GetCertificates().EnumerateMatches(null).Select(certificate => certificate.GetEncoded()));
			stamped.AddRange(message.GetCrls().EnumerateMatches(null).Select(crl => crl.GetEncoded()));
			SignerInformation signer = Signer;
			stamped.Add(SignerInformation.ReplaceUnsignedAttributes(signer, signer.UnsignedAttributes.Remove(ArchiveTimeStampV3)).ToSignerInfo().GetEncoded(Asn1Encodable.Der));
			return Arrays.ConcatenateAll(stamped.ToArray());
		}

		private void AddTimeStamp(DerObjectIdentifier type, string tsaAddress, byte[] stamped)
		{
			byte[] token = TimeStamps.Request(tsaAddress, TimeStamps.Sha256, DigestUtilities.CalculateDigest(TimeStamps.Sha256, stamped));
			Add(type, ContentInfo.GetInstance(Asn1Object.FromByteArray(token)));
		}

		private void Add(DerObjectIdentifier type, Asn1Encodable value)
		{
			SignerInformation signer = Signer;
			AttributeTable attributes = signer.UnsignedAttributes ?? new AttributeTable(new Asn1EncodableVector());
			var store = new SignerInformationStore(SignerInformation.ReplaceUnsignedAttributes(signer, attributes.Add(type, value)));
			message = CmsSignedData.ReplaceSigners(message, store);
		}

		private bool Has(DerObjectIdentifier type)
		{
			return Signer.UnsignedAttributes?[type] != null;
		}

		private Attribute Attribute(DerObjectIdentifier type)
		{
			return Signer.UnsignedAttributes[type];
		}

		private byte[] Value(DerObjectIdentifier type)
		{
			return Attribute(type).AttrValues[0].GetEncoded(Asn1Encodable.Der);
		}

		private static OtherHash Hash(byte[] data)
		{
			return new OtherHash(new OtherHashAlgAndValue(Sha256, DigestUtilities.CalculateDigest(TimeStamps.Sha256, data)));
		}
	}
}
