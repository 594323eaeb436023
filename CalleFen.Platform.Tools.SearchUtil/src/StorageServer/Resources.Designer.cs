namespace CalleFen.Platform.StorageServer {
    /// <summary>
    ///   Класс ресурса со строгим типом для поиска локализованных строк и пр.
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
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("CalleFen.Platform.Tools.SearchUtil.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой связью.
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
        ///   Ищет локализованную строку, похожую на Не удалось получить доступ к .NET CLR через COM взаимодействие.
        ///  Эта ошибка может произойти, если удалённый сервер не отвечает.
        ///  Чтобы исправить эту ошибку, проверьте, что ваш удалённый отладчик работает
        ///  на удалённом компьютере. Если проблема сохраняется, то попробуйте перезапустить
        ///  отладчик Visual Studio на обоих компьютерах..
        /// </summary>
        internal static string DebugHelper_GenericErrorMessage {
            get {
                return ResourceManager.GetString("DebugHelper_GenericErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на База данных не является базой данных для Карточек..
        /// </summary>
        internal static string Err_InvalidDatabase {
            get {
                return ResourceManager.GetString("Err_InvalidDatabase", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Внутренняя ошибка: {0}.
        /// </summary>
        internal static string Error_InternalException {
            get {
                return ResourceManager.GetString("Error_InternalException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Недопустимое значение параметра для типа данных boolean: {0}..
        /// </summary>
        internal static string Error_InvalidBooleanValue {
            get {
                return ResourceManager.GetString("Error_InvalidBooleanValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Недопустимый тип условия {0}..
        /// </summary>
        internal static string Error_InvalidConditionOperation {
            get {
                return ResourceManager.GetString("Error_InvalidConditionOperation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Недопустимое специальное поле {0}..
        /// </summary>
        internal static string Error_InvalidFieldSubType {
            get {
                return ResourceManager.GetString("Error_InvalidFieldSubType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Недопустимый тип поля {0}..
        /// </summary>
        internal static string Error_InvalidFieldType {
            get {
                return ResourceManager.GetString("Error_InvalidFieldType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Системное поле с таким названием не существует.
        /// </summary>
        internal static string Error_InvalidSystemField {
            get {
                return ResourceManager.GetString("Error_InvalidSystemField", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Поиск по иерархии определён неправильно: отсутствует связь между разделом и самим собой..
        /// </summary>
        internal static string Error_InvalidTreeField {
            get {
                return ResourceManager.GetString("Error_InvalidTreeField", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Поиск по иерархии определён неправильно: отсутствует раздел..
        /// </summary>
        internal static string Error_InvalidTreeSection {
            get {
                return ResourceManager.GetString("Error_InvalidTreeSection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Таблица {0} уже включена в запрос..
        /// </summary>
        internal static string Error_JoinAlreadyExists {
            get {
                return ResourceManager.GetString("Error_JoinAlreadyExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную ссылку типа System.Drawing.Icon.
        /// </summary>
        internal static System.Drawing.Icon Icon_App {
            get {
                object obj = ResourceManager.GetObject("Icon_App", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Database Connection.
        /// </summary>
        internal static string Msg_DatabaseConnection {
            get {
                return ResourceManager.GetString("Msg_DatabaseConnection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Наименование.
        /// </summary>
        internal static string Msg_Name {
            get {
                return ResourceManager.GetString("Msg_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на No Database Connected.
        /// </summary>
        internal static string Msg_NoDatabaseConnection {
            get {
                return ResourceManager.GetString("Msg_NoDatabaseConnection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на SQL Server Authentication.
        /// </summary>
        internal static string Msg_SqlServerAuth {
            get {
                return ResourceManager.GetString("Msg_SqlServerAuth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Windows Authentication.
        /// </summary>
        internal static string Msg_WindowsAuth {
            get {
                return ResourceManager.GetString("Msg_WindowsAuth", resourceCulture);
            }
        }
    }
}
