/*
 * Carries the object ids and change dates returned for a GetObjectsView call. It is rebuilt from
 * the extension's XML string result and can be serialized back with the same cached XmlSerializer.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Text;
using System.IO;
using System.Collections.Generic;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities
{
    public class ObjectsViewResponse
    {
        internal static XmlSerializer Serializer
        {
            get { return xmlSerializer ?? (xmlSerializer = new XmlSerializer(typeof(ObjectsViewResponse))); }
        }

        static XmlSerializer xmlSerializer;

        /// <summary>
        /// The list starts as null in a new instance, because it has no initializer.
        /// </summary>
        public List<ObjectInfo> ObjectsInfo { get; set; }

        public static string Serialize(ObjectsViewResponse response)
        {
            if (response == null)
                throw new ArgumentNullException("response");

            StringBuilder sb = new StringBuilder();
            // The string is read only after the writer is disposed, which flushes its buffered
            // output.
            using (XmlWriter writer = XmlWriter.Create(sb))
            {
                Serializer.Serialize(writer, response);
            }
            return sb.ToString();
        }

        public static ObjectsViewResponse Deserialize(string settings)
        {
            // A null string throws ArgumentNullException, and XML for another type throws
            // InvalidOperationException.
            using (XmlReader reader = XmlReader.Create(new StringReader(settings)))
            {
                return (ObjectsViewResponse)Serializer.Deserialize(reader);
            }
        }
    }
}
