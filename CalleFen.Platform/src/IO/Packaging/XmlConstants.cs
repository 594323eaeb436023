/*
 * Gathers the Dublin Core namespaces and, for the core, extended and custom document property
 * parts, their relationship types, XML namespaces and content types.
 */
namespace CalleFen.Platform.IO.Packaging
{
	internal static class XmlConstants
	{
		public const string DcElementsSchema = "http://purl.org/dc/elements/1.1/";
		public const string DcTermsSchema = "http://purl.org/dc/terms/";
		public const string DcDcmiTypeSchema = "http://purl.org/dc/dcmitype/";
		/// <summary>
		/// Namespace of the typed value elements used inside property parts.
		/// </summary>
		public const string DocPropsVTypesSchema = "http://schemas.openxmlformats.org/officeDocument/2006/docPropsVTypes";

		/// <summary>
		/// Relationship type that points to a package's thumbnail image part.
		/// </summary>
		public const string ThumbnailImageRelType = "http://schemas.openxmlformats.org/package/2006/relationships/metadata/thumbnail";

		/// <summary>
		/// Each property part has a triple: the relationship type that points to it, the namespace
		/// of its root, and its content type.
		/// </summary>
		public const string CorePropertiesRelType = "http://schemas.openxmlformats.org/package/2006/relationships/metadata/core-properties";
		public const string CorePropertiesSchema = "http://schemas.openxmlformats.org/package/2006/metadata/core-properties";
		public const string CorePropertiesContentType = "application/vnd.openxmlformats-package.core-properties+xml";

		public const string ExtendedPropertiesRelType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/extended-properties";
		public const string ExtendedPropertiesSchema = "http://schemas.openxmlformats.org/officeDocument/2006/extended-properties";
		public const string ExtendedPropertiesContentType = "application/vnd.openxmlformats-officedocument.extended-properties+xml";

		public const string CustomPropertiesRelType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/custom-properties";
		public const string CustomPropertiesSchema = "http://schemas.openxmlformats.org/officeDocument/2006/custom-properties";
		public const string CustomPropertiesContentType = "application/vnd.openxmlformats-officedocument.custom-properties+xml";
	}
}
