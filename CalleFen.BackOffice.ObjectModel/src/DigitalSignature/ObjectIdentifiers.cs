/*
 * Dotted object identifiers for the timestamp, reference, value and archive attributes that CAdES
 * signatures carry; six share one arc, while the archive timestamp uses another.
 */
namespace CalleFen.BackOffice.DigitalSignature
{
	internal static class ObjectIdentifiers
	{
		public const string TimeStampTokenOid		= "1.2.840.113549.1.9.16.2.14";
		public const string CertificateRefsOid		= "1.2.840.113549.1.9.16.2.21";
		public const string RevocationRefsOid       = "1.2.840.113549.1.9.16.2.22";
		public const string CertValuesOid			= "1.2.840.113549.1.9.16.2.23";
		public const string RevocationValuesOid     = "1.2.840.113549.1.9.16.2.24";
		public const string EscTimeStampOid         = "1.2.840.113549.1.9.16.2.25";
		public const string ArchiveTimestampV3Oid = "0.4.0.1733.2.4";
	}
}
