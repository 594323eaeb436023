/*
 * Defines the two row types of the servers dictionary. ServersMainInfo carries only the kind of
 * the server card, and ServersServer describes one server: identity, names, description, contact
 * email, main-server flag, connection address, database, user name, password and a link to its
 * ServerCard. Both derive from ObjectBase rather than a card section row type, and every property
 * is a static ObjectProperty read and written through GetValue and SetValue. The dictionary card
 * exposes one ServersMainInfo through its MainInfo getter and the ServersServer rows through its
 * Servers collection. The ServersServer property fields are static but not readonly.
 */
using System;
using CalleFen.Platform;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
    /// <summary>
    /// Информация карточки.
    /// </summary>
    public class ServersMainInfo : ObjectBase
    {
        #region Свойства

        /// <summary>
        /// Вид карточки сервера.
        /// </summary>
        public static readonly ObjectProperty ServerCardKindProperty = ObjectProperty.Register("ServerCardKind", typeof(Guid), typeof(ServersMainInfo));

        #endregion

        /// <summary>
        /// This is the constructor ServersDictionary.MainInfo calls when its section is empty, so a
        /// freshly created main-info row has no server card kind stored until the setter is used.
        /// </summary>
        internal ServersMainInfo() { }

        /// <summary>
        /// Loads the main-info row from platform initialization data; all work is done by the
        /// ObjectBase constructor.
        /// </summary>
        internal ServersMainInfo(ObjectInitializationData data)
            : base(data) { }

        /// <summary>
        /// Вид карточки сервера.
        /// </summary>
        public Guid ServerCardKind { get { return (Guid)GetValue(ServerCardKindProperty); } set { SetValue(ServerCardKindProperty, value); } }
    }

    /// <summary>
    /// Сервера.
    /// </summary>
    public class ServersServer : ObjectBase
    {
        #region Свойства

        /// <summary>
        /// Идентификатор сервера.
        /// </summary>
        public static ObjectProperty ServerIdProperty = ObjectProperty.Register("ServerId", typeof(Guid), typeof(ServersServer));

        /// <summary>
        /// Краткое наименование.
        /// </summary>
        public static ObjectProperty ShortNameProperty = ObjectProperty.Register("ShortName", typeof(string), typeof(ServersServer));

        /// <summary>
        /// Полное наименование.
        /// </summary>
        public static ObjectProperty FullNameProperty = ObjectProperty.Register("FullName", typeof(string), typeof(ServersServer));

        /// <summary>
        /// Описание.
        /// </summary>
        public static ObjectProperty DescriptionProperty = ObjectProperty.Register("Description", typeof(string), typeof(ServersServer));

        /// <summary>
        /// Email.
        /// </summary>
        public static ObjectProperty EmailProperty = ObjectProperty.Register("Email", typeof(string), typeof(ServersServer));

        /// <summary>
        /// Признак основного сервера.
        /// </summary>
        public static ObjectProperty IsMainProperty = ObjectProperty.Register("IsMain", typeof(bool), typeof(ServersServer));

        /// <summary>
        /// Адрес подключения.
        /// </summary>
        public static ObjectProperty ConnectionAddressProperty = ObjectProperty.Register("ConnectionAddress", typeof(string), typeof(ServersServer));

        /// <summary>
        /// БД.
        /// </summary>
        public static ObjectProperty DatabaseProperty = ObjectProperty.Register("Database", typeof(string), typeof(ServersServer));

        /// <summary>
        /// Имя пользователя.
        /// </summary>
        public static ObjectProperty UserNameProperty = ObjectProperty.Register("UserName", typeof(string), typeof(ServersServer));

        /// <summary>
        /// Пароль.
        /// </summary>
        public static ObjectProperty PasswordProperty = ObjectProperty.Register("Password", typeof(string), typeof(ServersServer));

        /// <summary>
        /// Карточка сервера.
        /// </summary>
        public static ObjectProperty ServerCardProperty = ObjectProperty.Register("ServerCard", typeof(ServerCard), typeof(ServersServer));

        #endregion

        /// <summary>
        /// Creates a server row in code. It is internal, so code outside this assembly cannot build
        /// rows this way and must work with rows obtained from the dictionary's Servers collection.
        /// </summary>
        internal ServersServer() { }

        /// <summary>
        /// Loads a server row from platform initialization data through the ObjectBase constructor.
        /// </summary>
        internal ServersServer(ObjectInitializationData data)
            : base(data) { }

        /// <summary>
        /// Идентификатор сервера.
        /// </summary>
        public Guid ServerId { get { return (Guid)GetValue(ServerIdProperty); } set { SetValue(ServerIdProperty, value); } }

        /// <summary>
        /// Краткое наименование.
        /// </summary>
        public string ShortName { get { return (string)GetValue(ShortNameProperty); } set { SetValue(ShortNameProperty, value); } }

        /// <summary>
        /// Полное наименование.
        /// </summary>
        public string FullName { get { return (string)GetValue(FullNameProperty); } set { SetValue(FullNameProperty, value); } }

        /// <summary>
        /// Описание.
        /// </summary>
        public string Description { get { return (string)GetValue(DescriptionProperty); } set { SetValue(DescriptionProperty, value); } }

        /// <summary>
        /// Email.
        /// </summary>
        public string Email { get { return (string)GetValue(EmailProperty); } set { SetValue(EmailProperty, value); } }

        /// <summary>
        /// Признак основного сервера.
        /// </summary>
        public bool IsMain { get { return (bool)GetValue(IsMainProperty); } set { SetValue(IsMainProperty, value); } }

        /// <summary>
        /// Адрес подключения.
        /// </summary>
        public string ConnectionAddress { get { return (string)GetValue(ConnectionAddressProperty); } set { SetValue(ConnectionAddressProperty, value); } }

        /// <summary>
        /// БД.
        /// </summary>
        public string Database { get { return (string)GetValue(DatabaseProperty); } set { SetValue(DatabaseProperty, value); } }

        /// <summary>
        /// Имя пользователя.
        /// </summary>
        public string UserName { get { return (string)GetValue(UserNameProperty); } set { SetValue(UserNameProperty, value); } }

        /// <summary>
        /// Пароль.
        /// </summary>
        public string Password { get { return (string)GetValue(PasswordProperty); } set { SetValue(PasswordProperty, value); } }

        /// <summary>
        /// Карточка сервера.
        /// </summary>
        public ServerCard ServerCard { get { return (ServerCard)GetValue(ServerCardProperty); } set { SetValue(ServerCardProperty, value); } }

        /// <summary>
        /// Возвращает краткое наименование.
        /// </summary>
        /// <returns>Краткое наименование.</returns>
        public override string ToString()
        {
            // Returns whatever is stored under ShortNameProperty, with no fallback to FullName or
            // ServerId, so a row without a short name displays as that stored value.
            return ShortName;
        }
    }
}
