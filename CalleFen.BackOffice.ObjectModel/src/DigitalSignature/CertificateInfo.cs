/*
 * Holds the JSON-serializable details of one certificate. The full constructor copies the given
 * fields, then splits the subject name with DNParser to fill the common name, unit and
 * organization. Each of those three stays null when its key is absent.
 */
using System;
using System.Linq;
using Newtonsoft.Json;

namespace CalleFen.BackOffice.DigitalSignature
{
	public class CertificateInfo
	{
		public CertificateInfo()
		{
		}

		public CertificateInfo(string serialNumber, string subjectName, DateTime notBefore, DateTime notAfter, string issuerName)
		{
			this.SerialNumber = serialNumber;
			this.SubjectName = subjectName;
			this.NotBefore = notBefore;
			this.NotAfter = notAfter;
			this.IssuerName = issuerName;

			// DNParser upper-cases keys, so "cn=Server" still matches "CN"; if a key repeats, the
			// first occurrence wins. The parse is lazy, so each FirstOrDefault below walks the
			// name again.
			var subject = DNParser.ParseDistinguishedName(subjectName);
			this.CommonName = subject.FirstOrDefault(pair => pair.Item1 == "CN")?.Item2;
			this.OrganizationUnit = subject.FirstOrDefault(pair => pair.Item1 == "OU")?.Item2;
			this.OrganizationName = subject.FirstOrDefault(pair => pair.Item1 == "O")?.Item2;
		}

		[JsonProperty]
		public string SerialNumber { get; private set; }

		[JsonProperty]
		public string SubjectName { get; private set; }

		[JsonProperty]
		public string CommonName { get; private set; }

		[JsonProperty]
		public string OrganizationUnit { get; private set; }

		[JsonProperty]
		public string OrganizationName { get; private set; }

		[JsonProperty]
		public DateTime NotBefore { get; private set; }

		[JsonProperty]
		public DateTime NotAfter { get; private set; }

		[JsonProperty]
		public string IssuerName { get; private set; }
	}
}
