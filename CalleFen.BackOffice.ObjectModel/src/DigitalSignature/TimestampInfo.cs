/*
 * JSON-serializable description of one timestamp: its creation and expiry dates, certificate and
 * kind. Values come through the constructor, and the private setters marked JsonProperty let
 * deserialization fill them too.
 */
using System;
using Newtonsoft.Json;

namespace CalleFen.BackOffice.DigitalSignature
{
	public class TimestampInfo
	{
		public TimestampInfo()
		{
		}

		public TimestampInfo(DateTime creationDate, DateTime expireDate, CertificateInfo certificate, TimestampType timestampType)
		{
			this.CreationDate = creationDate;
			this.ExpireDate = expireDate;
			this.Certificate = certificate;
			this.Type = timestampType;
		}

		[JsonProperty]
		public DateTime CreationDate { get; private set; }

		[JsonProperty]
		public DateTime ExpireDate { get; private set; }

		[JsonProperty]
		public CertificateInfo Certificate { get; private set; }

		[JsonProperty]
		public TimestampType Type { get; private set; }
	}
}
