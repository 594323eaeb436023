using System;
using CalleFen.Platform;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel;
using CalleFen.BackOffice.ObjectModel;
using CalleFen.BackOffice.CardLib;
namespace CalleFen.BackOffice.CardLib.CardDefs
{
    /// <summary>
    /// Holds the section and field aliases of the servers directory card as compile-time strings.
    /// </summary>
    public static class RefServers
    {
        /// <summary>
        /// Alias для группы карточек "RefServers"
        /// </summary>
        public const string Alias = "RefServers";
        /// <summary>
        /// The card type identifier is read at run time and must match the stored card type.
        /// </summary>
        public static readonly Guid ID = new Guid("01c312f7-5040-4ad9-88b6-9644a2919736");

        /// <summary>
        /// Группа карточек "MainInfo"
        /// Справочники
        /// </summary>
        public static class MainInfo
        {
            /// <summary>
            /// Alias группы карточек "MainInfo"
            /// </summary>
            public const string Alias = "MainInfo";
            /// <summary>
            /// Section identifier for the main info section. It holds the card kind reference that
            /// the directory uses.
            /// </summary>
            public static readonly Guid ID = new Guid("7cf138a2-6485-481c-8970-45d859dab202");
            /// <summary>
            /// 
            /// Алиас поля "ServerCardKind"
            /// Тип FastGuid
            ///
            /// Вид карточки справочника "Сервера"
            /// </summary>
            public const string ServerCardKind = "ServerCardKind";
        }
        /// <summary>
        /// Группа карточек "Servers"
        /// Сервера
        /// </summary>
        public static class Servers
        {
            /// <summary>
            /// Alias группы карточек "Servers"
            /// </summary>
            public const string Alias = "Servers";
            /// <summary>
            /// Section identifier for server rows. The IsMain flag marks the main server of the
            /// schema, and ServerCard refers to the server directory card.
            /// </summary>
            public static readonly Guid ID = new Guid("32e84f65-aa40-449a-a3e2-9371bf7fbe17");
            /// <summary>
            /// 
            /// Алиас поля "ServerId"
            /// Тип FastGuid
            ///
            /// Идентификатор сервера
            /// </summary>
            public const string ServerId = "ServerId";
            /// <summary>
            /// 
            /// Алиас поля "ShortName"
            /// Тип строка
            ///
            /// Короткое имя
            /// </summary>
            public const string ShortName = "ShortName";
            /// <summary>
            /// 
            /// Алиас поля "FullName"
            /// Тип строка
            ///
            /// Полное имя
            /// </summary>
            public const string FullName = "FullName";
            /// <summary>
            /// 
            /// Алиас поля "Description"
            /// Тип Текст
            ///
            /// Описание
            /// </summary>
            public const string Description = "Description";
            /// <summary>
            /// 
            /// Алиас поля "Email"
            /// Тип строка
            ///
            /// Email
            /// </summary>
            public const string Email = "Email";
            /// <summary>
            /// 
            /// Алиас поля "IsMain"
            /// Тип bool
            ///
            /// Главный сервер схемы
            /// </summary>
            public const string IsMain = "IsMain";
            /// <summary>
            /// 
            /// Алиас поля "ConnectionAddress"
            /// Тип строка
            ///
            /// Адрес подключения
            /// </summary>
            public const string ConnectionAddress = "ConnectionAddress";
            /// <summary>
            /// 
            /// Алиас поля "Database"
            /// Тип строка
            ///
            /// База данных
            /// </summary>
            public const string Database = "Database";
            /// <summary>
            /// 
            /// Алиас поля "UserName"
            /// Тип строка
            ///
            /// Имя пользователя
            /// </summary>
            public const string UserName = "UserName";
            /// <summary>
            /// 
            /// Алиас поля "Password"
            /// Тип строка
            ///
            /// Пароль
            /// </summary>
            public const string Password = "Password";
            /// <summary>
            /// 
            /// Алиас поля "ServerCard"
            /// Тип FastGuid
            ///
            /// Ссылка на карточку справочника "Сервера"
            /// </summary>
            public const string ServerCard = "ServerCard";
        }
    }
}
