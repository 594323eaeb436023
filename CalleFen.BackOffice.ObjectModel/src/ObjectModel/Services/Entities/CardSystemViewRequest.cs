/*
 * Carries a card id and an optional kind id to the server as XML. It turns a request into a string
 * and back through one cached XmlSerializer, and CardViewService serializes it for its
 * GetCardSystemView call.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Text;
using System.IO;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities
{
    public sealed class CardSystemViewRequest
    {
        internal static XmlSerializer Serializer
        {
            // The serializer is built on first access and kept in the static field, so later calls
            // reuse it instead of generating a new one.
            get { return xmlSerializer ?? (xmlSerializer = new XmlSerializer(typeof(CardSystemViewRequest))); }
        }

        static XmlSerializer xmlSerializer;

        public Guid CardId { get; set; }
        public Guid? KindId { get; set; }
        public static string Serialize(CardSystemViewRequest response)
        {
            if (response == null)
                throw new ArgumentNullException("response");

            StringBuilder sb = new StringBuilder();
            // Disposing the writer flushes its buffered output into the builder, so the string is
            // read only after the using block.
            using (XmlWriter writer = XmlWriter.Create(sb))
            {
                Serializer.Serialize(writer, response);
            }
            return sb.ToString();
        }

        public static CardSystemViewRequest Deserialize(string settings)
        {
            // A null string makes StringReader throw ArgumentNullException.
            using (XmlReader reader = XmlReader.Create(new StringReader(settings)))
            {
                return (CardSystemViewRequest)Serializer.Deserialize(reader);
            }
        }
    }
}
