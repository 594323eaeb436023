// Part of the stand-in for the CryptoPro integration module of part 006's signatures (CadesServices.cs): its
// OCSP service (IOcspService, which the CryptSettings setting OcspAssemblyName names the assembly of), what
// CryptoPro's OCSP Client does for it. It asks the OCSP responder that the certificate names (its authority
// information access) for the certificate's status and takes only a signed answer that says "good".
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using CalleFen.BackOffice.ObjectModel.Services;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Ocsp;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509.Extension;

namespace CalleFen.Stubs.CryptoPro
{
	public sealed class OcspClient : IOcspService
	{
		// CRYPT_E_REVOKED
		private const int CertificateRevoked = unchecked((int)0x80092010);

		public void Verify(X509Certificate2 certificate)
		{
			List<X509Certificate2> path = GetPath(certificate);
			GetStatus(certificate, path.Count > 1 ? path[1] : certificate);
		}

		public bool IsCertificateSupported(X509Certificate2 certificate, out string info)
		{
			info = GetAddress(certificate) == null ? "The certificate names no OCSP responder." : null;
			return info == null;
		}

		/// <summary>
		/// The certificate and its issuers up to the root, as far as this machine knows them.
		/// </summary>
		internal static List<X509Certificate2> GetPath(X509Certificate2 certificate)
		{
			using (var chain = new X509Chain())
			{
				chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
				chain.Build(certificate);
				var path = chain.ChainElements.Cast<X509ChainElement>().Select(element => element.Certificate).ToList();
				return path.Count > 0 ? path : new List<X509Certificate2> { certificate };
			}
		}

		/// <summary>
		/// Asks the certificate's OCSP responder for its status and returns the checked answer.
		/// </summary>
		internal static BasicOcspResp GetStatus(X509Certificate2 certificate, X509Certificate2 issuer)
		{
			string address = GetAddress(certificate) ?? throw new CryptographicException("The certificate names no OCSP responder.");
			var id = new CertificateID(CertificateID.HashSha1, DotNetUtilities.FromX509Certificate(issuer), new BigInteger(certificate.SerialNumber, 16));
			var request = new OcspReqGenerator();
			request.AddRequest(id);
			var response = new OcspResp(TimeStamps.Post(address, "application/ocsp-request", request.Generate().GetEncoded()));
			if (response.Status != OcspRespStatus.Successful)
			{
				throw new CryptographicException("The OCSP responder answered with status " + response.Status + ".");
			}
			var answer = (BasicOcspResp)response.GetResponseObject();
			Check(answer, id.SerialNumber);
			return answer;
		}

		/// <summary>
		/// Checks the answer's signature with the responder certificate it carries and that it says "good" for
		/// the certificate of this serial number.
		/// </summary>
		internal static void Check(BasicOcspResp answer, BigInteger serialNumber)
		{
			var responder = answer.GetCerts().FirstOrDefault();
			if (responder == null || !answer.Verify(responder.GetPublicKey()))
			{
				throw new CryptographicException("The OCSP answer is not signed by its responder.");
			}
			SingleResp single = answer.Responses.FirstOrDefault(one => one.GetCertID().SerialNumber.Equals(serialNumber))
				?? throw new CryptographicException("The OCSP answer does not speak of the certificate.");
			object status = single.GetCertStatus();
			if (status is RevokedStatus)
			{
				throw new CryptographicException(CertificateRevoked);
			}
			if (status != CertificateStatus.Good)
			{
				throw new CryptographicException("The OCSP responder does not know the certificate.");
			}
		}

		private static string GetAddress(X509Certificate2 certificate)
		{
			Asn1OctetString value = DotNetUtilities.FromX509Certificate(certificate).GetExtensionValue(X509Extensions.AuthorityInfoAccess);
			if (value == null)
			{
				return null;
			}
			var access = AuthorityInformationAccess.GetInstance(X509ExtensionUtilities.FromExtensionValue(value));
			return access.GetAccessDescriptions()
				.Where(one => one.AccessMethod.Equals(AccessDescription.IdADOcsp) && one.AccessLocation.TagNo == GeneralName.UniformResourceIdentifier)
				.Select(one => DerIA5String.GetInstance(one.AccessLocation.Name).GetString())
				.FirstOrDefault();
		}
	}
}
