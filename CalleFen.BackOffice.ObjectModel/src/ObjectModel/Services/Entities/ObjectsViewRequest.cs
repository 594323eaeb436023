/*
 * Wraps a list of object ids with change dates for the server's GetObjectsView call. It converts
 * to and from an XML string through a cached XmlSerializer.
 */
using System.Xml;
using System.Xml.Serialization;
using System.Text;
using System.IO;
using System.Collections.Generic;
using System;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities
{
    public class ObjectsViewRequest
    {
        internal static XmlSerializer Serializer
        {
            get { return xmlSerializer ?? (xmlSerializer = new XmlSerializer(typeof(ObjectsViewRequest))); }
        }

        static XmlSerializer xmlSerializer;

        /// <summary>
        /// This list is not initialized, so it is null in a new instance until the caller sets it.
        /// </summary>
        public List<ObjectInfo> ObjectsInfo { get; set; }
        public static string Serialize(ObjectsViewRequest response)
        {
            if (response == null)
                throw new ArgumentNullException("response");

            StringBuilder sb = new StringBuilder();
            // Disposing the writer flushes it into the builder, so ToString must follow the using
            // block.
            using (XmlWriter writer = XmlWriter.Create(sb))
            {
                Serializer.Serialize(writer, response);
            }
            return sb.ToString();
        }

        public static ObjectsViewRequest Deserialize(string settings)
        {
            // Null input throws ArgumentNullException from StringReader.
            using (XmlReader reader = XmlReader.Create(new StringReader(settings)))
            {
                return (ObjectsViewRequest)Serializer.Deserialize(reader);
            }
        }
    }
}
