/*
 * Holds the server's answer for a card's system view: access text, an optional layout id, an
 * optional flag for available layouts and per-object change dates. It converts to and from an XML
 * string with a lazily built XmlSerializer, and CardViewService.GetCardSystemView deserializes the
 * extension's string result into it.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Text;
using System.IO;
using System.Collections.Generic;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities
{
    public sealed class CardSystemViewResponse
    {
        internal static XmlSerializer Serializer
        {
            get { return xmlSerializer ?? (xmlSerializer = new XmlSerializer(typeof(CardSystemViewResponse))); }
        }

        static XmlSerializer xmlSerializer;

        public Guid CardId { get; set; }
        public string AccessInfo { get; set; }
        public Guid? LayoutId { get; set; }
        public bool? HasAvailableLayouts { get; set; }

        /// <summary>
        /// This list is not initialized here, so a newly constructed response has it null until it
        /// is set.
        /// </summary>
        public List<ObjectInfo> ObjectsInfo { get; set; }
        public static string Serialize(CardSystemViewResponse response)
        {
            if (response == null)
                throw new ArgumentNullException("response");

            StringBuilder sb = new StringBuilder();
            // The writer must be disposed before ToString, because disposal flushes its output
            // into the StringBuilder.
            using (XmlWriter writer = XmlWriter.Create(sb))
            {
                Serializer.Serialize(writer, response);
            }
            return sb.ToString();
        }

        public static CardSystemViewResponse Deserialize(string settings)
        {
            // Null input throws ArgumentNullException from StringReader, and XML that does not
            // match this type makes XmlSerializer throw InvalidOperationException.
            using (XmlReader reader = XmlReader.Create(new StringReader(settings)))
            {
                return (CardSystemViewResponse)Serializer.Deserialize(reader);
            }
        }
    }
}
