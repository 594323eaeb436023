// Part of the stand-in for the CryptoPro integration module of part 006's signatures (CadesServices.cs): what
// CryptoPro's TSP Client does for it. Asks a time-stamping authority (RFC 3161, over HTTP) for a token over a
// hash and checks tokens: the TSA's signature with the certificate the token carries and, where the stamped
// data are given, the message imprint.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Tsp;
using Org.BouncyCastle.Utilities;
using X509Certificate = Org.BouncyCastle.X509.X509Certificate;

namespace CalleFen.Stubs.CryptoPro
{
	internal static class TimeStamps
	{
		public const string Sha256 = "2.16.840.1.101.3.4.2.1";

		public static byte[] Post(string url, string contentType, byte[] body)
		{
			var request = (HttpWebRequest)WebRequest.Create(url);
			request.Method = "POST";
			request.ContentType = contentType;
			request.ContentLength = body.Length;
			using (Stream stream = request.GetRequestStream())
			{
				stream.Write(body, 0, body.Length);
			}
			using (WebResponse response = request.GetResponse())
			using (Stream stream = response.GetResponseStream())
			using (var answer = new MemoryStream())
			{
				stream.CopyTo(answer);
				return answer.ToArray();
			}
		}

		/// <summary>
		/// Asks the TSA at the address for a token over the hash and returns the token (a CMS ContentInfo).
		/// </summary>
		public static byte[] Request(string address, string hashAlgorithmOid, byte[] hash)
		{
			if (string.IsNullOrEmpty(address))
			{
				throw new CryptographicException("No time-stamping authority address is set.");
			}
			var generator = new TimeStampRequestGenerator();
			generator.SetCertReq(true);
			TimeStampRequest request = generator.Generate(hashAlgorithmOid, hash, new BigInteger(64, new SecureRandom()));
			var response = new TimeStampResponse(Post(address, "application/timestamp-query", request.GetEncoded()));
			// Throws when the token does not answer this request (imprint, nonce).
			response.Validate(request);
			if (response.TimeStampToken == null)
			{
				throw new CryptographicException("The time-stamping authority refused the request: " + response.GetStatusString());
			}
			return response.TimeStampToken.GetEncoded();
		}

		public static TimeStampToken Read(byte[] token)
		{
			return new TimeStampToken(new CmsSignedData(token));
		}

		public static X509Certificate Certificate(TimeStampToken token)
		{
			return token.GetCertificates().EnumerateMatches(token.SignerID).FirstOrDefault()
				?? throw new CryptographicException("The time-stamp token carries no certificate of its authority.");
		}

		/// <summary>
		/// Checks the token's signature and, when stamped is given, that the token stamps these data.
		/// </summary>
		public static TimeStampToken Check(byte[] tokenBytes, byte[] stamped)
		{
			TimeStampToken token = Read(tokenBytes);
			token.Validate(Certificate(token));
			if (stamped != null && !Arrays.AreEqual(DigestUtilities.CalculateDigest(token.TimeStampInfo.MessageImprintAlgOid, stamped), token.TimeStampInfo.GetMessageImprintDigest()))
			{
				throw new CryptographicException("The time-stamp does not stamp the signature.");
			}
			return token;
		}
	}
}
