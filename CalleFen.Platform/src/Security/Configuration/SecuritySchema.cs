using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using CalleFen.Platform.Xml.Schemas;

namespace CalleFen.Platform.Security.Configuration
{
    /// <summary>
    /// The security configuration: the security classes keyed by their object type identifier, read
    /// from and written to the configuration XML.
    /// </summary>
    public sealed class SecuritySchema : ISecurityClassProvider
    {
        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(configuration));

        private readonly Dictionary<Guid, SecurityClass> securityClasses = new Dictionary<Guid, SecurityClass>();

        public SecuritySchema() { }

        /// <summary>
        /// Returns null for an object type that has no security class.
        /// </summary>
        public SecurityClass GetSecurityClass(Guid objectType)
        {
            SecurityClass securityClass;
            securityClasses.TryGetValue(objectType, out securityClass);
            return securityClass;
        }

        /// <summary>
        /// Replaces every security class with those of the configuration that the reader holds.
        /// </summary>
        public void Load(XmlReader reader)
        {
            if (reader == null)
                throw Error.ArgumentNull("reader");

            configuration schema = (configuration)serializer.Deserialize(reader);

            securityClasses.Clear();
            if (schema.SecurityClass != null)
                foreach (configurationSecurityClass securityClassInfo in schema.SecurityClass)
                {
                    SecurityClass securityClass = new SecurityClass();
                    securityClass.LoadSchema(securityClassInfo);
                    securityClasses.Add(securityClass.Id, securityClass);
                }
        }

        public void Save(XmlWriter writer)
        {
            if (writer == null)
                throw Error.ArgumentNull("writer");

            List<configurationSecurityClass> schemaItems = new List<configurationSecurityClass>();
            foreach (SecurityClass securityClass in securityClasses.Values)
                schemaItems.Add(securityClass.SaveSchema());

            serializer.Serialize(writer, new configuration() { SecurityClass = schemaItems.ToArray() });
        }
    }
}
