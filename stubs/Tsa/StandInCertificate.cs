// Part of the stand-ins for a time-stamping authority (stubs/Tsa) and an OCSP responder (stubs/Ocsp), the
// servers that part 006's signatures ask for time-stamp tokens and certificate status: the key and the
// self-signed certificate with which each signs its answers, made when it starts.
using System;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;

namespace CalleFen.Stubs
{
	internal sealed class StandInCertificate
	{
		/// <param name="subject">The common name of the certificate.</param>
		/// <param name="purpose">The one extended key usage, marked critical (RFC 3161 asks this of a TSA).</param>
		public StandInCertificate(string subject, KeyPurposeID purpose)
		{
			var generator = GeneratorUtilities.GetKeyPairGenerator("RSA");
			generator.Init(new KeyGenerationParameters(new SecureRandom(), 2048));
			AsymmetricCipherKeyPair keys = generator.GenerateKeyPair();
			var name = new X509Name("CN=" + subject);
			var certificate = new X509V3CertificateGenerator();
			certificate.SetSerialNumber(BigInteger.ValueOf(DateTime.UtcNow.Ticks));
			certificate.SetIssuerDN(name);
			certificate.SetSubjectDN(name);
			certificate.SetNotBefore(DateTime.UtcNow.AddDays(-1));
			certificate.SetNotAfter(DateTime.UtcNow.AddYears(5));
			certificate.SetPublicKey(keys.Public);
			certificate.AddExtension(X509Extensions.ExtendedKeyUsage, true, new ExtendedKeyUsage(purpose));
			this.PrivateKey = keys.Private;
			this.Certificate = certificate.Generate(new Asn1SignatureFactory("SHA256WITHRSA", keys.Private));
		}

		public AsymmetricKeyParameter PrivateKey { get; }

		public X509Certificate Certificate { get; }
	}
}
