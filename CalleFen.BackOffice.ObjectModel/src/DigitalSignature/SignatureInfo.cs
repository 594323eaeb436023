/*
 * Immutable, JSON-serializable summary of a signature: its type, expiry date, signer certificate
 * and timestamps. The private setters marked JsonProperty let deserialization restore values that
 * otherwise come only through the constructor.
 */
using System;
using System.Collections.Generic;
using CalleFen.BackOffice.ObjectModel;
using Newtonsoft.Json;

namespace CalleFen.BackOffice.DigitalSignature
{
	public class SignatureInfo
	{
		public SignatureInfo()
		{
		}

		public SignatureInfo(SignatureType signatureType, DateTime expireDate, CertificateInfo certificate, IEnumerable<TimestampInfo> timestamps)
		{
			this.Type = signatureType; 
			this.ExpireDate = expireDate;
			this.Certificate = certificate;
			// The sequence is stored as given.
			this.Timestamps = timestamps;
		}

		[JsonProperty]
		public SignatureType Type { get; private set; }

		[JsonProperty]
		public DateTime ExpireDate { get; private set; }

		[JsonProperty]
		public CertificateInfo Certificate { get; private set; }

		[JsonProperty]
		public IEnumerable<TimestampInfo> Timestamps { get; private set; }
	}
}
