using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using CalleFen.BackOffice.DigitalSignature;
using CalleFen.BackOffice.DigitalSignature.CadesASignature;
using CalleFen.BackOffice.DigitalSignature.CadesBesSignature;
using CalleFen.BackOffice.DigitalSignature.CadesTSignature;
using CalleFen.BackOffice.DigitalSignature.CadesXLongType1Signature;
using CalleFen.BackOffice.DigitalSignature.ComplexSignature;
using CalleFen.BackOffice.DigitalSignature.HashSignature;
using CalleFen.BackOffice.Helpers;
using CalleFen.BackOffice.ObjectModel.Services;
using CalleFen.BackOffice.ObjectModel.Services.Entities;
using CalleFen.Platform.Security.CryptUtil;
using CalleFen.Stubs.CryptoPro;
using CalleFen.Stubs.Ocsp;
using CalleFen.Stubs.Tsa;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using Xunit;
using X509Certificate2 = System.Security.Cryptography.X509Certificates.X509Certificate2;

namespace CalleFen.BackOffice.ObjectModel.Tests
{
	/// <summary>
	/// The TSA and OCSP stand-ins, the services of the CryptoPro stand-in as 006 loads them from the assembly that the
	/// settings name, and a self-signed signer certificate that names the OCSP stand-in and that this user trusts
	/// while the tests run.
	/// </summary>
	public sealed class SignatureFixture : IDisposable
	{
		public SignatureFixture()
		{
			Tsa = new TimeStampAuthority(0);
			Ocsp = new OcspResponder(0);
			Certificate = CreateCertificate("CN=Ivanov Ivan, OU=Office, O=Romashka, C=RU", Ocsp.Url);
			using (var root = new X509Store(StoreName.Root, StoreLocation.CurrentUser))
			{
				root.Open(OpenFlags.ReadWrite);
				root.Add(new X509Certificate2(Certificate.RawData));
			}

			Assert.True(AssemblyHelper.TryGetInstance("CryptoProStandIn", out ITspService tsp));
			Assert.True(AssemblyHelper.TryGetInstance("CryptoProStandIn", out ICustomSignatureServices custom));
			Assert.True(AssemblyHelper.TryGetInstance("CryptoProStandIn", out IComplexSignatureService complex));
			// The settings CryptSettings/TspServiceAddress, CryptProviderType (PROV_RSA_AES) and CryptEncryptionAlgId
			// (CALG_SHA_256), as 006's TspService reads them.
			((TspClient)tsp).ServiceAddress = Tsa.Url;
			((TspClient)tsp).AlgorithmInfo = CryptProviderFactory.CreateProvider(24, null).GetSupportedAlgorithms(CryptAlgorithmType.Hash).Single(algorithm => algorithm.AlgID == 0x800C);
			((CadesServices)complex).TsaAddress = Tsa.Url;
			Tsp = tsp;
			Custom = custom;
			Complex = complex;
		}

		public TimeStampAuthority Tsa { get; }

		public OcspResponder Ocsp { get; }

		public X509Certificate2 Certificate { get; }

		public ITspService Tsp { get; }

		public ICustomSignatureServices Custom { get; }

		public IComplexSignatureService Complex { get; }

		public void Dispose()
		{
			using (var root = new X509Store(StoreName.Root, StoreLocation.CurrentUser))
			{
				root.Open(OpenFlags.ReadWrite);
				root.Remove(new X509Certificate2(Certificate.RawData));
			}
			Tsa.Dispose();
			Ocsp.Dispose();
		}

		private static X509Certificate2 CreateCertificate(string subject, string ocspAddress)
		{
			var generator = GeneratorUtilities.GetKeyPairGenerator("RSA");
			generator.Init(new KeyGenerationParameters(new SecureRandom(), 2048));
			AsymmetricCipherKeyPair keys = generator.GenerateKeyPair();
			var certificate = new X509V3CertificateGenerator();
			certificate.SetSerialNumber(BigInteger.ValueOf(DateTime.UtcNow.Ticks));
			certificate.SetIssuerDN(new X509Name(subject));
			certificate.SetSubjectDN(new X509Name(subject));
			certificate.SetNotBefore(DateTime.UtcNow.AddDays(-1));
			certificate.SetNotAfter(DateTime.UtcNow.AddYears(1));
			certificate.SetPublicKey(keys.Public);
			certificate.AddExtension(X509Extensions.AuthorityInfoAccess, false,
				new AuthorityInformationAccess(AccessDescription.IdADOcsp, new GeneralName(GeneralName.UniformResourceIdentifier, ocspAddress)));
			Org.BouncyCastle.X509.X509Certificate signed = certificate.Generate(new Asn1SignatureFactory("SHA256WITHRSA", keys.Private));

			var store = new Pkcs12StoreBuilder().Build();
			store.SetKeyEntry("signer", new AsymmetricKeyEntry(keys.Private), new[] { new X509CertificateEntry(signed) });
			using (var pfx = new MemoryStream())
			{
				store.Save(pfx, "test".ToCharArray(), new SecureRandom());
				return new X509Certificate2(pfx.ToArray(), "test", X509KeyStorageFlags.Exportable);
			}
		}
	}

	public sealed class DigitalSignatureTests : IClassFixture<SignatureFixture>
	{
		private static readonly byte[] Content = Encoding.UTF8.GetBytes("Договор поставки № 17");
		private static readonly byte[] ChangedContent = Encoding.UTF8.GetBytes("Договор поставки № 18");

		private readonly SignatureFixture fixture;

		public DigitalSignatureTests(SignatureFixture fixture)
		{
			this.fixture = fixture;
		}

		[Fact]
		public void CadesBesSignatureOverAStreamVerifies()
		{
			byte[] signature = new CadesBesSigner().Sign(new CadesBesSignatureData { Certificate = fixture.Certificate, Content = new MemoryStream(Content), Detached = true });

			var data = Assert.IsType<CadesBesDataToVerify>(Qualify(Parse(signature, Content)));
			VerificationResult result = new CadesBesVerifier().Verify(data);

			Assert.True(result.IsSignatureValid, result.Message);
			Assert.False(result.IsCertificateExpired);
			Assert.Equal(fixture.Certificate.NotAfter, result.ExpireDate);
		}

		[Fact]
		public void VerificationFailsOnAChangedStream()
		{
			byte[] signature = new CadesBesSigner().Sign(new CadesBesSignatureData { Certificate = fixture.Certificate, Content = new MemoryStream(Content), Detached = true });

			VerificationResult result = new CadesBesVerifier().Verify(Qualify(Parse(signature, ChangedContent)));

			Assert.False(result.IsSignatureValid);
			Assert.False(string.IsNullOrEmpty(result.Message));
		}

		[Fact]
		public void CadesTCarriesATimeStampOfTheTsa()
		{
			DateTime before = DateTime.UtcNow.AddSeconds(-1);
			byte[] signature = new CadesTSigner().Sign(new CadesTSignatureData { Certificate = fixture.Certificate, Content = new MemoryStream(Content), TspService = fixture.Tsp, Detached = true });

			var data = Assert.IsType<CadesTDataToVerify>(Qualify(Parse(signature, Content)));
			VerificationResult result = new CadesTVerifier().Verify(data);

			Assert.True(result.IsSignatureValid, result.Message);
			byte[] timestamp = data.SignerInfo.UnsignedAttributes.Cast<CryptographicAttributeObject>()
				.Single(attribute => attribute.Oid.Value == ObjectIdentifiers.TimeStampTokenOid).Values[0].RawData;
			DateTime stamped = fixture.Tsp.GetTimestampDateTime(timestamp);
			Assert.InRange(stamped, before, DateTime.UtcNow.AddSeconds(1));
		}

		[Fact]
		public void XLongType1AndArchiveSignaturesCarryTheOcspAnswer()
		{
			byte[] signature = new CadesXLongType1Signer().Sign(new CadesXLongType1SignatureData
			{
				Certificate = fixture.Certificate,
				Attributes = new Dictionary<string, byte[]>(),
				Content = new MemoryStream(Content),
				TsaAddress = fixture.Tsa.Url,
				CustomSignatureServices = fixture.Custom,
				Detached = true
			});

			var longType1 = Assert.IsType<CadesXLongType1DataToVerify>(Qualify(Parse(signature, Content)));
			VerificationResult result = new CadesXLongType1Verifier().Verify(longType1);
			Assert.True(result.IsSignatureValid, result.Message);
			// The expiry is that of the TSA's certificate, which outlives the signer's.
			Assert.True(result.ExpireDate > fixture.Certificate.NotAfter);

			byte[] archived = fixture.Complex.EnhanceSignature(new SignatureActionRequest { SignatureData = signature, SignedData = Content }).UpdatedSignature;

			var archive = Assert.IsType<CadesADataToVerify>(Qualify(Parse(archived, Content)));
			Assert.True(new CadesAVerifier().Verify(archive).IsSignatureValid);
			Assert.False(new CadesAVerifier().Verify(Qualify(Parse(archived, ChangedContent))).IsSignatureValid);
			SignatureInfo info = new CadesAInfoProvider().GetInfo(Parse(archived, Content));
			Assert.Equal(SignatureType.Cades_A, info.Type);
		}

		[Fact]
		public void HashSignatureVerifiesItsContent()
		{
			byte[] signature = new HashSigner().Sign(new HashSignatureData { Content = new MemoryStream(Content) });

			var data = Assert.IsType<HashSignatureDataToVerify>(Qualify(new SignatureParseResult { IsHash = true, Signature = signature, Content = new MemoryStream(Content) }));

			Assert.True(new HashSignatureVerifier().Verify(data).IsSignatureValid);
			data.SignedData = new MemoryStream(ChangedContent);
			Assert.False(new HashSignatureVerifier().Verify(data).IsSignatureValid);
		}

		[Fact]
		public void DistinguishedNameSplitsIntoKeysAndValues()
		{
			var parts = DNParser.ParseDistinguishedName("cn=Иванов Иван, O=\"ООО \"\"Ромашка\"\", Москва\", OU=Отдел\\, кадры;C=RU,").ToList();

			Assert.Equal(new[]
			{
				Tuple.Create("CN", "Иванов Иван"),
				Tuple.Create("O", "ООО \"Ромашка\", Москва"),
				Tuple.Create("OU", "Отдел, кадры"),
				Tuple.Create("C", "RU")
			}, parts);
		}

		[Fact]
		public void SignatureInfoOfASignedFile()
		{
			Guid fileId = Guid.NewGuid();
			// The attributes that the document service signs a file with.
			var attributes = new Pkcs9AttributeObject[]
			{
				new Pkcs9DocumentName("Договор.docx"), new Pkcs9DocumentFile(fileId), new Pkcs9DocumentVersion(Guid.NewGuid()), new Pkcs9Employee(Guid.NewGuid())
			};
			byte[] signature = new CadesBesSigner().Sign(new CadesBesSignatureData { Certificate = fixture.Certificate, Content = new MemoryStream(Content), SignedAttributes = attributes, Detached = true });

			SignatureParseResult parsed = Parse(signature, Content);
			SignatureInfo info = new CadesBesInfoProvider().GetInfo(parsed);

			Assert.Equal(SignatureType.Cades_BES, info.Type);
			Assert.Equal(fixture.Certificate.NotAfter, info.ExpireDate);
			Assert.Equal("Ivanov Ivan", info.Certificate.CommonName);
			Assert.Equal("Romashka", info.Certificate.OrganizationName);
			Assert.Equal("Office", info.Certificate.OrganizationUnit);
			Assert.Empty(info.Timestamps);
			var file = new Pkcs9DocumentFile();
			file.CopyFrom(parsed.SignerInfo.SignedAttributes.Cast<CryptographicAttributeObject>().Single(attribute => attribute.Oid.Value == file.Oid.Value).Values[0]);
			Assert.Equal(fileId, file.FileId);
		}

		// What DigitalSignatureService does to parse a detached signature and to pick its type (the service waits for
		// the settings card service); the TSP service works, so the time-stamp pattern is the non-custom one.
		private SignatureParseResult Parse(byte[] signature, byte[] content)
		{
			var stream = new MemoryStream(content);
			var data = new SignatureDataAccessor(stream);
			var signedCms = new SignedCms(new ContentInfo(data.DataBytes), true);
			signedCms.Decode(signature);
			return new SignatureParseResult
			{
				Certificate = fixture.Certificate,
				Content = stream,
				Signature = signature,
				Detached = true,
				SignatureData = data,
				SignedCms = signedCms,
				SignerInfo = SignerInfoWithDateTime.GetLastSignerInfo(signedCms),
				TspService = fixture.Tsp,
				CustomSignatureServices = fixture.Custom,
				ComplexSignatureService = fixture.Complex
			};
		}

		private static IDataToVerify Qualify(SignatureParseResult parsed)
		{
			var qualifier = new SignatureTypeQualifier
			{
				RegisteredSignaturePatterns = new ISignaturePattern[]
				{
					new HashSignaturePattern(), new CadesBesSignaturePattern(), new CadesTSignaturePattern(), new CadesXLongType1Pattern(), new CadesAPattern()
				}
			};
			return qualifier.Qualify(parsed);
		}
	}
}
