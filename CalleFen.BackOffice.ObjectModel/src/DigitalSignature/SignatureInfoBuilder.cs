/*
 * Mutable accumulator that info providers fill step by step, then turn into a SignatureInfo with
 * ToSignatureInfo.
 */
using System;
using System.Collections.Generic;
using CalleFen.BackOffice.ObjectModel;

namespace CalleFen.BackOffice.DigitalSignature
{
	internal class SignatureInfoBuilder
	{
		public SignatureInfoBuilder()
		{
			this.Timestamps = new List<TimestampInfo>();
		}

		public SignatureType Type { get; set; }

		public DateTime ExpireDate { get; set; }

		public CertificateInfo Certificate { get; set; }

		public List<TimestampInfo> Timestamps { get; }

		public SignatureInfo ToSignatureInfo()
		{
			// The list itself is handed over, not copied, so later additions to the builder appear
			// in the returned info.
			return new SignatureInfo(this.Type, this.ExpireDate, this.Certificate, this.Timestamps);
		}
	}
}
