/*
 * Parses a batch XML string and walks the root element's children one at a time. Read advances to
 * the next child and must return true before Operation, Data or the Get methods are used, since
 * they all read the current child element's name, outer XML or attributes. Reset restarts the
 * walk.
 */
using System;
using System.Xml;

namespace CalleFen.Platform.StorageServer.Helpers
{
	sealed class BatchUpdateReader
	{
		XmlDocument xmlDoc;
		System.Collections.IEnumerator xmlEnum;

		public BatchUpdateReader(string batchXml)
		{
			xmlDoc = new XmlDocument();
			xmlDoc.XmlResolver = null;
			xmlDoc.LoadXml(batchXml);
			xmlEnum = xmlDoc.DocumentElement.ChildNodes.GetEnumerator();
		}

		public string Operation
		{
			get { return ((XmlElement)xmlEnum.Current).Name; }
		}

		public string Data
		{
			get { return ((XmlElement)xmlEnum.Current).OuterXml; }
		}

		public void Reset()
		{
			xmlEnum.Reset();
		}

		public bool Read()
		{
			return xmlEnum.MoveNext();
		}

		public string GetString(string paramName)
		{
			return ((XmlElement)xmlEnum.Current).GetAttribute(paramName);
		}

		public Guid GetGuid(string paramName)
		{
			string value = ((XmlElement)xmlEnum.Current).GetAttribute(paramName);
			if (!string.IsNullOrEmpty(value))
				return new Guid(value);
			return Guid.Empty;
		}

		public bool GetBool(string paramName)
		{
			string value = ((XmlElement)xmlEnum.Current).GetAttribute(paramName);
			// Only "1" or "-1" count as true; a missing attribute reads as an empty string and
			// gives false.
			return value == "1" || value == "-1";
		}
	}
}
