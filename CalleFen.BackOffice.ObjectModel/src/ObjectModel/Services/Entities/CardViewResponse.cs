/*
 * Holds the server's reply for a card's contents: the card id and per-control view data, split
 * into regular and built-in lists. It converts to and from an XML string through a cached
 * XmlSerializer, and CardViewService.GetCardView turns the extension's string result into this
 * type.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.Text;
using System.IO;
using System;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities
{
    public sealed class CardViewResponse
    {
        internal static XmlSerializer Serializer
        {
            get
            {
                // The serializer is built on first read and stored in the static field for every
                // later call.
                return xmlSerializer ?? (xmlSerializer = new XmlSerializer(typeof (CardViewResponse)));
            }
        }
        static XmlSerializer xmlSerializer;
        public Guid CardId { get; set; }
        /// <summary>
        /// The list is created at construction and exposed only through a getter, so
        /// deserialization adds the control responses into this instance.
        /// </summary>
        List<ControlViewResponse> responses = new List<ControlViewResponse>();

        public List<ControlViewResponse> ControlViewResponses
        {
            get { return responses; }
        }

        /// <summary>
        /// This list is kept apart from ControlViewResponses. It is pre-created and get-only, and
        /// it is serialized as its own element.
        /// </summary>
        public List<ControlViewResponse> BuiltInControlViewResponses { get; } = new List<ControlViewResponse>();

        /// <summary>
        /// Сериализует ответ CardView.
        /// </summary>
        /// <param name="response">Ответ.</param>
        /// <returns>Строка с сериализованными данными.</returns>
        public static string Serialize(CardViewResponse response)
        {
            if (response == null)
                throw new ArgumentNullException("response");

            StringBuilder sb = new StringBuilder();
            // The writer is disposed before ToString so all buffered XML is flushed into the
            // builder.
            using (XmlWriter writer = XmlWriter.Create(sb))
            {
                Serializer.Serialize(writer, response);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Десериализует ответ CardView.
        /// </summary>
        /// <param name="settings">Строка с сериализованными данными.</param>
        /// <returns>Ответ.</returns>
        public static CardViewResponse Deserialize(string settings)
        {
            // Null input throws ArgumentNullException from StringReader, and mismatched XML throws
            // InvalidOperationException from XmlSerializer.
            using (XmlReader reader = XmlReader.Create(new StringReader(settings)))
            {
                return (CardViewResponse) Serializer.Deserialize(reader);
            }
        }
    }
}
