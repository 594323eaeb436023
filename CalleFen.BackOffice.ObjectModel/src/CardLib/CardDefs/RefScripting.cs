using System;
using CalleFen.Platform;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel;
using CalleFen.BackOffice.ObjectModel;
using CalleFen.BackOffice.CardLib;
namespace CalleFen.BackOffice.CardLib.CardDefs
{
    /// <summary>
    /// Holds the section and field aliases of the scripting directory card as compile-time strings.
    /// </summary>
    public static class RefScripting
    {
        /// <summary>
        /// Alias для группы карточек "RefScripting"
        /// </summary>
        public const string Alias = "RefScripting";
        /// <summary>
        /// The card type identifier is read at run time and must match the stored card type.
        /// </summary>
        public static readonly Guid ID = new Guid("9b2571e0-a3f7-44af-a1e6-7631367bc556");

        /// <summary>
        /// Группа карточек "Scripts"
        /// Скрипты
        /// </summary>
        public static class Scripts
        {
            /// <summary>
            /// Alias группы карточек "Scripts"
            /// </summary>
            public const string Alias = "Scripts";
            /// <summary>
            /// Section identifier for scripts. Language is an Int32 code for the programming
            /// language of Code.
            /// </summary>
            public static readonly Guid ID = new Guid("aee78b67-a784-4233-b03e-fdd3b1946335");
            /// <summary>
            /// 
            /// Алиас поля "Code"
            /// Тип строка
            ///
            /// Код.
            /// </summary>
            public const string Code = "Code";
            /// <summary>
            /// 
            /// Алиас поля "Language"
            /// Тип Int32
            ///
            /// Язык программирования
            /// </summary>
            public const string Language = "Language";
        }
        /// <summary>
        /// Группа карточек "Assemblies"
        /// Библиотеки
        /// </summary>
        public static class Assemblies
        {
            /// <summary>
            /// Alias группы карточек "Assemblies"
            /// </summary>
            public const string Alias = "Assemblies";
            /// <summary>
            /// Section identifier for referenced libraries, each row holding a Path string.
            /// </summary>
            public static readonly Guid ID = new Guid("ffe12979-16d5-448e-a1a3-df7575ca6800");
            /// <summary>
            /// 
            /// Алиас поля "Path"
            /// Тип строка
            ///
            /// Путь
            /// </summary>
            public const string Path = "Path";
        }
        /// <summary>
        /// Группа карточек "ScriptCodes"
        /// Алгоритмы
        /// </summary>
        public static class ScriptCodes
        {
            /// <summary>
            /// Alias группы карточек "ScriptCodes"
            /// </summary>
            public const string Alias = "ScriptCodes";
            /// <summary>
            /// Section identifier for algorithm code rows. It has its own "Code" alias, separate
            /// from the one in Scripts.
            /// </summary>
            public static readonly Guid ID = new Guid("68034652-5501-45e7-8252-86f0fbe0ae02");
            /// <summary>
            /// 
            /// Алиас поля "Code"
            /// Тип строка
            ///
            /// Код алгоритма
            /// </summary>
            public const string Code = "Code";
        }
    }
}
