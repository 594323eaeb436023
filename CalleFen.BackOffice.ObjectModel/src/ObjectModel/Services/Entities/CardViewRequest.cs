/*
 * Describes a request for a card's contents: card id, locale, new and read-only flags, and
 * per-control view requests kept in two separate lists. It round-trips through an XML string, and
 * CardViewService.GetCardView sends the serialized form as its Request parameter and reads the
 * reply as a CardViewResponse.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.Text;
using System.IO;
using System;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities
{
    public sealed class CardViewRequest
    {
        internal static XmlSerializer Serializer
        {
            // The serializer is created on first access and reused afterwards from the static
            // field.
            get { return xmlSerializer ?? (xmlSerializer = new XmlSerializer(typeof (CardViewRequest))); }
        }

        static XmlSerializer xmlSerializer;

        public Guid CardId { get; set; }
        public int LocaleId { get; set; }
        public bool IsNew { get; set; }
        public bool ReadOnly { get; set; }
        /// <summary>
        /// The list exists from construction and has no setter. XmlSerializer adds deserialized
        /// items to this same instance through the getter, so the property is not null on a new
        /// instance.
        /// </summary>
        readonly List<ControlViewRequest> requests = new List<ControlViewRequest>();

        public List<ControlViewRequest> ControlViewRequests
        {
            get { return requests; }
        }

        /// <summary>
        /// This list follows the same rule as ControlViewRequests: it is get-only, created up front
        /// and filled in place during deserialization, and it is written as its own XML element.
        /// </summary>
        public List<ControlViewRequest> BuiltInControlViewRequests { get; } = new List<ControlViewRequest>();

        /// <summary>
        /// Сериализует запрос CardView.
        /// </summary>
        /// <param name="request">Запрос.</param>
        /// <returns>Строка с сериализованными данными.</returns>
        public static string Serialize(CardViewRequest request)
        {
            if (request == null)
                throw new ArgumentNullException("request");

            StringBuilder sb = new StringBuilder();
            // Output reaches the StringBuilder once the writer is disposed, which is why the
            // result is taken after the using block.
            using (XmlWriter writer = XmlWriter.Create(sb))
            {
                Serializer.Serialize(writer, request);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Десериализует запрос CardView.
        /// </summary>
        /// <param name="settings">Строка с сериализованными данными.</param>
        /// <returns>Запрос.</returns>
        public static CardViewRequest Deserialize(string settings)
        {
            // A null settings string throws ArgumentNullException from StringReader, and XML that
            // does not match this type throws InvalidOperationException from the serializer.
            using (XmlReader reader = XmlReader.Create(new StringReader(settings)))
            {
                return (CardViewRequest) Serializer.Deserialize(reader);
            }
        }
    }
}
