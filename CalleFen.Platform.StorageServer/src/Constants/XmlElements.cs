/*
 * Names for XML data: the XML-Data schema and datatypes namespace URNs, schema element and
 * attribute names, prefixes for type and null markers, and the literal tags of a Root wrapper.
 * Root.Empty is the self-closing form of Open followed by Close.
 */
using System;

namespace CalleFen.Platform.StorageServer.Constants
{
	internal static class XmlElements
	{
		public const string XmlDataNamespace		= "urn:schemas-microsoft-com:xml-data";
		public const string DataTypesNamespace		= "urn:schemas-microsoft-com:datatypes";
		public const string InternalSchemaName		= "Schema1";
		public const string Schema					= "Schema";
		public const string Row						= "row";
		public const string Attribute				= "attribute";
		public const string ElementType				= "ElementType";
		public const string AttributeType			= "AttributeType";
		public const string TypePrefix				= "_Type_";
		public const string NullPrefix				= "_Null_";

        public static class Root
        {
            public const string Open = "<Root>";
            public const string Close = "</Root>";
            public const string Empty = "<Root/>";
        }
	}
}
