/*
 * Models the servers dictionary card. It has a MainInfo section that is expected to hold one row
 * and a Servers collection of server rows. Both are registered in the static constructor and read
 * through the base GetValue.
 */
using System.Linq;
using CalleFen.Platform;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
    /// <summary>
    /// Справочник серверов.
    /// </summary>
    public class ServersDictionary : BaseDictionaryCard
    {
        /// <summary>
        /// Информация карточки.
        /// </summary>
        public static ObjectProperty MainInfoProperty;

        /// <summary>
        /// Сервера.
        /// </summary>
        public static ObjectProperty ServersProperty;

        /// <summary>
        /// Registers both section properties before any instance exists, so the accessors below
        /// find them assigned.
        /// </summary>
        static ServersDictionary()
        {
            MainInfoProperty = ObjectProperty.Register("MainInfo", typeof(ObjectCollection<ServersMainInfo>), typeof(ServersDictionary));
            ServersProperty = ObjectProperty.Register("Servers", typeof(ObjectCollection<ServersServer>), typeof(ServersDictionary));
        }

        internal ServersDictionary() { }

        internal ServersDictionary(ObjectInitializationData data)
            : base(data) { }

        /// <summary>
        /// Информация карточки.
        /// </summary>
        public ServersMainInfo MainInfo 
        {
            get
            {
                // Reading MainInfo creates the row on demand: an empty section gets a new
                // ServersMainInfo added, so the getter changes the card as a side effect and never
                // comes back empty. With two or more rows, only the first is returned.
                if (((ObjectCollection<ServersMainInfo>)GetValue(MainInfoProperty)).Count == 0)
                    ((ObjectCollection<ServersMainInfo>)GetValue(MainInfoProperty)).Add(new ServersMainInfo());

                return ((ObjectCollection<ServersMainInfo>)GetValue(MainInfoProperty)).First();
            }
        }

        /// <summary>
        /// Сервера.
        /// </summary>
        public ObjectCollection<ServersServer> Servers { get { return (ObjectCollection<ServersServer>)GetValue(ServersProperty); } }
    }
}
