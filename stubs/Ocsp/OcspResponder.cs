// Stand-in for an OCSP responder (RFC 6960), the server that part 006's signatures ask for the status of a
// signer's certificate (the OCSP address in the certificate's authority information access). It keeps no
// certificate database and so knows of no revocation: it answers every certificate of a request "good", as of
// the time of the answer, and signs the answer with its own key; its certificate travels with the answer
// (BouncyCastle's OCSP classes build and read the structures).
using System;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Ocsp;

namespace CalleFen.Stubs.Ocsp
{
	public sealed class OcspResponder : HttpStandIn
	{
		private readonly StandInCertificate signer = new StandInCertificate("OCSP stand-in", KeyPurposeID.id_kp_OCSPSigning);

		/// <summary>
		/// Starts answering on 127.0.0.1 at the port (0 takes a free one).
		/// </summary>
		public OcspResponder(int port) : base(port, "application/ocsp-response")
		{
		}

		protected override byte[] Answer(byte[] request)
		{
			var ocspRequest = new OcspReq(request);
			var responses = new BasicOcspRespGenerator(new RespID(signer.Certificate.SubjectDN));
			foreach (Req one in ocspRequest.GetRequestList())
			{
				responses.AddResponse(one.GetCertID(), CertificateStatus.Good);
			}
			BasicOcspResp answer = responses.Generate(new Asn1SignatureFactory("SHA256WITHRSA", signer.PrivateKey), new[] { signer.Certificate }, DateTime.UtcNow);
			return new OCSPRespGenerator().Generate(OCSPRespGenerator.Successful, answer).GetEncoded();
		}
	}
}
