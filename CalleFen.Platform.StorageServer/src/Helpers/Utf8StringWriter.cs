/*
 * StringWriter that reports UTF-8 as its encoding, so an XmlWriter built on it declares utf-8
 * instead of utf-16.
 */
using System.IO;
using System.Text;

namespace CalleFen.Platform.StorageServer.Helpers
{
	internal sealed class Utf8StringWriter : StringWriter
	{
		public override Encoding Encoding
		{
			get { return Encoding.UTF8; }
		}
	}
}
