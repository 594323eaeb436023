/*
 * Converts access-check results between XML and two in-memory lists: operation results and role
 * identifiers. Load deserializes the document into the schema type through one shared serializer.
 * It then turns each schema Operation and Role into an AccessInfoOperation or AccessInfoRole and
 * appends it. Save runs the other way, copying both lists into arrays and serializing them.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using CalleFen.BackOffice.Xml.Schemas;
using CalleFen.Platform;

namespace CalleFen.BackOffice.ObjectModel
{
    /// <summary>
    /// Информация о проверке доступа к файлу.
    /// </summary>
    public sealed class AccessInfo
    {
        /// <summary>
        /// Built on the first read of Serializer and then shared by every instance;
        /// BackOffice.InitSerializers reads that property to build it ahead of first use.
        /// </summary>
        private static XmlSerializer serializer;
        /// <summary>
        /// Operations and Roles return these lists directly, so callers can add or remove items
        /// before calling Save.
        /// </summary>
        private readonly List<AccessInfoOperation> operations = new List<AccessInfoOperation>();
        private readonly List<AccessInfoRole> roles = new List<AccessInfoRole>();

        /// <summary>
        ///	Конструктор по умолчанию.
        /// </summary>
        public AccessInfo()
        {

        }

        /// <summary>
        /// Информация о результатах выполенения операций.
        /// </summary>
        public IList<AccessInfoOperation> Operations
        {
            get { return operations; }
        }

        /// <summary>
        /// Информация о ролях.
        /// </summary>
        public IList<AccessInfoRole> Roles
        {
            get { return roles; }
        }

        internal static XmlSerializer Serializer
        {
            get
            {
                if (serializer == null)
                    serializer = new XmlSerializer(typeof(Xml.Schemas.AccessInfo));
                return serializer;
            }
        }

        /// <summary>
        /// Загружает информацию о результатах выполенния операций и роль.
        /// </summary>
        /// <param name="reader">Читатель XML-документа для чтения информации.</param>
        public void Load(XmlReader reader)
        {
            if (reader == null)
                throw Error.ArgumentNull("reader");

            // Deserialize throws if the XML does not match the schema type, and this happens
            // before either list is touched.
            var accessInfo = (Xml.Schemas.AccessInfo)Serializer.Deserialize(reader);
            // Load appends to whatever the lists already hold, so loading twice into one instance
            // keeps both sets of items; a missing array is skipped.
            if (accessInfo.Operations != null)
                foreach (var item in accessInfo.Operations)
                {
                    var operation = new AccessInfoOperation();
                    operation.Load(item);
                    Operations.Add(operation);
                }

            if (accessInfo.Roles != null)
                foreach (var item in accessInfo.Roles)
                {
                    var role = new AccessInfoRole();
                    role.Load(item);
                    Roles.Add(role);
                }
        }

        /// <summary>
        /// Сохраняет информацию о результатах выполнения операций и роль.
        /// </summary>
        /// <param name="writer">Писатель XML-документа для записи информации.</param>
        public void Save(XmlWriter writer)
        {
            if (writer == null)
                throw Error.ArgumentNull("writer");
            
            var accessInfo = new Xml.Schemas.AccessInfo();
            // Arrays are sized from the current counts, so an empty list is written as a
            // zero-length array rather than null; for example, two operations and one role give
            // arrays of length 2 and 1.
            accessInfo.Operations = new Operation[Operations.Count];
            for (var i = 0; i < Operations.Count; i++)
                accessInfo.Operations[i] = Operations[i].Save();

            accessInfo.Roles = new Role[Roles.Count];
            for (var i = 0; i < Roles.Count; i++)
                accessInfo.Roles[i] = Roles[i].Save();

            Serializer.Serialize(writer, accessInfo);
        }
    }
}
