namespace CalleFen.BackOffice.ObjectModel.Services.Entities
{
    /// <summary>
    /// Подключение к серверу
    /// </summary>
    public class ServerConnectionInfo
    {
        /// <summary>
        /// Values are kept as given, with no checks; any may be null.
        /// </summary>
        private string connectionAddress;
        private string dataBase;
        private string userName;
        /// <summary>
        /// The password is held in plain text for as long as this object lives.
        /// </summary>
        private string password;

        public ServerConnectionInfo(string connectionAddress, string dataBase, string userName, string password)
        {
            this.connectionAddress = connectionAddress;
            this.dataBase = dataBase;
            this.userName = userName;
            this.password = password;
        }


        /// <summary>
        /// Адрес подключения к серверу
        /// </summary>
        public string ConnectionAddress
        {
            get { return connectionAddress; }
        }

        /// <summary>
        /// Имя Базы данных
        /// </summary>
        public string DataBase
        {
            get { return dataBase; }
        }

        /// <summary>
        /// Имя Пользователя
        /// </summary>
        public string UserName
        {
            get { return userName; }
        }

        /// <summary>
        /// Пароль Пользователя
        /// </summary>
        public string Password
        {
            get { return password; }
        }
    }
}
