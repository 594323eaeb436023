// Stand-in for a time-stamping authority (RFC 3161), the server that the TSP service of part 006's signatures
// (CryptSettings/TspServiceAddress) asks for time-stamp tokens. It answers each time-stamp request with a token
// that it signs with its own key: the request's message imprint and nonce, the time of the answer, a serial
// number that counts up, and its certificate when the request asks for it. A request with a hash algorithm it
// does not take gets a rejection (BouncyCastle's TSP classes build and check the structures).
using System;
using System.Threading;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Tsp;
using Org.BouncyCastle.Utilities.Collections;

namespace CalleFen.Stubs.Tsa
{
	public sealed class TimeStampAuthority : HttpStandIn
	{
		// The stand-in's policy: any policy (2.5.29.32.0).
		private const string Policy = "2.5.29.32.0";

		private readonly StandInCertificate signer = new StandInCertificate("TSA stand-in", KeyPurposeID.id_kp_timeStamping);
		private long serialNumber;

		/// <summary>
		/// Starts answering on 127.0.0.1 at the port (0 takes a free one).
		/// </summary>
		public TimeStampAuthority(int port) : base(port, "application/timestamp-reply")
		{
		}

		protected override byte[] Answer(byte[] request)
		{
			var timeStampRequest = new TimeStampRequest(request);
			var tokens = new TimeStampTokenGenerator(signer.PrivateKey, signer.Certificate, TspAlgorithms.Sha256, Policy);
			tokens.SetCertificates(CollectionUtilities.CreateStore(new[] { signer.Certificate }));
			var responses = new TimeStampResponseGenerator(tokens, TspAlgorithms.Allowed);
			BigInteger serial = BigInteger.ValueOf(Interlocked.Increment(ref serialNumber));
			return responses.Generate(timeStampRequest, serial, DateTime.UtcNow).GetEncoded();
		}
	}
}
