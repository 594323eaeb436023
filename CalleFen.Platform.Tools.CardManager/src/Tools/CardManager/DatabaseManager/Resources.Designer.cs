namespace CalleFen.Platform.Tools.CardManager.DatabaseManager {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и пр.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Возврат кэшированного экземпляра ResourceManager, используемого этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("CalleFen.Platform.Tools.CardManager.DatabaseManager.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Подождите....
        /// </summary>
        internal static string Caption_Busy {
            get {
                return ResourceManager.GetString("Caption_Busy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не удалось установить соединение с указанной базой карточек.
        /// </summary>
        internal static string Caption_ConnectionFailed {
            get {
                return ResourceManager.GetString("Caption_ConnectionFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Соединение со скриптом успешно установлено.
        /// </summary>
        internal static string Caption_ConnectionOk {
            get {
                return ResourceManager.GetString("Caption_ConnectionOk", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Создание базы данных для карточек.
        /// </summary>
        internal static string Caption_CreateDatabase {
            get {
                return ResourceManager.GetString("Caption_CreateDatabase", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Производится процесс создания базы данных.
        /// </summary>
        internal static string Caption_CreatingDatabase {
            get {
                return ResourceManager.GetString("Caption_CreatingDatabase", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Базы данных для хранения карточек.
        /// </summary>
        internal static string Caption_Databases {
            get {
                return ResourceManager.GetString("Caption_Databases", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Удалить карточку?.
        /// </summary>
        internal static string Caption_DeleteCardQuery {
            get {
                return ResourceManager.GetString("Caption_DeleteCardQuery", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Действительно удалить базу данных?.
        /// </summary>
        internal static string Caption_DeleteDatabaseQuery {
            get {
                return ResourceManager.GetString("Caption_DeleteDatabaseQuery", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Удалить библиотеку карточек?.
        /// </summary>
        internal static string Caption_DeleteLibraryQuery {
            get {
                return ResourceManager.GetString("Caption_DeleteLibraryQuery", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Производится процесс удаления базы данных.
        /// </summary>
        internal static string Caption_DeletingDatabase {
            get {
                return ResourceManager.GetString("Caption_DeletingDatabase", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Производится процесс загрузки библиотеки карточек.
        /// </summary>
        internal static string Caption_LoadingLibrary {
            get {
                return ResourceManager.GetString("Caption_LoadingLibrary", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Библиотека без имени содержит страницы карточек.
        /// </summary>
        internal static string Caption_NonameCardLibWarning {
            get {
                return ResourceManager.GetString("Caption_NonameCardLibWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Один из листов карточки не имеет имени.
        /// </summary>
        internal static string Caption_NonameCardWarning {
            get {
                return ResourceManager.GetString("Caption_NonameCardWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Загрузка библиотеки карточек.
        /// </summary>
        internal static string Caption_OpenCardLibrary {
            get {
                return ResourceManager.GetString("Caption_OpenCardLibrary", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Полнотекстовый поиск отключен.
        /// </summary>
        internal static string Caption_QueryFTSDisabled {
            get {
                return ResourceManager.GetString("Caption_QueryFTSDisabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Зарегистрировать базу карточек.
        /// </summary>
        internal static string Caption_RegisterDatabase {
            get {
                return ResourceManager.GetString("Caption_RegisterDatabase", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Производится процесс обновления базы данных.
        /// </summary>
        internal static string Caption_UpdatingDatabase {
            get {
                return ResourceManager.GetString("Caption_UpdatingDatabase", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Неверная строка соединения.
        /// </summary>
        internal static string Caption_WrongConnectionString {
            get {
                return ResourceManager.GetString("Caption_WrongConnectionString", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Имя базы данных указано неверно.
        /// </summary>
        internal static string Error_DatabaseNameInput {
            get {
                return ResourceManager.GetString("Error_DatabaseNameInput", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Имя пользователя указано неверно.
        /// </summary>
        internal static string Error_UserNameInput {
            get {
                return ResourceManager.GetString("Error_UserNameInput", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Английский.
        /// </summary>
        internal static string Locale_English {
            get {
                return ResourceManager.GetString("Locale_English", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Нейтральный.
        /// </summary>
        internal static string Locale_Neutral {
            get {
                return ResourceManager.GetString("Locale_Neutral", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Русский.
        /// </summary>
        internal static string Locale_Russian {
            get {
                return ResourceManager.GetString("Locale_Russian", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сохранить библиотеку карточек &apos;{0}&apos; перед продолжением?.
        /// </summary>
        internal static string Message_QuerySaveLibrary {
            get {
                return ResourceManager.GetString("Message_QuerySaveLibrary", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Обычный процессор SQL-запросов.
        /// </summary>
        internal static string SQL {
            get {
                return ResourceManager.GetString("SQL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на SQL Server 2000.
        /// </summary>
        internal static string SQL2000 {
            get {
                return ResourceManager.GetString("SQL2000", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на SQL Server 2005.
        /// </summary>
        internal static string SQL2005 {
            get {
                return ResourceManager.GetString("SQL2005", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на SQL Server 2008.
        /// </summary>
        internal static string SQL2008 {
            get {
                return ResourceManager.GetString("SQL2008", resourceCulture);
            }
        }
    }
}
