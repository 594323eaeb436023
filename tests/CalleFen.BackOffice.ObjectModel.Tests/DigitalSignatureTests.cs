/*
 * SignatureFixture is shared by all tests of DigitalSignatureTests through IClassFixture: it
 * starts a time-stamp authority and an OCSP responder, makes a self-signed RSA signer certificate
 * that names the responder, trusts it in the current user's root store, and writes the authority's
 * address into the settings file before opening a server session and context. Each test signs
 * fixed content through IBaseCardService.ComputeSignature, wraps signature and content into
 * SignatureRawData with SignatureHelper, and verifies or describes the result through
 * IDigitalSignatureService. Content streams are made anew for each call, so every read starts at
 * the beginning. Dispose undoes the fixture's setup: it closes the context and session, untrusts
 * the certificate and stops both services.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using CalleFen.BackOffice.DigitalSignature;
using CalleFen.BackOffice.DigitalSignature.CadesXLongType1Signature;
using CalleFen.BackOffice.DigitalSignature.ComplexSignature;
using CalleFen.BackOffice.Helpers;
using CalleFen.BackOffice.ObjectModel.Services;
using CalleFen.BackOffice.ObjectModel.Services.Entities;
using CalleFen.Platform.ObjectManager.Tests;
using CalleFen.Platform.ObjectModel;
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
	/// The TSA and OCSP stand-ins, a self-signed signer certificate that names the OCSP stand-in and that this user
	/// trusts while the tests run, and the object context that ContextFactory builds over a session of the storage
	/// server behind the licence check on the signatures' test database (Data/SignaturesDB): its crypt settings name
	/// the CryptoPro stand-in's assembly for the TSP, OCSP and signature services, and the TSA stand-in's address.
	/// </summary>
	public sealed class SignatureFixture : IDisposable
	{
		public SignatureFixture()
		{
			// Port 0 lets each service take a free port, which is why the settings file has to be
			// rewritten below with Tsa.Url.
			Tsa = new TimeStampAuthority(0);
			Ocsp = new OcspResponder(0);
			// The responder is started first because its address has to be written into the
			// certificate.
			Certificate = CreateCertificate("CN=Ivanov Ivan, OU=Office, O=Romashka, C=RU", Ocsp.Url);
			using (var root = new X509Store(StoreName.Root, StoreLocation.CurrentUser))
			{
				root.Open(OpenFlags.ReadWrite);
				// Only the public part is added, built from RawData; trusting the certificate as a
				// root lets the self-signed signer's chain be built.
				root.Add(new X509Certificate2(Certificate.RawData));
			}

			// The setting TspServiceAddress: the TSA stand-in has only now taken its port.
			string settings = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "SignaturesDB", "procedures", "dvsp_section_get_rows_data_{42BFBCAD-0407-4452-B60D-D1195CE035A1}.xml");
			// The file is rewritten before the ServerSession is opened, so the session reads the
			// new address; the value keeps its "nvarchar:" type prefix.
			XDocument rows = XDocument.Load(settings);
			rows.Descendants("Row").Single(row => (string)row.Attribute("Name") == "TspServiceAddress").SetAttributeValue("Value", "nvarchar:" + Tsa.Url);
			rows.Save(settings);
			Server = new ServerSession("SignaturesDB");
			Context = ContextFactory.CreateContext(Server.Session);
		}

		internal ServerSession Server { get; }

		public ObjectContext Context { get; }

		public TimeStampAuthority Tsa { get; }

		public OcspResponder Ocsp { get; }

		public X509Certificate2 Certificate { get; }

		public void Dispose()
		{
			// The context is disposed before the server session it was built on.
			Context.Dispose();
			Server.Dispose();
			using (var root = new X509Store(StoreName.Root, StoreLocation.CurrentUser))
			{
				root.Open(OpenFlags.ReadWrite);
				// The certificate to remove is rebuilt from the same raw data, so it matches the
				// one added in the constructor.
				root.Remove(new X509Certificate2(Certificate.RawData));
			}
			Tsa.Dispose();
			Ocsp.Dispose();
		}

		internal static X509Certificate2 CreateCertificate(string subject, string ocspAddress)
		{
			var generator = GeneratorUtilities.GetKeyPairGenerator("RSA");
			generator.Init(new KeyGenerationParameters(new SecureRandom(), 2048));
			AsymmetricCipherKeyPair keys = generator.GenerateKeyPair();
			var certificate = new X509V3CertificateGenerator();
			// Ticks make the serial number differ each time a certificate is made.
			certificate.SetSerialNumber(BigInteger.ValueOf(DateTime.UtcNow.Ticks));
			certificate.SetIssuerDN(new X509Name(subject));
			certificate.SetSubjectDN(new X509Name(subject));
			// Starting a day earlier means the certificate is valid as soon as it is made.
			certificate.SetNotBefore(DateTime.UtcNow.AddDays(-1));
			certificate.SetNotAfter(DateTime.UtcNow.AddYears(1));
			certificate.SetPublicKey(keys.Public);
			// The non-critical Authority Information Access extension names the OCSP address,
			// which is where the signer's revocation status is asked.
			certificate.AddExtension(X509Extensions.AuthorityInfoAccess, false,
				new AuthorityInformationAccess(AccessDescription.IdADOcsp, new GeneralName(GeneralName.UniformResourceIdentifier, ocspAddress)));
			// Issuer and subject are the same name, and the certificate is signed with its own
			// private key, so it is self-signed.
			Org.BouncyCastle.X509.X509Certificate signed = certificate.Generate(new Asn1SignatureFactory("SHA256WITHRSA", keys.Private));

			var store = new Pkcs12StoreBuilder().Build();
			// The private key and certificate go into a PKCS#12 store, so the X509Certificate2
			// built from it has a usable private key.
			store.SetKeyEntry("signer", new AsymmetricKeyEntry(keys.Private), new[] { new X509CertificateEntry(signed) });
			using (var pfx = new MemoryStream())
			{
				store.Save(pfx, "test".ToCharArray(), new SecureRandom());
				// Exportable lets the private key be exported from the loaded certificate.
				return new X509Certificate2(pfx.ToArray(), "test", X509KeyStorageFlags.Exportable);
			}
		}
	}

	/// <summary>
	/// The signatures' jobs as the program runs them: signed through the BaseCardService's ComputeSignature, checked
	/// and described through the DigitalSignatureService with the raw data that SignatureHelper gives, on the
	/// fixture's context.
	/// </summary>
	public sealed class DigitalSignatureTests : IClassFixture<SignatureFixture>
	{
		/// <summary>
		/// The two contents differ only in the number at the end, so a check against ChangedContent
		/// must fail on the digest alone.
		/// </summary>
		private static readonly byte[] Content = Encoding.UTF8.GetBytes("Договор поставки № 17");
		private static readonly byte[] ChangedContent = Encoding.UTF8.GetBytes("Договор поставки № 18");

		private readonly SignatureFixture fixture;

		public DigitalSignatureTests(SignatureFixture fixture)
		{
			this.fixture = fixture;
		}

		/// <summary>
		/// The service is fetched from the fixture's context on each use.
		/// </summary>
		private IDigitalSignatureService Signatures => fixture.Context.GetService<IDigitalSignatureService>();

		[Fact]
		public void CadesBesSignatureOverAStreamVerifies()
		{
			byte[] signature = Sign(DigitalSignatureKind.CadesBesSignature);

			VerificationResult result = Signatures.Verify(RawData(signature, Content));

			Assert.True(result.IsSignatureValid, result.Message);
			Assert.False(result.IsCertificateExpired);
			// For a CAdES-BES signature, the expiry reported is the signer certificate's own
			// NotAfter.
			Assert.Equal(fixture.Certificate.NotAfter, result.ExpireDate);
		}

		[Fact]
		public void VerificationFailsOnAChangedStream()
		{
			byte[] signature = Sign(DigitalSignatureKind.CadesBesSignature);

			VerificationResult result = Signatures.Verify(RawData(signature, ChangedContent));

			Assert.False(result.IsSignatureValid);
			Assert.False(string.IsNullOrEmpty(result.Message));
		}

		[Fact]
		public void CadesTCarriesATimeStampOfTheTsa()
		{
			// The window is widened by a second on both sides, since the authority's times are
			// whole seconds.
			DateTime before = DateTime.UtcNow.AddSeconds(-1);
			byte[] signature = Sign(DigitalSignatureKind.CadesTSignature);

			VerificationResult result = Signatures.Verify(RawData(signature, Content));

			Assert.True(result.IsSignatureValid, result.Message);
			// The time-stamp token is taken from the signer info that Signer decodes from the
			// detached signature.
			byte[] timestamp = SignatureHelper.GetTimestampRawData(Signer(signature));
			DateTime stamped = fixture.Context.GetService<ITspService>().GetTimestampDateTime(timestamp);
			Assert.InRange(stamped, before, DateTime.UtcNow.AddSeconds(1));
		}

		[Fact]
		public void XLongType1AndArchiveSignaturesCarryTheOcspAnswer()
		{
			byte[] signature = Sign(DigitalSignatureKind.CadesXLongType1Signature);

			VerificationResult result = Signatures.Verify(RawData(signature, Content));
			Assert.True(result.IsSignatureValid, result.Message);
			// The expiry is that of the TSA's certificate, which outlives the signer's.
			Assert.True(result.ExpireDate > fixture.Certificate.NotAfter);

			// EnhanceSignature needs the signed data as well as the signature, and returns the
			// upgraded signature in UpdatedSignature.
			byte[] archived = fixture.Context.GetService<IComplexSignatureService>().EnhanceSignature(new SignatureActionRequest { SignatureData = signature, SignedData = Content }).UpdatedSignature;

			Assert.True(Signatures.Verify(RawData(archived, Content)).IsSignatureValid);
			Assert.False(Signatures.Verify(RawData(archived, ChangedContent)).IsSignatureValid);
			// After enhancement the signature reads as CAdES-A.
			Assert.Equal(SignatureType.Cades_A, Signatures.GetSignatureInfo(RawData(archived, Content)).Type);
		}

		[Fact]
		public void XLongType1InfoReportsTheTimeStampItWasSignedWith()
		{
			byte[] signature = Sign(DigitalSignatureKind.CadesXLongType1Signature);
			ITspService tsp = fixture.Context.GetService<ITspService>();
			DateTime stamped = tsp.GetTimestampDateTime(SignatureHelper.GetTimestampRawData(Signer(signature)));
			// The TSA's times are whole seconds: a time stamp asked for from now on would carry a later one.
			Thread.Sleep(1000);

			// The info provider parses the signer info again and must report the stamp already in
			// the signature, not request a new one.
			SignatureInfo info = new CadesXLongType1InfoProvider().GetInfo(new SignatureParseResult
			{
				Certificate = fixture.Certificate, Content = new MemoryStream(Content), SignerInfo = Signer(signature), TspService = tsp
			});

			Assert.Equal(stamped, Assert.Single(info.Timestamps).CreationDate);
		}

		[Fact]
		public void SignatureSetNotImportedKeepsItsType()
		{
			Guid type = Guid.NewGuid();
			var signature = new BaseCardSignature { SignatureType = type };

			// Setting Imported to false must leave SignatureType unchanged.
			signature.Imported = false;

			Assert.Equal(type, signature.SignatureType);
			Assert.False(signature.Imported);
		}

		[Fact]
		public void HashSignatureVerifiesItsContent()
		{
			// A hash signature is computed with no certificate.
			byte[] signature = fixture.Context.GetService<IBaseCardService>().ComputeSignature(new MemoryStream(Content), null, DigitalSignatureKind.HashSignature, false);

			// The raw data is also built with a null certificate, and fresh streams give each
			// verification its content from the start.
			Assert.True(Signatures.Verify(SignatureHelper.GetSignatureRawData(fixture.Context, signature, new MemoryStream(Content), null, true, true)).IsSignatureValid);
			Assert.False(Signatures.Verify(SignatureHelper.GetSignatureRawData(fixture.Context, signature, new MemoryStream(ChangedContent), null, true, true)).IsSignatureValid);
		}

		[Fact]
		public void ContentIsVerifiedWholeAfterTheExpiryCheckFailsToDecode()
		{
			var content = new CountingStream(Content);

			// The signature bytes are not a CMS message, and the result is ignored; only the
			// number of bytes read from the content is checked.
			SignatureHelper.CheckSignature(fixture.Context, Encoding.UTF8.GetBytes("not a CMS message"), content, fixture.Certificate, true, false);

			// Read once by the expiry check and once, from its start again, by the verification.
			Assert.Equal(2 * Content.Length, content.Counted);
		}

		/// <summary>
		/// Only Read(byte[], int, int) is overridden, so Counted covers the bytes that pass through
		/// that method.
		/// </summary>
		private sealed class CountingStream : MemoryStream
		{
			public CountingStream(byte[] buffer) : base(buffer) { }

			public long Counted { get; private set; }

			public override int Read(byte[] buffer, int offset, int count)
			{
				int read = base.Read(buffer, offset, count);
				Counted += read;
				return read;
			}
		}

		[Fact]
		public void DistinguishedNameSplitsIntoKeysAndValues()
		{
			// The input mixes a lower-case key, a quoted value with doubled quotes and a comma, a
			// backslash-escaped comma, a semicolon separator and a trailing comma; keys come back
			// upper-cased and values unquoted and unescaped.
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
			Guid versionId = Guid.NewGuid();
			// The attributes that the document service signs a file with.
			var attributes = new Pkcs9AttributeObject[]
			{
				new Pkcs9DocumentName("Договор.docx"), new Pkcs9DocumentFile(Guid.NewGuid()), new Pkcs9DocumentVersion(versionId), new Pkcs9Employee(Guid.NewGuid())
			};
			// The attributes are passed as signed attributes to ComputeSignature.
			byte[] signature = Sign(DigitalSignatureKind.CadesBesSignature, attributes);

			// Read on a context whose settings name no signature service, so 006's own info providers build it.
			SignatureInfo info;
			// The second server is disposed once the info is read; the assertions use only the
			// returned SignatureInfo.
			using (var office = new BackOfficeServer())
			{
				info = office.Context.GetService<IDigitalSignatureService>().GetSignatureInfo(
					SignatureHelper.GetSignatureRawData(office.Context, signature, new MemoryStream(Content), fixture.Certificate, true, false));
			}

			Assert.Equal(SignatureType.Cades_BES, info.Type);
			Assert.Equal(fixture.Certificate.NotAfter, info.ExpireDate);
			Assert.Equal("Ivanov Ivan", info.Certificate.CommonName);
			Assert.Equal("Romashka", info.Certificate.OrganizationName);
			Assert.Equal("Office", info.Certificate.OrganizationUnit);
			Assert.Empty(info.Timestamps);
			// The version of the file, as the document service reads it to check the signature.
			Assert.Equal(versionId, SignatureHelper.GetSignerAttribute<Pkcs9DocumentVersion>(Signer(signature).SignedAttributes).VersionId);
		}

		/// <summary>A detached signature of the content, of the kind, with the certificate's OCSP answer checked first.</summary>
		private byte[] Sign(DigitalSignatureKind kind, Pkcs9AttributeObject[] attributes = null)
		{
			// The third argument is the attribute array, null by default, which gives a signature
			// with no extra attributes.
			return fixture.Context.GetService<IBaseCardService>().ComputeSignature(new MemoryStream(Content), fixture.Certificate, attributes, true, kind, false);
		}

		private SignatureRawData RawData(byte[] signature, byte[] content)
		{
			// A new MemoryStream is built on each call, so no verification sees a stream that an
			// earlier one has already read.
			return SignatureHelper.GetSignatureRawData(fixture.Context, signature, new MemoryStream(content), fixture.Certificate, true, false);
		}

		private static SignerInfo Signer(byte[] signature)
		{
			// The message is opened as detached over the original Content, so Signer is only meant
			// for signatures of that content.
			var signedCms = new SignedCms(new ContentInfo(Content), true);
			signedCms.Decode(signature);
			// GetLastSignerInfo returns the last signer of the decoded message.
			return SignerInfoWithDateTime.GetLastSignerInfo(signedCms);
		}
	}
}
