namespace CalleFen.BackOffice.Interop
{
	/// <summary>
	/// Predefined structure types of CryptEncodeObject and CryptDecodeObject; a value is passed in
	/// place of the OID string pointer.
	/// </summary>
	internal enum CryptDecodeObjectStructType
	{
		/// <summary>
		/// An ASN.1 OCTET STRING read into and written from a CRYPT_DATA_BLOB.
		/// </summary>
		X509_OCTET_STRING = 25
	}
}
