using System.Collections.Generic;
using System.Xml.Serialization;
using System;
using System.Xml;
using System.IO;
using System.Text;

namespace CalleFen.BackOffice.ObjectModel.Controls
{
    /// <summary>
    /// Коллекция MultiChooseBoxItemData. Для сериализации/десериализации
    /// </summary>
    public class MultiChooseBoxItemDataCollection : List<MultiChooseBoxItemData>
    {
        /// <summary>
        /// A single serializer is shared by all calls and built once, because constructing an
        /// XmlSerializer generates code and is costly.
        /// </summary>
        private static XmlSerializer xmlSerializer = new XmlSerializer(typeof(MultiChooseBoxItemDataCollection));

        /// <summary>
        /// Сериализация объекта в строку формата xml
        /// </summary>
        /// <param name="items">Сериализуемый объект</param>
        public static string Serialize(MultiChooseBoxItemDataCollection items)
        {
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }

            var sb = new StringBuilder();
            using (var writer = XmlWriter.Create(sb))
            {
                xmlSerializer.Serialize(writer, items);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Десериализация объекта из строки xml
        /// </summary>
        /// <param name="settings">Строка, содержащая сериализованный объект</param>
        public static MultiChooseBoxItemDataCollection Deserialize(string settings)
        {
            using (var reader = XmlReader.Create(new StringReader(settings)))
            {
                return (MultiChooseBoxItemDataCollection)xmlSerializer.Deserialize(reader);
            }
        }

    }
}
