/*
 * Holds four XML data type names: boolean, int, string and dateTime.
 */
using System;

namespace CalleFen.Platform.StorageServer.Constants
{
	internal static class XmlTypes
	{
		public const string Bool		= "boolean";
		public const string Int			= "int";
		public const string String		= "string";
		public const string DateTime	= "dateTime";
	}
}
